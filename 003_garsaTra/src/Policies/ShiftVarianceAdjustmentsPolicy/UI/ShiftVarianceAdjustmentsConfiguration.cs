/*
 * Lets a user edit four minute values of a shift variance adjustment policy rule through four
 * numeric spinners. The host must assign Rule before the control loads, because Load copies the
 * rule's values into the spinners as text and then clears the change flag. Any spinner's
 * ValueChanged sets the flag. Saving clamps each spinner's text into that spinner's range, writes
 * it back to the rule as an invariant-culture string and clears the flag.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace garsaTra.Policies.ShiftVarianceAdjustmentsPolicy.UI
{
  public partial class ShiftVarianceAdjustmentsConfiguration : UserControl, IPolicyRuleConfigurationControl
  {
    private const string ShiftStartVarianceMessage =
      "Values above will create adjustment time record for IN punch at the beginning of the shift if the punch is within variance setting. " + 
      "\r\n For example: 15 min variance before shift 6:00 am start will create and adjustment time record for 5:50 am IN punch for negative 10 minutes.";

    private const string ShiftStopVarianceMessage =
      "Values above will create adjustment time record for IN punch at the beginning of the shift if the punch is within variance setting. " + 
      "\r\n For example: 15 min variance before shift 6:00 am start will create and adjustment time record for 5:50 am IN punch for negative 10 minutes. \r\n\r\n *All adjustments will be represented by a new time record with positive or negative value appropriately.";

    private ShiftVarianceAdjustmentsPolicyRule _rule;
    /// <summary>
    /// True once any spinner value changes after the last load or save; exposed read-only through
    /// Changed.
    /// </summary>
    private bool _changed;

    #region Designer stuff

    public ShiftVarianceAdjustmentsConfiguration()
    {
      InitializeComponent();
    }

    public IPolicyRule Rule
    {
      get { return _rule; }
      // The cast throws InvalidCastException for any other IPolicyRule type; null passes, but
      // LoadPolicyValues would then fail on Load.
      set { _rule = (ShiftVarianceAdjustmentsPolicyRule) value; }
    }

    #endregion

    /// <summary>
    /// Always reports false and ignores assignments, so this control never signals an error state.
    /// </summary>
    public bool Error
    {
      get { return false; }
      set { }
    }


    #region IPolicyConfigControl members 

    public bool Changed
    {
      get { return _changed; }
    }

    public void Saving()
    {
      SavePolicyValues();
      // Cleared only after the values are written, so Changed stays false until the next spinner
      // edit.
      _changed = false;
    }

    /// <summary>
    /// Explicit interface member that forwards to the control's own Enabled property.
    /// </summary>
    bool IPolicyRuleConfigurationControl.Enabled
    {
      get { return Enabled; }
      set { Enabled = value; }
    }

    #endregion

    private void ShiftVarianceAdjustmentsConfiguration_Load(object sender, EventArgs e)
    {
      LoadPolicyValues();
      // Cleared after loading so that values copied in from the rule do not count as user edits.
      _changed = false;
    }

    private void LoadPolicyValues()
    {
      uiShiftStartVarianceMessageLabel.Text = ShiftStartVarianceMessage;
      uiShiftStopVarianceMessageLabel.Text = ShiftStopVarianceMessage;
      // Text is set rather than Value, so the spinner parses the rule's string against its
      // designer range of 2 to 29.
      uiShiftStartVarianceAfter.Text = _rule.ShiftStartVarianceAfter.ToString(CultureInfo.InvariantCulture);
      uiShiftStartVarianceBefore.Text = _rule.ShiftStartVarianceBefore.ToString(CultureInfo.InvariantCulture);
      uiShiftStopVarianceAfter.Text = _rule.ShiftStopVarianceAfter.ToString(CultureInfo.InvariantCulture);
      uiShiftStopVarianceBefore.Text = _rule.ShiftStopVarianceBefore.ToString(CultureInfo.InvariantCulture);
    }

    private void SavePolicyValues()
    {
      // Reads Text rather than Value and clamps it, so typed text the spinner has not yet
      // committed is still saved within range.
      _rule.ShiftStartVarianceAfter = SetNumericUpDownValueForEntryError(uiShiftStartVarianceAfter.Maximum, uiShiftStartVarianceAfter.Minimum,
                                                                         uiShiftStartVarianceAfter.Text).ToString(CultureInfo.InvariantCulture);
      _rule.ShiftStartVarianceBefore = SetNumericUpDownValueForEntryError(uiShiftStartVarianceBefore.Maximum, uiShiftStartVarianceBefore.Minimum,
                                                                          uiShiftStartVarianceBefore.Text).ToString(CultureInfo.InvariantCulture);
      _rule.ShiftStopVarianceAfter = SetNumericUpDownValueForEntryError(uiShiftStopVarianceAfter.Maximum, uiShiftStopVarianceAfter.Minimum,
                                                                        uiShiftStopVarianceAfter.Text).ToString(CultureInfo.InvariantCulture);
      _rule.ShiftStopVarianceBefore = SetNumericUpDownValueForEntryError(uiShiftStopVarianceBefore.Maximum, uiShiftStopVarianceBefore.Minimum,
                                                                         uiShiftStopVarianceBefore.Text).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Convert.ToInt32 throws FormatException on non-numeric text and OverflowException beyond the
    /// int range, and turns null into 0, which then clamps to the minimum. With max 29 and min 2,
    /// "45" becomes 29, "0" becomes 2 and "15" stays 15.
    /// </summary>
    public static decimal SetNumericUpDownValueForEntryError(decimal numericUpDownValueMax, decimal numericUpDownValueMin, string variance)
    {
      int intValue = Convert.ToInt32(variance);

      if (intValue > numericUpDownValueMax)
      {
        intValue = (int) numericUpDownValueMax;
      }
      else if (intValue < numericUpDownValueMin)
      {
        intValue = (int) numericUpDownValueMin;
      }
      return intValue;
    }

    /// <summary>
    /// All four spinner handlers only mark the control as changed; the values themselves are read
    /// at save time.
    /// </summary>
    private void uiShiftStartVarianceBefore_ValueChanged(object sender, EventArgs e)
    {
      _changed = true;
    }

    private void uiShiftStartVarianceAfter_ValueChanged(object sender, EventArgs e)
    {
      _changed = true;
    }

    private void uiShiftStopVarianceBefore_ValueChanged(object sender, EventArgs e)
    {
      _changed = true;
    }

    private void uiShiftStopVarianceAfter_ValueChanged(object sender, EventArgs e)
    {
      _changed = true;
    }

  }
}
