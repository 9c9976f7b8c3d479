/*
 * Shows and edits the VKD settings: loads them from Settings when the form opens, keeps dependent
 * controls and the date example in step as choices change, and writes everything back when OK is
 * clicked. The chosen format is held in _dateTimeFormat. It is replaced by the current Windows
 * format whenever the Windows option is selected, and by the advanced dialog's result when that
 * dialog returns OK.
 */
using System;
using System.Windows.Forms;
using garsaTra.Resources;
using Icons = garsaTra.Resources.Icons;

namespace garsaTra.VKD.UI
{
	public partial class Options : Form
  {
		string _VKDName = "FastTrakker";
  	/// <summary>
  	/// Holds the VKD-form format string, which is converted with FromVKDFormat before it is passed
  	/// to DateTime.ToString.
  	/// </summary>
  	string _dateTimeFormat = string.Empty;

		public Options()
		{
			InitializeComponent();

  		Text = string.Format("{0} Options", _VKDName);
  		Icon = Resource.GetIcon(Icons.Icon.FastTrakkerPro);
  		headerStartUp.Heading = string.Format("When {0} Starts Up", _VKDName);
		}

		private void Options_Load(object sender, EventArgs e)
		{
  		using (var settings = new garsaTra.Settings())
  		{
  			rbCustom.Checked = !settings.VKDEmployee;
  			txtCustom.Text = settings.VKDCustom;
  			chkAutoNumber.Checked = settings.VKDAutoNumber;
  			// The stored delay is ten times the slider value, so a stored 30 shows as 3, and
  			// integer division drops any remainder.
  			tbDelay.Value = settings.VKDSplashDelay/10;
  			rbCustomDateTime.Checked = settings.VKDCustomDateTimeFormat;
  			_dateTimeFormat = settings.VKDDateTimeFormat;

  			// Falls back to the current Windows format when the custom option is off or no format
  			// was stored.
  			if (!settings.VKDCustomDateTimeFormat || _dateTimeFormat.Length == 0)
  			{
  				_dateTimeFormat = garsaTra.VKD.DateTimeFormat.FromWindowsCurrent();
  				rbWindows.Checked = true;
  			}
  		}

  		// Called directly so the delay label reflects the loaded value even if setting Value
  		// raised no change event.
  		tbDelay_ValueChanged(sender, e);

  		DisplayExample();
		}

  	private void rbCustom_CheckedChanged(object sender, EventArgs e)
		{
  		txtCustom.Enabled = rbCustom.Checked;
		}

  	private void btnOK_Click(object sender, EventArgs e)
		{
  		using (var settings = new garsaTra.Settings())
  		{
  			settings.VKDAutoNumber = chkAutoNumber.Checked;
  			settings.VKDCustom = txtCustom.Text;
  			settings.VKDEmployee = rbEmployee.Checked;
  			// Scales the slider back to the stored unit before the cast to byte, so a slider value
  			// of 3 is saved as 30.
  			settings.VKDSplashDelay = (byte) (tbDelay.Value*10);
  			settings.VKDCustomDateTimeFormat = rbCustomDateTime.Checked;

  			// A format that FromVKDFormat rejects is saved as empty, which the next load treats as
  			// a request to use the Windows format.
  			if (garsaTra.VKD.DateTimeFormat.FromVKDFormat(_dateTimeFormat).Equals("-INVALID-",
  			                                       StringComparison.CurrentCultureIgnoreCase))
  				_dateTimeFormat = string.Empty;

  			settings.VKDDateTimeFormat = _dateTimeFormat;
  		}

  		DialogResult = DialogResult.OK;
		}

  	private void tbDelay_ValueChanged(object sender, EventArgs e)
		{
  		lblDelay.Text = string.Format("Delay ({0} second{1})", tbDelay.Value, (tbDelay.Value == 1) ? "" : "s");
		}

  	private void DisplayExample()
		{
  		try
  		{
  			lblDateExample.Text = DateTime.Now.ToString(garsaTra.VKD.DateTimeFormat.FromVKDFormat(_dateTimeFormat));
  		}
  		catch (FormatException) // it is a custom date/time format with an invalid character used
  		{
  			lblDateExample.Text = string.Empty;
  		}
		}

  	private void rbWindows_CheckedChanged(object sender, EventArgs e)
		{
  		btnAdvanced.Enabled = rbCustomDateTime.Checked;

  		if (rbWindows.Checked)
  		{
  			_dateTimeFormat = garsaTra.VKD.DateTimeFormat.FromWindowsCurrent();
  			DisplayExample();
  		}
		}

  	private void btnAdvanced_Click(object sender, EventArgs e)
		{
			using (var advDateTime = new AdvancedDateTime(_dateTimeFormat))
			{
  			if (advDateTime.ShowDialog(this) == DialogResult.OK)
  			{
  				_dateTimeFormat = advDateTime.DateTimeFormat;
  				DisplayExample();
  			}
			}
		}
	}
}
