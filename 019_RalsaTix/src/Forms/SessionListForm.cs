/*
 * Shows the stored sessions in a list and opens a detail form for the row the user enters. OnLoad
 * starts a low-priority background thread, but ReloadData immediately marshals itself back onto
 * the UI thread, so the fetch and binding happen there once the form is up. The first reload also
 * builds the Back menu, the row template and the status images, guarded by _listIsSetup. Every
 * reload preserves the active row, or selects a specific Guid when updateDelegateUpdate supplies
 * one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using Resco.Controls.AdvancedList;
using Draw=garsaTra.CF.Util.Draw;

namespace RalsaTix.Forms {
    public class SessionListForm : Form, UpdateDelegate   {

        private IContainer components;
        private MainMenu mainMenu;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private garsaTra.CF.Controls.EList list;

        /// <summary>
        /// Guards the one-time setup in ReloadData so that repeat reloads do not add a second Back
        /// item, template or image set.
        /// </summary>
        private bool _listIsSetup;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.components = new Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(components);
            this.list = new garsaTra.CF.Controls.EList();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.BackColor = System.Drawing.Color.White;
            this.list.DataRows.Clear();
            this.list.DataSource = null;
            this.list.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list.DrawBottomBorder = false;
            this.list.DrawTopBorder = false;
            this.list.GridColor = System.Drawing.Color.WhiteSmoke;
            this.list.Location = new System.Drawing.Point(0, 0);
            this.list.Name = "list";
            this.list.NoItemsMessage = null;
            this.list.ScrollbarWidth = 32;
            this.list.Size = new System.Drawing.Size(240, 268);
            this.list.TabIndex = 0;
            this.list.KeyNavigation = true;

            this.list.RowEntered += this.OnListRowEntered;
            // 
            // HistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.list);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.Name = "HistoryForm";
            this.Text = "";
            this.ResumeLayout(false);

        }
        #endregion

        public SessionListForm() {
            InitializeComponent();
            Text =  AppSettings.Instance.ApplicationName;
        }

        private void LoadListImages() {

            // Icons are three quarters of the list image size, truncated: an ImageSize of 33 gives
            // 24.75, which becomes 24.
            int dimension = (int) (list.ImageSize*.75);
            System.Windows.Forms.ImageList imageListRegularUnsent = new System.Windows.Forms.ImageList();
            imageListRegularUnsent.ImageSize = new Size(dimension, dimension);
            list.ImageCellNormal.ImageList = imageListRegularUnsent;
            System.Windows.Forms.ImageList imageListSelectedUnsent = new System.Windows.Forms.ImageList();
            imageListSelectedUnsent.ImageSize = new Size(dimension, dimension);
            list.ImageCellSelected.ImageList = imageListSelectedUnsent;
            OpenNETCF.Drawing.Imaging.IImage iiUnsent = ImageStore.FetchImage("SessionUnsent.png", Draw.AlphaEnabled);
            // Each state is rendered twice, once with the normal template's BackColor and once
            // with the selected template's. Unsent is added first and sent second, so their
            // positions in both image lists are 0 and 1.
            imageListRegularUnsent.Images.Add(Draw.CreateBitmap(iiUnsent, dimension, list.Templates[0].BackColor, Draw.AlphaEnabled));
            imageListSelectedUnsent.Images.Add(Draw.CreateBitmap(iiUnsent, dimension, list.Templates[1].BackColor, Draw.AlphaEnabled));

            OpenNETCF.Drawing.Imaging.IImage iiSent = ImageStore.FetchImage("SessionSent.png", Draw.AlphaEnabled);
            imageListRegularUnsent.Images.Add(Draw.CreateBitmap(iiSent, dimension, list.Templates[0].BackColor, Draw.AlphaEnabled));
            imageListSelectedUnsent.Images.Add(Draw.CreateBitmap(iiSent, dimension, list.Templates[1].BackColor, Draw.AlphaEnabled));
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Background threads do not keep the process alive, and below-normal priority lets the
            // form finish painting before ReloadData runs.
            Thread worker = new Thread(ReloadData);
            worker.IsBackground = true;
            worker.Priority = ThreadPriority.BelowNormal;
            worker.Start();

        }
        protected override void OnClosing(CancelEventArgs e) {
            // The input panel is turned off before the form leaves the stack.
            inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private void ReloadData() {
            ReloadData(Guid.Empty);
        }
        private void ReloadData(Guid activeGuid) {

            // Calls from the worker thread or from updateDelegateUpdate re-enter on the UI thread;
            // the return stops the body running twice.
            if (InvokeRequired) {
                this.Invoke(new  MethodInvoker(delegate {
                    ReloadData(activeGuid);
                }));
                return;
            }

            // Refresh paints "Loading..." before the fetch, which blocks the UI thread.
            list.NoItemsMessage = "Loading...";
            list.Refresh();
            if (!_listIsSetup) {
                MenuItem menuItem = new MenuItem();
                menuItem.Text = "Back";
                menuItem.Click += this.OnMenuItemBackClick;
                mainMenu.MenuItems.Add(menuItem);
                list.AddRowTemplate(1,2,CurrentAutoScaleDimensions.Height, true);
                LoadListImages();
                _listIsSetup = true;
            }
            // The selection is remembered before DataSource is replaced so it can be restored
            // afterwards. An explicit activeGuid overrides it.
            list.RememberActiveGuid();
            ArrayList sessions = DataContext.Instance.FetchEntity("Session");
            Session.SetSessionListTitles(sessions);
            
            list.DataSource = sessions;

            if (activeGuid != Guid.Empty) {
                list.SetActiveGuid(activeGuid);
            } else {
                list.RestoreActiveGuid();
            }
            SetListEmptyText();
        }

        private void SetListEmptyText() {
            // Clearing the message when rows exist removes the "Loading..." text.
            if (list.DataRows.Count == 0) {
                list.NoItemsMessage = "There are no sessions";
            } else {
                list.NoItemsMessage = "";
            }
        }

        private void OnMenuItemBackClick(object sender, System.EventArgs e) {
            Close();
        }

        private void OnListRowEntered(object sender, RowEnteredEventArgs e) {
            SelectItem();
        }

        private void SelectItem() {
            int current = list.ActiveRowIndex;
            // A negative index means there is no active row.
            if (current < 0) return;
            list.Refresh();

            ArrayList sessions = (ArrayList) list.DataSource;
            // The row index is used directly on the bound ArrayList, so this relies on the list
            // showing the sessions in DataSource order.
            Session session = (Session) sessions[current];
            FormStack.Instance.ShowForm(new SessionDetailForm(session));

        }

        public void updateDelegateUpdate(object sender, object obj)
        {
            // A null obj keeps the current selection. Any other value must be a Guid, since the
            // cast throws otherwise, and it becomes the active row after the reload.
            if (obj == null) {
                ReloadData();
            } else {
                ReloadData((Guid)obj);
            }
        }

        /// <summary>
        /// A parameterless delegate used to wrap the anonymous method handed to Invoke.
        /// </summary>
        private delegate void MethodInvoker();

    }	// class SessionListForm
}		// namespace
