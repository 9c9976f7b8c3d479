/*
 * Edits the comment text of one field note and, when a camera is present, its photo. The
 * constructor loads the note, fills the text box, and shows either the first stored photo or an
 * add icon. On load the menu gets Done and, for editable notes that already have text, Delete. On
 * close, changed text is saved, or the note is deleted if the text is empty. The caller is then
 * told through the update delegate and the form leaves the form stack. A photo is written to the
 * media store as soon as it is captured, apart from the text save.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data.SqlServerCe;
using garsaTra.CF.Communication;
using garsaTra.CF.Gps;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using garsaTra.CF.Images;
using garsaTra.CF.Controls;
using OpenNETCF.WindowsCE;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Forms;

namespace RalsaTix.Forms
{
	public partial class FieldNoteDetail2Form : System.Windows.Forms.Form
	{
        /// <summary>
        /// Set once the note is removed, so OnClosing does not try to save or delete a note that is
        /// already gone.
        /// </summary>
        private bool _deleting = false;
        /// <summary>
        /// Keeps the first-character capitalization in OnTextBoxTextChanged from repeating. It is
        /// cleared on load and when focus is lost, so it can fire again.
        /// </summary>
        private bool _alreadyCapitalizedComments = false;
        private UpdateDelegate _updateDelegate;
        private FieldNote _fieldNote;

        private TextBox textBoxComments;
        /// <summary>
        /// True when the note came in with empty comments, meaning it is new. Deleting such a note
        /// skips the confirmation prompt.
        /// </summary>
        private bool _isAdding;
        private Label labelTitle;
        private Panel panelContent;
        private EPanel panelTextBox;
        private TextBox textBoxDummy;
        private EPanel panelAttachments;
        private PictureBox pictureBox;
        private System.Windows.Forms.Label labelPhoto;
        private EButton buttonView;

        public FieldNoteDetail2Form(FieldNote fieldNote, UpdateDelegate updateDelegate)
		{
            _fieldNote = fieldNote;

            _updateDelegate = updateDelegate;

            if (fieldNote.Comments.Length == 0)
            {
                _isAdding = true;
            }


            InitializeComponent();
            Text = AppSettings.Instance.ApplicationName;

            if (components == null)
                components = new System.ComponentModel.Container();
            
            components.Add(inputPanel);

            _fieldNote.Hydrate();
            this.labelTitle.Text = fieldNote.GetAssocEntityName();

            if (fieldNote.Comments.Length > 0)
            {
                textBoxComments.Text = fieldNote.Comments;
                
                // Puts the caret after the last character so typing continues the existing text.
                this.textBoxComments.SelectionStart = textBoxComments.Text.Length;

            }

            if (SystemState.CameraPresent)
            {
                this.buttonView.Text = "View";

                // Only the first entry is shown. With no photos, the add icon appears and View is
                // hidden, so tapping the picture starts a capture.
                ArrayList photoArray = Media.Get(null, _fieldNote.Guid, (int)Media.MediaType.PhotoBitmap);
                
                if (photoArray != null && photoArray.Count > 0)
                {
                    Bitmap bitmap = Draw.GetBitmapFromByteArray((byte[])photoArray[0]);

                    this.pictureBox.Image = bitmap;
                    this.buttonView.Visible = true;
                }
                else
                {
                    IImage addIImage = ImageStore.FetchImage("Add.png", Draw.AlphaEnabled);
                    this.pictureBox.Image = Draw.CreateBitmap(addIImage, pictureBox.Width, SystemColors.Control, Draw.AlphaEnabled);

                    this.buttonView.Visible = false;
                }


            }
            else
            {
                // With no camera, the attachment strip is hidden and the text panel is stretched
                // to the bottom of the content panel. For example, content height 268 with the
                // text panel top at 29 gives a height of 239.
                this.panelAttachments.Visible = false;
                this.panelTextBox.Height = panelContent.Height - panelTextBox.Top;

            }

        }

		protected override void OnClosing(CancelEventArgs e)
		{
            if (!_deleting)
            {
                // Empty text always goes to SaveOnClose, even if unchanged, so a blank note is
                // deleted rather than kept. If the user refuses the delete, Cancel keeps the form
                // open.
                if (this.textBoxComments.Text != _fieldNote.Comments || this.textBoxComments.Text.Length == 0)
                {
                    if (!SaveOnClose())
                    {

                        e.Cancel = true;
                        return;
                    }
                }
            }
            
            // Disabling the input panel raises EnabledChanged if it was shown, which gives the
            // content panel back its height.
            inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
	        base.OnClosing(e);
		}

        private bool SaveOnClose()
        {

            // Empty text means delete. A false result, when the user answers No, makes OnClosing
            // cancel the close.
            if (this.textBoxComments.Text.Length == 0)
            {
                if (!DeleteFieldNote())
                    return false;

                return true;
            }


            _fieldNote.Comments = textBoxComments.Text;
            FieldNote.Update(null, _fieldNote);
            
            // The note store is re-sorted after the update, then the caller gets the note's Guid.
            DataContext.Instance.SortEntity("FieldNote");

            _updateDelegate.updateDelegateUpdate(this, _fieldNote.Guid);

            return true;

        }

        private void OnTextBoxGotFocus(object sender, EventArgs e)
        {
            // Read-only notes send focus to the hidden one-pixel text box, so the comments cannot
            // be edited and the input panel stays down.
            if (_fieldNote.IsReadOnly())
            {
                this.textBoxDummy.Focus();
                return;
            }
            
            if (AppSettings.Instance.AutoShowSip)
            {
                inputPanel.Enabled = true;
            }

        }

        private void OnInputPanelEnabledChanged(object sender, EventArgs e)
        {
            if (inputPanel.Enabled)
            {
                // The content panel shrinks or grows by the input panel's height so the anchored
                // text box stays above the keyboard. For example, 268 with an 80-pixel keyboard
                // becomes 188, then 268 again. Each enable must be matched by a disable, or the
                // height drifts.
                this.panelContent.Size = new Size(panelContent.Size.Width, panelContent.Size.Height - inputPanel.Bounds.Height);
            }
            else
            {
                this.panelContent.Size = new Size(panelContent.Size.Width, panelContent.Size.Height + inputPanel.Bounds.Height);
            }
        }

        private bool DeleteFieldNote()
        {
            inputPanel.Enabled = false;
            // New notes are removed without asking. For an existing note, No returns false and
            // nothing is removed.
            if (!_isAdding && MessageBox.Show("Are you sure you want to delete this field note?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                == DialogResult.No)
            {
                return false;
            }
            
            FieldNote.Remove(null, _fieldNote.Guid);
            _deleting = true;
            // A null Guid tells the caller that the note was removed.
            _updateDelegate.updateDelegateUpdate(this, null);

            return true;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            _alreadyCapitalizedComments = false;

            MenuItem menuItem = new MenuItem();
            menuItem.Text = "Done";
            menuItem.Click += new EventHandler(OnMenuItemBackClick);
            this.mainMenu.MenuItems.Add(menuItem);

            if (!_fieldNote.IsReadOnly() && this.textBoxComments.Text.Length > 0)
            {
                MenuItem deleteMenu = new MenuItem();
                this.mainMenu.MenuItems.Add(deleteMenu);
                deleteMenu.Text = "Delete";

                deleteMenu.Click += new EventHandler(OnMenuItemDeleteClick);
                
            }
                       
        }

        private void OnMenuItemDeleteClick(object sender, EventArgs e)
        {
            if (DeleteFieldNote())
                this.Close();
            
        }

        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            // Runs when the text is exactly one character and uppercases it unless it is a line
            // break. Setting Text raises TextChanged again, and the flag stops that from looping.
            if (!_alreadyCapitalizedComments && this.textBoxComments.Text.Length == 1)
            {
                _alreadyCapitalizedComments = true;
                
                string c = this.textBoxComments.Text.Substring(0, 1);

                if (c != "\n" && c != "\r")
                    c = c.ToUpper();

                this.textBoxComments.Text = c;
                
                // Replacing Text moves the caret, so it is put back after the single character.
                this.textBoxComments.SelectionStart = 1;

            }
        }

        private void textBoxText_LostFocus(object sender, EventArgs e)
        {
            _alreadyCapitalizedComments = false;
        }

        private void OnPictureBoxClick(object sender, EventArgs e)
        {

            string fileName = null;

            try
            {
                using (CameraCaptureDialog dlg = new CameraCaptureDialog())
                {

                    dlg.ShowDialog();

                    fileName = dlg.FileName;

                }
            }
            catch (InvalidOperationException)
            {
                LogFile.Instance.AddInfo("Camera unsupported");
                MessageBox.Show("The camera on this device is not supported.", AppSettings.Instance.ApplicationName);
            }

            // A cancelled dialog or unsupported camera leaves fileName null or empty, so nothing
            // is stored.
            if (fileName != null && fileName.Length > 0)
            {

                // The capture is scaled to 320 by 240, then stored as a one-item list under the
                // note's Guid before the picture box and View button update.
                Bitmap bitmap = Draw.ScaleBitmap(fileName, 320, 240);
                byte[] data = Draw.GetByteArrayFromBitmap(bitmap);

                ArrayList list = new ArrayList();
                list.Add(data);

                Media.Set(null, list, _fieldNote.Guid, (int)Media.MediaType.PhotoBitmap);

                this.pictureBox.Image = bitmap;

                this.buttonView.Show();
            }
        }

        private void OnButtonViewClick(object sender, EventArgs e)
        {
            // Opens the image currently in the picture box, either the stored or the newly
            // captured photo, in a separate form.
            FormStack.Instance.ShowForm(new PhotoViewForm((Bitmap)this.pictureBox.Image));
        }

        private InputPanel inputPanel;

	}
}
