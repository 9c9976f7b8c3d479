/*
 * Shows the stored field notes in a scrolling list, with menu items to add a new note or go back.
 * Loading starts on a low-priority background thread in OnLoad. ReloadData re-enters itself on the
 * UI thread before touching the list, and on the first reload it sets up the row template and
 * images. This form is passed to the add and detail forms it creates, and its updateDelegateUpdate
 * callback reloads the list, optionally selecting a given Guid. Entering a row opens that note's
 * detail form through the shared FormStack, which is also told when this form closes.
 */
using System;
using garsaTra.CF.Util;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using garsaTra.CF.Controls;
using System.Drawing;

namespace RalsaTix.Forms
{
    public class FieldNoteListForm : Form, UpdateDelegate
    {
        #region Components
        /// <summary>
        /// Set after the first reload adds the row template and images, so later reloads do not add
        /// them a second time.
        /// </summary>
        private bool _listIsSetup;
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu;
        private MenuItem menuItemAdd;
        private InputPanel inputPanel;
        private EList list;
        private MenuItem menuItemBack;
        #endregion

        private delegate void MethodInvoker();

        #region Constructor
        public FieldNoteListForm()
        {
            InitializeComponent();
            Text = AppSettings.Instance.ApplicationName;
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            // Adding the input panel to components makes Dispose release it along with the other
            // designer components.
            components.Add(inputPanel);
            list.NoItemsMessage = "Loading...";
        }
        #endregion Constructor

        #region Methods
        private void LoadImages()
        {
            ImageList normal = new ImageList();
            normal.ImageSize = new Size(list.ImageSize, list.ImageSize);
            list.ImageCellNormal.ImageList = normal;
            ImageList selected = new ImageList();
            selected.ImageSize = new Size(list.ImageSize, list.ImageSize);
            list.ImageCellSelected.ImageList = selected;
            Image image;
            OpenNETCF.Drawing.Imaging.IImage img = garsaTra.CF.Images.ImageStore.FetchImage("FieldNote.png", Draw.AlphaEnabled);
            image = Draw.CreateBitmap(img, list.ImageSize, list.Templates[0].BackColor, Draw.AlphaEnabled);
            normal.Images.Add(image);
            image = Draw.CreateBitmap(img, list.ImageSize, list.Templates[1].BackColor, Draw.AlphaEnabled);
            selected.Images.Add(image);
            // Images go into both lists in the same order, so index 0 is the plain note icon and
            // index 1 the sent icon in either state; each bitmap is drawn over the back colour of
            // template 0 for normal rows or template 1 for selected rows.
            img = garsaTra.CF.Images.ImageStore.FetchImage("FieldNoteSent.png", Draw.AlphaEnabled);
            image = Draw.CreateBitmap(img, list.ImageSize, list.Templates[0].BackColor, Draw.AlphaEnabled);
            normal.Images.Add(image);
            image = Draw.CreateBitmap(img, list.ImageSize, list.Templates[1].BackColor, Draw.AlphaEnabled);
            selected.Images.Add(image);
        }

        /// <summary>
        /// A null argument reloads and restores whichever row was active before; any other argument
        /// must be a boxed Guid, which becomes the active row after the reload.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            if (obj == null) 
            {
                ReloadData();
            }
            else 
            {
                ReloadData((Guid)obj);
            }
        }
        private void ReloadData()
        {
            ReloadData(Guid.Empty);
        }
        private void ReloadData(Guid activeGuid)
        {
            // Reloads arrive from the background thread started in OnLoad, so the call is re-run
            // on the UI thread through Invoke and this invocation returns at once.
            if ( InvokeRequired )
            {
                Invoke(new MethodInvoker(delegate { ReloadData(activeGuid); }));
                return;
            }

            list.NoItemsMessage = "Loading...";
            list.Refresh();
            if (!_listIsSetup)
            {
                list.AddRowTemplate(1, 3, CurrentAutoScaleDimensions.Height, true);
                LoadImages();
                _listIsSetup = true;
            }
            // The active row is remembered before the data source is replaced, so that
            // RestoreActiveGuid can select the same item again when no Guid was passed.
            list.RememberActiveGuid();
            list.DataSource = garsaTra.CF.Data.DataContext.Instance.FetchEntity("FieldNote");
            if ( activeGuid != Guid.Empty )
            {
                list.SetActiveGuid(activeGuid);
            }
            else
            {
                list.RestoreActiveGuid();
            }
            // The hint text replaces the Loading message only after data is bound, so an empty
            // list shows Loading during the fetch and the hint afterwards.
            list.NoItemsMessage = "Tap New to create a field note";
        }
        private void SelectItem()
        {
            if (list.ActiveRowIndex >= 0)
            {
                // Assumes the data source bound in ReloadData is an ArrayList of IGuid items, with
                // the active row index used directly as the item index.
                Guid guid = ((garsaTra.CF.Data.IGuid)((System.Collections.ArrayList)list.DataSource)[list.ActiveRowIndex]).Guid;

                // The note is looked up again by its Guid; if none is found, no form opens.
                garsaTra.CF.Data.FieldNote fieldNote = garsaTra.CF.Data.FieldNote.Get(guid);
                if (fieldNote != null)
                {
                    FormStack.Instance.ShowForm(new FieldNoteDetail2Form(fieldNote, this));
                }
            }
        }
        #endregion Methods

        #region Events
        private void OnMenuItemAddClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new FieldNoteAddForm(this));
        }
        /// <summary>
        /// The first load runs on a below-normal-priority background thread, so the form can show
        /// its Loading message at once; as a background thread it does not keep the process alive.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            System.Threading.Thread worker;
            worker = new System.Threading.Thread(delegate()
            {
                ReloadData();
            });
            worker.IsBackground = true;
            worker.Priority = System.Threading.ThreadPriority.BelowNormal;
            worker.Start();
            base.OnLoad(e);
        }
        /// <summary>
        /// Removes the form from FormStack before the base closing logic runs.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }
        private void OnListRowEntered(object sender, Resco.Controls.AdvancedList.RowEnteredEventArgs e)
        {
            list.Refresh();
            SelectItem();
        }
        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            Close();
        }
        #endregion Events

        #region Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            mainMenu = new System.Windows.Forms.MainMenu();
            menuItemBack = new System.Windows.Forms.MenuItem();
            menuItemAdd = new System.Windows.Forms.MenuItem();
            inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(components);
            list = new garsaTra.CF.Controls.EList();
            SuspendLayout();
            // 
            // mainMenu
            // 
            mainMenu.MenuItems.Add(menuItemBack);
            mainMenu.MenuItems.Add(menuItemAdd);
            // 
            // menuItemBack
            // 
            menuItemBack.Text = "Back";
            menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
            // 
            // menuItemAdd
            // 
            menuItemAdd.Text = "New";
            menuItemAdd.Click += new System.EventHandler(this.OnMenuItemAddClick);
            // 
            // list
            // 
            this.list.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.list.DataRows.Clear();
            this.list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list.GridColor = System.Drawing.Color.WhiteSmoke;
            this.list.Location = new System.Drawing.Point(0, 0);
            this.list.Name = "list";
            this.list.NoItemsMessage = "Tap New to create a field note";
            this.list.ScrollbarWidth = 32;
            this.list.SelectedTemplateIndex = 1;
            this.list.Size = new System.Drawing.Size(240, 268);
            this.list.TabIndex = 0;
            this.list.TouchScrolling = true;
            this.list.KeyNavigation = true;
            this.list.RowEntered += new Resco.Controls.AdvancedList.RowEnteredEventHandler(this.OnListRowEntered);
            // 
            // FieldNoteListForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(240, 268);
            ControlBox = false;
            Controls.Add(this.list);
            KeyPreview = true;
            Menu = this.mainMenu;
            MinimizeBox = false;
            Name = "FieldNoteListForm";
            Text = "Field Notes";
            ResumeLayout(false);
        }
        #endregion Designer
    }
}
