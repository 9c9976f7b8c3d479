/*
 * A dialog that edits one named shift-rounding group, stored as name/value rows in a policy value
 * table the caller passes in. The constructor keeps the group name and the table. Load reads each
 * setting by name from the rows for that group into the checkboxes and time pickers. OK validates
 * the name and the time ranges, then writes each setting back as a bool or "HH:mm" string,
 * updating or adding rows, and renames the group's rows if the name changed. All edits go straight
 * into the caller's table object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using garsaTra.Resources;

using garsaTra.Common;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.ShiftRondingPolicy.UI
{
	public class ShiftRoundingForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The caller's table. Select and AddPolicyValueRow act on it directly, so nothing is
		/// copied back when the dialog closes.
		/// </summary>
		private dsPoliciesAndGroups.PolicyValueDataTable _shift;
		/// <summary>
		/// An empty value means a new group. It decides the title, the starting checkbox state,
		/// whether Load reads stored values and which name new rows get.
		/// </summary>
		private string _namedGroup = string.Empty;
		private string _policyGroupPolicyID = string.Empty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private garsaTra.Controls.Header hdrEndTime;
		private Janus.Windows.CalendarCombo.CalendarCombo jccShiftEnd;
		private Janus.Windows.CalendarCombo.CalendarCombo jccEndEnd;
		private Janus.Windows.CalendarCombo.CalendarCombo jccEndBegin;
		private System.Windows.Forms.CheckBox chkAdjustEndTimes;
		private System.Windows.Forms.Label lblEndBetween;
		private System.Windows.Forms.Label lblEndRoundTo;
		private System.Windows.Forms.Label lblEndAnd;
		private garsaTra.Controls.Header hdrStartTime;
		private Janus.Windows.CalendarCombo.CalendarCombo jccShiftStart;
		private Janus.Windows.CalendarCombo.CalendarCombo jccStartEnd;
		private Janus.Windows.CalendarCombo.CalendarCombo jccStartBegin;
		private System.Windows.Forms.Label lblBeginRoundTo;
		private System.Windows.Forms.Label lblBeginAnd;
		private System.Windows.Forms.Label lblBeginBetween;
		private System.Windows.Forms.CheckBox chkAdjustStartTimes;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtShiftName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ErrorProvider errorProvider1;

		/// <summary>
		/// A new group gets both checkboxes checked, which raises CheckedChanged and enables the
		/// pickers the designer left disabled. An existing group gets its checkbox state from Load
		/// instead.
		/// </summary>
		public ShiftRoundingForm( string policyGroupPolicyID, string shiftName, dsPoliciesAndGroups.PolicyValueDataTable shift )
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			_shift = shift;
			_namedGroup = shiftName;
			_policyGroupPolicyID = policyGroupPolicyID;


			Icon = garsaTra.Resources.Resource.GetIcon( garsaTra.Resources.Icons.Icon.ShiftRounding );
			if( _namedGroup.Length > 0 )
			{
				this.Text = string.Format( "{0} - Shift Rounding", _namedGroup );
				txtShiftName.Text = _namedGroup;
			}
			else
			{
				chkAdjustEndTimes.Checked = true;
				chkAdjustStartTimes.Checked = true;
			}
		}
		
		#region Properties

		public string NamedGroup
		{
			get { return _namedGroup; }
		}

		/// <summary>
		/// Read fresh from the textbox and trimmed, so after OK the caller can compare it with
		/// NamedGroup to see a rename.
		/// </summary>
		public string NewNamedGroup
		{
			get { return txtShiftName.Text.Trim(); }
		}
		#endregion
		#region Event Handlers
		private void ShiftRounding_Load(object sender, System.EventArgs e)
		{
			// A new group skips this and keeps the designer values: 7:00–8:00 rounded to 8:00, and
			// 17:00–18:00 rounded to 17:00.
			if( _namedGroup.Length > 0 )
			{
				chkAdjustStartTimes.Checked = GetBoolValueByName( "Adjust Start Time" );
				jccStartBegin.Value = GetDateValueByName( "Start Begin", 7, 0 );
				jccStartEnd.Value = GetDateValueByName( "Start End", 8, 0 );
				jccShiftStart.Value = GetDateValueByName( "Shift Start Time", 8, 0 );

				chkAdjustEndTimes.Checked = GetBoolValueByName( "Adjust End Time" );
				jccEndBegin.Value = GetDateValueByName( "End Begin", 5, 0 );
				jccEndEnd.Value = GetDateValueByName( "End End", 6, 0 );
				jccShiftEnd.Value = GetDateValueByName( "Shift End Time", 6, 0 );
			}
		}

		#region Get Methods
		private string GetValueByName( string name )
		{
			string retVal = "";
			// Single quotes in the group name are doubled so the Select filter expression stays
			// valid. Only the first matching row is used. A missing setting returns an empty
			// string.
			DataRow[] foundRows = _shift.Select( string.Format( "NamedGroup='{0}' AND Name='{1}'", _namedGroup.Replace( "'", "''" ), name ) );
			if( foundRows.Length > 0 )
			{
				retVal = foundRows[0]["Value"].ToString();
			}

			return retVal;
		}
		/// <summary>
		/// TryParse leaves false on failure, so a missing or unparseable value reads as false. A
		/// stored "True" reads as true.
		/// </summary>
		private bool GetBoolValueByName( string name )
		{
			bool retVal = false;
			bool.TryParse( GetValueByName( name ), out retVal );
			return retVal;
		}
		/// <summary>
		/// Stored values are "HH:mm" strings. A time-only string parses to that time on the current
		/// date, so the pickers compared in ValidTimes share a date.
		/// </summary>
		private DateTime GetDateValueByName( string name, int hours, int minutes )
		{
			DateTime retVal = new DateTime();
			retVal = retVal.AddHours( hours ).AddMinutes( minutes );
			DateTime.TryParse( GetValueByName( name ), out retVal );
			return retVal;
		}
		#endregion

		#region Set Methods
		private void SetValueByName( string name, string value )
		{
			// Updates the first row matching the current group and setting name, or else adds a
			// row. For a new group, the row is tagged with the trimmed textbox name, because
			// _namedGroup is empty.
			DataRow[] foundRows = _shift.Select( string.Format( "NamedGroup='{0}' AND Name='{1}'", _namedGroup.Replace( "'", "''" ), name ) );
			if( foundRows.Length > 0 )
			{
				foundRows[0]["Value"] = value;
			}
			else
			{
				_shift.AddPolicyValueRow( _policyGroupPolicyID, string.Empty, string.Empty, ( _namedGroup.Length == 0 ) ? txtShiftName.Text.Trim() : _namedGroup, name, value, true, string.Empty, string.Empty );
			}
		}
		private void SetNewNamedGroup( string name, string newName )
		{
			// Every row whose NamedGroup equals the current group name gets the new name, so all
			// eight settings move together.
			DataRow[] foundRows = _shift.Select( string.Format( "NamedGroup='{0}'", _namedGroup.Replace( "'", "''" ) ) );
			foreach( DataRow currentRow in foundRows )
			{
				currentRow["NamedGroup"] = newName;
			}
		}
		#endregion

		#region Check Box Events
		/// <summary>
		/// The designer starts this row's labels and pickers disabled, so they turn on only through
		/// this handler.
		/// </summary>
		private void chkAdjustStartTimes_CheckedChanged(object sender, System.EventArgs e)
		{
			lblBeginBetween.Enabled = chkAdjustStartTimes.Checked;
			jccStartBegin.Enabled = chkAdjustStartTimes.Checked;
			lblBeginAnd.Enabled = chkAdjustStartTimes.Checked;
			jccStartEnd.Enabled = chkAdjustStartTimes.Checked;
			lblBeginRoundTo.Enabled = chkAdjustStartTimes.Checked;
			jccShiftStart.Enabled = chkAdjustStartTimes.Checked;
		}

		private void chkAdjustEndTimes_CheckedChanged(object sender, System.EventArgs e)
		{
			lblEndBetween.Enabled = chkAdjustEndTimes.Checked;
			jccEndBegin.Enabled = chkAdjustEndTimes.Checked;
			lblEndAnd.Enabled = chkAdjustEndTimes.Checked;
			jccEndEnd.Enabled = chkAdjustEndTimes.Checked;
			lblEndRoundTo.Enabled = chkAdjustEndTimes.Checked;
			jccShiftEnd.Enabled = chkAdjustEndTimes.Checked;
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The && short-circuits, so time errors are shown only once the name is valid. On
			// failure DialogResult stays unset and the form remains open.
			if( ValidNamedGroup() == true && ValidTimes() == true )
			{
				SetValueByName( "Adjust Start Time", chkAdjustStartTimes.Checked.ToString() );
				SetValueByName( "Start Begin", jccStartBegin.Value.ToString( "HH:mm" ) );
				SetValueByName( "Start End", jccStartEnd.Value.ToString( "HH:mm" ) );
				SetValueByName( "Shift Start Time", jccShiftStart.Value.ToString( "HH:mm" ) );
				SetValueByName( "Adjust End Time", chkAdjustEndTimes.Checked.ToString() );
				SetValueByName( "End Begin", jccEndBegin.Value.ToString( "HH:mm" ) );
				SetValueByName( "End End", jccEndEnd.Value.ToString( "HH:mm" ) );
				SetValueByName( "Shift End Time", jccShiftEnd.Value.ToString( "HH:mm" ) );
				// This comes after the SetValueByName calls because they look rows up by the old
				// name. Renaming first would make them miss and add new rows under the old name.
				// The comparison ignores case, so a change in case alone does not rename rows.
				if( _namedGroup.ToUpper() != txtShiftName.Text.Trim().ToUpper() )
				{
					SetNewNamedGroup( _namedGroup, txtShiftName.Text.Trim() );
				}

				DialogResult = DialogResult.OK;
			}
		}

		private bool ValidTimes()
		{
			bool retVal = true;

			// Whole DateTime values are compared, so equal times pass. For example, a 8:00–7:00
			// range flags jccStartEnd. An unchecked section clears its error rather than keeping a
			// stale one.
			if( chkAdjustStartTimes.Checked == true && jccStartEnd.Value < jccStartBegin.Value )
			{
				errorProvider1.SetError( jccStartEnd, "Please make sure the end time is later than the start time." );
				retVal = false;
			}
			else
			{
				errorProvider1.SetError( jccStartEnd, string.Empty );
			}
			// All three checks always run, so every bad range shows its error icon at once.
			if( chkAdjustEndTimes.Checked == true && jccEndEnd.Value < jccEndBegin.Value )
			{
				errorProvider1.SetError( jccEndEnd, "Please make sure the end time is later than the start time." );
				retVal = false;
			}
			else
			{
				errorProvider1.SetError( jccEndEnd, string.Empty );
			}
			// The shift end is checked against the shift start only when both sections are
			// enabled.
			if( chkAdjustStartTimes.Checked == true && chkAdjustEndTimes.Checked == true && jccShiftEnd.Value < jccShiftStart.Value )
			{
				errorProvider1.SetError( jccShiftEnd, "Please make sure the shift end time is later than the shift start time." );
				retVal = false;
			}
			else
			{
				errorProvider1.SetError( jccShiftEnd, string.Empty );
			}

			return retVal;
		}
		private bool ValidNamedGroup()
		{
			bool retVal = false;

			if( txtShiftName.Text.Trim().Length > 0 )
			{
				// See if the named group exists.
				if( txtShiftName.Text.Trim().ToUpper() != _namedGroup.ToUpper() )
				{
					DataRow[] foundRows = _shift.Select( string.Format( "NamedGroup='{0}'", txtShiftName.Text.Trim().Replace( "'", "''" ) ) );
					if( foundRows.Length > 0 )
					{
						SetToolTip( txtShiftName, ToolTipIcon.Error, "Shift Name", "This shift name already exists." );
					}
					else
					{
						retVal = true;
					}
				}
				else
				{
					retVal = true;
				}
			}
			else
			{
				SetToolTip( txtShiftName, ToolTipIcon.Error, "Shift Name", "Please enter a shift name." );
			}

			if( retVal == true )
			{
				// On success the balloon is shown again with empty text and title, which takes the
				// place of any earlier error balloon.
				SetToolTip( txtShiftName, ToolTipIcon.Info, string.Empty, string.Empty );
			}

			return retVal;
		}
		private void SetToolTip( System.Windows.Forms.IWin32Window owner, System.Windows.Forms.ToolTipIcon icon, string title, string message )
		{
			// Icon, title and balloon style are set on the single shared toolTip1, so each call
			// overwrites those from the previous one.
			toolTip1.IsBalloon = true;
			toolTip1.ToolTipIcon = icon;
			toolTip1.ToolTipTitle = title;
			toolTip1.Show( "", owner );
			toolTip1.Show( message, owner );
		}
		#endregion

		#region Disposal and Windows Designer generated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns toolTip1 and errorProvider1, as created in InitializeComponent,
				// so disposing it releases both.
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.hdrEndTime = new garsaTra.Controls.Header();
			this.jccShiftEnd = new Janus.Windows.CalendarCombo.CalendarCombo();
			this.jccEndEnd = new Janus.Windows.CalendarCombo.CalendarCombo();
			this.jccEndBegin = new Janus.Windows.CalendarCombo.CalendarCombo();
			this.chkAdjustEndTimes = new System.Windows.Forms.CheckBox();
			this.lblEndBetween = new System.Windows.Forms.Label();
			this.lblEndRoundTo = new System.Windows.Forms.Label();
			this.lblEndAnd = new System.Windows.Forms.Label();
			this.hdrStartTime = new garsaTra.Controls.Header();
			this.jccShiftStart = new Janus.Windows.CalendarCombo.CalendarCombo();
			this.jccStartEnd = new Janus.Windows.CalendarCombo.CalendarCombo();
			this.jccStartBegin = new Janus.Windows.CalendarCombo.CalendarCombo();
			this.lblBeginRoundTo = new System.Windows.Forms.Label();
			this.lblBeginAnd = new System.Windows.Forms.Label();
			this.chkAdjustStartTimes = new System.Windows.Forms.CheckBox();
			this.lblBeginBetween = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtShiftName = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.hdrEndTime.SuspendLayout();
			this.hdrStartTime.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// hdrEndTime
			this.hdrEndTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.hdrEndTime.BarColor = System.Drawing.SystemColors.ControlText;
			this.hdrEndTime.Controls.Add(this.jccShiftEnd);
			this.hdrEndTime.Controls.Add(this.jccEndEnd);
			this.hdrEndTime.Controls.Add(this.jccEndBegin);
			this.hdrEndTime.Controls.Add(this.chkAdjustEndTimes);
			this.hdrEndTime.Controls.Add(this.lblEndBetween);
			this.hdrEndTime.Controls.Add(this.lblEndRoundTo);
			this.hdrEndTime.Controls.Add(this.lblEndAnd);
			this.hdrEndTime.Heading = "Shift End Time";
			this.hdrEndTime.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.hdrEndTime.Location = new System.Drawing.Point(78, 157);
			this.hdrEndTime.Name = "hdrEndTime";
			this.hdrEndTime.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
			this.hdrEndTime.Size = new System.Drawing.Size(385, 126);
			this.hdrEndTime.TabIndex = 3;
			// jccShiftEnd
			this.jccShiftEnd.CustomFormat = DateTimeMethods.GetShortTimePattern;
			this.jccShiftEnd.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
			this.jccShiftEnd.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.jccShiftEnd.DropDownCalendar.Name = "";
			this.jccShiftEnd.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
			this.jccShiftEnd.DropDownCalendar.TabIndex = 0;
			this.jccShiftEnd.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
			this.jccShiftEnd.EditStyle = Janus.Windows.CalendarCombo.EditStyle.DropDownCalendar;
			this.jccShiftEnd.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
			this.jccShiftEnd.Enabled = false;
			this.jccShiftEnd.Location = new System.Drawing.Point(120, 72);
			this.jccShiftEnd.Name = "jccShiftEnd";
			this.jccShiftEnd.ShowDropDown = false;
			this.jccShiftEnd.Size = new System.Drawing.Size(64, 20);
			this.jccShiftEnd.TabIndex = 6;
			this.jccShiftEnd.Value = new System.DateTime(2007, 8, 14, 17, 0, 0, 0);
			// jccEndEnd
			this.jccEndEnd.CustomFormat = DateTimeMethods.GetShortTimePattern;
			this.jccEndEnd.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
			this.jccEndEnd.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.jccEndEnd.DropDownCalendar.Name = "";
			this.jccEndEnd.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
			this.jccEndEnd.DropDownCalendar.TabIndex = 0;
			this.jccEndEnd.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
			this.jccEndEnd.EditStyle = Janus.Windows.CalendarCombo.EditStyle.DropDownCalendar;
			this.jccEndEnd.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
			this.jccEndEnd.Enabled = false;
			this.jccEndEnd.Location = new System.Drawing.Point(224, 48);
			this.jccEndEnd.Name = "jccEndEnd";
			this.jccEndEnd.ShowDropDown = false;
			this.jccEndEnd.Size = new System.Drawing.Size(64, 20);
			this.jccEndEnd.TabIndex = 4;
			this.jccEndEnd.Value = new System.DateTime(2007, 8, 14, 18, 0, 0, 0);
			// jccEndBegin
			this.jccEndBegin.CustomFormat = DateTimeMethods.GetShortTimePattern;
			this.jccEndBegin.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
			this.jccEndBegin.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.jccEndBegin.DropDownCalendar.Name = "";
			this.jccEndBegin.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
			this.jccEndBegin.DropDownCalendar.TabIndex = 0;
			this.jccEndBegin.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
			this.jccEndBegin.EditStyle = Janus.Windows.CalendarCombo.EditStyle.DropDownCalendar;
			this.jccEndBegin.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
			this.jccEndBegin.Enabled = false;
			this.jccEndBegin.Location = new System.Drawing.Point(120, 48);
			this.jccEndBegin.Name = "jccEndBegin";
			this.jccEndBegin.ShowDropDown = false;
			this.jccEndBegin.Size = new System.Drawing.Size(64, 20);
			this.jccEndBegin.TabIndex = 2;
			this.jccEndBegin.Value = new System.DateTime(2007, 8, 14, 17, 0, 0, 0);
			// chkAdjustEndTimes
			this.chkAdjustEndTimes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAdjustEndTimes.Location = new System.Drawing.Point(8, 16);
			this.chkAdjustEndTimes.Name = "chkAdjustEndTimes";
			this.chkAdjustEndTimes.Size = new System.Drawing.Size(184, 24);
			this.chkAdjustEndTimes.TabIndex = 0;
			this.chkAdjustEndTimes.Text = "Adjust end times (clock-outs)";
			this.chkAdjustEndTimes.CheckedChanged += new System.EventHandler(this.chkAdjustEndTimes_CheckedChanged);
			// lblEndBetween
			this.lblEndBetween.Enabled = false;
			this.lblEndBetween.Location = new System.Drawing.Point(8, 48);
			this.lblEndBetween.Name = "lblEndBetween";
			this.lblEndBetween.Size = new System.Drawing.Size(112, 20);
			this.lblEndBetween.TabIndex = 1;
			this.lblEndBetween.Text = "Clock-outs between:";
			this.lblEndBetween.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// lblEndRoundTo
			this.lblEndRoundTo.Enabled = false;
			this.lblEndRoundTo.Location = new System.Drawing.Point(8, 72);
			this.lblEndRoundTo.Name = "lblEndRoundTo";
			this.lblEndRoundTo.Size = new System.Drawing.Size(112, 20);
			this.lblEndRoundTo.TabIndex = 5;
			this.lblEndRoundTo.Text = "Will be rounded to:";
			this.lblEndRoundTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// lblEndAnd
			this.lblEndAnd.Enabled = false;
			this.lblEndAnd.Location = new System.Drawing.Point(192, 48);
			this.lblEndAnd.Name = "lblEndAnd";
			this.lblEndAnd.Size = new System.Drawing.Size(32, 20);
			this.lblEndAnd.TabIndex = 3;
			this.lblEndAnd.Text = "and";
			this.lblEndAnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// hdrStartTime
			this.hdrStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.hdrStartTime.BarColor = System.Drawing.SystemColors.ControlText;
			this.hdrStartTime.Controls.Add(this.jccShiftStart);
			this.hdrStartTime.Controls.Add(this.jccStartEnd);
			this.hdrStartTime.Controls.Add(this.jccStartBegin);
			this.hdrStartTime.Controls.Add(this.lblBeginRoundTo);
			this.hdrStartTime.Controls.Add(this.lblBeginAnd);
			this.hdrStartTime.Controls.Add(this.chkAdjustStartTimes);
			this.hdrStartTime.Controls.Add(this.lblBeginBetween);
			this.hdrStartTime.Heading = "Shift Start Time";
			this.hdrStartTime.HeadingForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.hdrStartTime.Location = new System.Drawing.Point(78, 47);
			this.hdrStartTime.Name = "hdrStartTime";
			this.hdrStartTime.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
			this.hdrStartTime.Size = new System.Drawing.Size(385, 104);
			this.hdrStartTime.TabIndex = 2;
			// jccShiftStart
			this.jccShiftStart.CustomFormat = DateTimeMethods.GetShortTimePattern;
			this.jccShiftStart.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
			this.jccShiftStart.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.jccShiftStart.DropDownCalendar.Name = "";
			this.jccShiftStart.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
			this.jccShiftStart.DropDownCalendar.TabIndex = 0;
			this.jccShiftStart.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
			this.jccShiftStart.EditStyle = Janus.Windows.CalendarCombo.EditStyle.DropDownCalendar;
			this.jccShiftStart.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
			this.jccShiftStart.Enabled = false;
			this.jccShiftStart.Location = new System.Drawing.Point(120, 72);
			this.jccShiftStart.Name = "jccShiftStart";
			this.jccShiftStart.ShowDropDown = false;
			this.jccShiftStart.Size = new System.Drawing.Size(64, 20);
			this.jccShiftStart.TabIndex = 6;
			this.jccShiftStart.Value = new System.DateTime(2007, 8, 14, 8, 0, 0, 0);
			// jccStartEnd
			this.jccStartEnd.CustomFormat = DateTimeMethods.GetShortTimePattern;
			this.jccStartEnd.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
			this.jccStartEnd.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.jccStartEnd.DropDownCalendar.Name = "";
			this.jccStartEnd.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
			this.jccStartEnd.DropDownCalendar.TabIndex = 0;
			this.jccStartEnd.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
			this.jccStartEnd.EditStyle = Janus.Windows.CalendarCombo.EditStyle.DropDownCalendar;
			this.jccStartEnd.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
			this.jccStartEnd.Enabled = false;
			this.jccStartEnd.Location = new System.Drawing.Point(224, 48);
			this.jccStartEnd.Name = "jccStartEnd";
			this.jccStartEnd.ShowDropDown = false;
			this.jccStartEnd.Size = new System.Drawing.Size(64, 20);
			this.jccStartEnd.TabIndex = 4;
			this.jccStartEnd.Value = new System.DateTime(2007, 8, 14, 8, 0, 0, 0);
			// jccStartBegin
			this.jccStartBegin.CustomFormat = DateTimeMethods.GetShortTimePattern;
			this.jccStartBegin.DropDownCalendar.FirstMonth = new System.DateTime(2007, 3, 1, 0, 0, 0, 0);
			this.jccStartBegin.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.jccStartBegin.DropDownCalendar.Name = "";
			this.jccStartBegin.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
			this.jccStartBegin.DropDownCalendar.TabIndex = 0;
			this.jccStartBegin.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2003;
			this.jccStartBegin.EditStyle = Janus.Windows.CalendarCombo.EditStyle.DropDownCalendar;
			this.jccStartBegin.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Custom;
			this.jccStartBegin.Enabled = false;
			this.jccStartBegin.Location = new System.Drawing.Point(120, 48);
			this.jccStartBegin.Name = "jccStartBegin";
			this.jccStartBegin.ShowDropDown = false;
			this.jccStartBegin.Size = new System.Drawing.Size(64, 20);
			this.jccStartBegin.TabIndex = 2;
			this.jccStartBegin.Value = new System.DateTime(2007, 8, 14, 7, 0, 0, 0);
			// lblBeginRoundTo
			this.lblBeginRoundTo.Enabled = false;
			this.lblBeginRoundTo.Location = new System.Drawing.Point(8, 72);
			this.lblBeginRoundTo.Name = "lblBeginRoundTo";
			this.lblBeginRoundTo.Size = new System.Drawing.Size(100, 20);
			this.lblBeginRoundTo.TabIndex = 5;
			this.lblBeginRoundTo.Text = "Will be rounded to:";
			this.lblBeginRoundTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// lblBeginAnd
			this.lblBeginAnd.Enabled = false;
			this.lblBeginAnd.Location = new System.Drawing.Point(192, 48);
			this.lblBeginAnd.Name = "lblBeginAnd";
			this.lblBeginAnd.Size = new System.Drawing.Size(32, 20);
			this.lblBeginAnd.TabIndex = 3;
			this.lblBeginAnd.Text = "and";
			this.lblBeginAnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// chkAdjustStartTimes
			this.chkAdjustStartTimes.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkAdjustStartTimes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAdjustStartTimes.Location = new System.Drawing.Point(8, 16);
			this.chkAdjustStartTimes.Name = "chkAdjustStartTimes";
			this.chkAdjustStartTimes.Size = new System.Drawing.Size(184, 24);
			this.chkAdjustStartTimes.TabIndex = 0;
			this.chkAdjustStartTimes.Text = "Adjust start times (clock-ins)";
			this.chkAdjustStartTimes.CheckedChanged += new System.EventHandler(this.chkAdjustStartTimes_CheckedChanged);
			// lblBeginBetween
			this.lblBeginBetween.Enabled = false;
			this.lblBeginBetween.Location = new System.Drawing.Point(8, 48);
			this.lblBeginBetween.Name = "lblBeginBetween";
			this.lblBeginBetween.Size = new System.Drawing.Size(100, 20);
			this.lblBeginBetween.TabIndex = 1;
			this.lblBeginBetween.Text = "Clock-ins between:";
			this.lblBeginBetween.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// label1
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Shift name:";
			// txtShiftName
			this.txtShiftName.Location = new System.Drawing.Point(78, 12);
			this.txtShiftName.MaxLength = 100;
			this.txtShiftName.Name = "txtShiftName";
			this.txtShiftName.Size = new System.Drawing.Size(224, 20);
			this.txtShiftName.TabIndex = 1;
			// btnCancel
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(388, 295);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// btnOK
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(302, 295);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// errorProvider1
			this.errorProvider1.ContainerControl = this;
			// ShiftRoundingForm
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(475, 330);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtShiftName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.hdrEndTime);
			this.Controls.Add(this.hdrStartTime);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShiftRounding";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Untitled - Shift Rounding";
			this.Load += new System.EventHandler(this.ShiftRounding_Load);
			this.hdrEndTime.ResumeLayout(false);
			this.hdrStartTime.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
