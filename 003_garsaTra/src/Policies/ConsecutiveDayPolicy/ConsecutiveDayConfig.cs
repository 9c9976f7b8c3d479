/*
 * Edits the sixth- and seventh-day-in-a-row overtime and doubletime values of a ConsecutiveDay
 * rule. The host must assign Rule before the control loads, because Load copies the rule's values
 * into the two entry controls and subscribes to their Changed events. Each change revalidates both
 * entries, shows or hides the error label and sets the changed flag. Saving writes the entries
 * back and clears the flag.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace garsaTra.Policies.ConsecutiveDayPolicy
{
   public partial class ConsecutiveDayConfig : UserControl, IPolicyRuleConfigurationControl
   {
      /// <summary>
      /// Set by an entry's Changed event and cleared by Saving.
      /// </summary>
      bool _changed = false;
      ConsecutiveDay _specialDay;

      public ConsecutiveDayConfig()
      {
         InitializeComponent();
      }

      public IPolicyRule Rule
      {
         get 
         {
            garsaTra.Logging.Log.Information("ConsecutiveDay SpeicalDayOfWeekConfiguration Get Rule");
            return _specialDay; 
         }
         set 
         {
            garsaTra.Logging.Log.Information("ConsecutiveDay SpeicalDayOfWeekConfiguration Set Rule");
            // A value of any type other than ConsecutiveDay throws InvalidCastException here.
            _specialDay = (ConsecutiveDay)value; 
         }
      }

      /// <summary>
      /// Backed by the error label's visibility, so setting it shows or hides the message directly.
      /// </summary>
      public bool Error
      {
         get
         {
            garsaTra.Logging.Log.Information("ConsecutiveDay SpeicalDayOfWeekConfiguration Get Error: " + lblError.Visible.ToString());
            return lblError.Visible;
         }
         set
         {
            garsaTra.Logging.Log.Information("ConsecutiveDay SpeicalDayOfWeekConfiguration Set Error: " + value.ToString());
            lblError.Visible = value;
         }
      }
      /// <summary>
      /// Only the sixth- and seventh-day properties are written, so the rule's other days keep
      /// their stored values.
      /// </summary>
      public void Saving()
      {
         _specialDay.SixthDayOT = sdvSixth.OverTimeValue;
         _specialDay.SixthDayOT2 = sdvSixth.OverTime2Value;

         _specialDay.SeventhDayOT = sdvSeventh.OverTimeValue;
         _specialDay.SeventhDayOT2 = sdvSeventh.OverTime2Value;
         _changed = false;
      }

      public bool Changed
      {
         get { return _changed; }
      }

      bool IPolicyRuleConfigurationControl.Enabled
      {
         get { return this.Enabled; }
         set { this.Enabled = value; }
      }
      
      private void ConsecutiveDayConfig_Load(object sender, EventArgs e)
      {
         Settings s = new Settings();

         sdvSixth.Changed += new EventHandler<EventArgs>(ValueChanged);
         sdvSeventh.Changed += new EventHandler<EventArgs>(ValueChanged);

         sdvSixth.OverTimeValue = _specialDay.SixthDayOT;
         sdvSixth.OverTime2Value = _specialDay.SixthDayOT2;
         sdvSeventh.OverTimeValue = _specialDay.SeventhDayOT;
         sdvSeventh.OverTime2Value = _specialDay.SeventhDayOT2;
      }

      private void ValueChanged(object sender, EventArgs e)
      {
         ValidEntries();
         _changed = true;
      }

      private void ValidEntries()
      {
         // If either entry fails, the label stays visible until both pass.
         if (!sdvSixth.ValidEntries() || !sdvSeventh.ValidEntries())
         {
            lblError.Visible = true;
         }
         else
         {
            lblError.Visible = false;
         }
      }

      private void sdvSixth_Load(object sender, EventArgs e)
      {

      }
   }
}
