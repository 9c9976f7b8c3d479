/*
 * A modal Windows Forms dialog that lists the connections to one database and lets the user
 * confirm ending them. The constructor connects through SMO, passes the database name and two
 * excluded program names to Common.GetActiveConnections, and fills the list view with the rows it
 * returns. ShowDialog skips the window when nothing is listed. When the user confirms, the session
 * ids stored on the list items are copied into DBProcessID for the caller to read after the dialog
 * closes. Refresh runs the same query again and shows any error in a message box.
 */
namespace garsaTra.SMO
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Management.Smo;
    using Microsoft.SqlServer.Management.Common;
    using System.Security.Principal;
    using System.Runtime.InteropServices;


    #endregion

    public class DatabaseConnectionsDialog : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnRefresh;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        // Just store the process ids for those processes which can be killed.
        private int[] _dbProcessID = new int[0];
        /// <summary>
        /// Return an array of connection Process IDs that the user
        /// has selected to kill.
        /// </summary>
        public int[] DBProcessID
        {
            get { return _dbProcessID; }
        }

        private bool _security = false;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ListView lvConnections;
        private string _server = string.Empty;
        private string _db = string.Empty;
        private string _password = string.Empty;
        private string _login = string.Empty;
        private string _application = string.Empty;

        #endregion

        /// <summary>
        /// GetConnectionsList runs inside the constructor, so a failed connection throws out of the
        /// constructor. It must come after InitializeComponent, which creates lvConnections.
        /// </summary>
        public DatabaseConnectionsDialog(string ServerName, string Database, bool IntSecurity, string Password, string Login, string Application)
        {
            // Win Security flag
            _security = IntSecurity;
            _password = Password;
            _login = Login;
            _db = Database;
            _server = ServerName;
            _application = Application;
            
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            GetConnectionsList();
        }
        /// <summary>
        /// This uses new, not override, so the empty-list shortcut only applies when the call is
        /// made through this type. A call through a Form reference shows the window
        /// unconditionally.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult dLogResult = DialogResult.Cancel;
            // If the query returned no rows, the result is OK without showing anything, and
            // DBProcessID stays empty. With three rows, the window is shown and its result is
            // returned.
            if (GetConnectionCount() > 0)
            {
                dLogResult = base.ShowDialog(owner);
            }
            else
            {
                dLogResult = DialogResult.OK;
            }
            return dLogResult;
        }
        private int GetConnectionCount()
        {
            return lvConnections.Items.Count;
        }
        private void GetConnectionsList()
        {
            ServerConnection sConnection = new ServerConnection();
            sConnection.LoginSecure = _security;
            // The value is in seconds.
            sConnection.ConnectTimeout = 30;
            // Login and password are set only for SQL authentication; with integrated security
            // they are left unset.
            if (!(_security))
            {
                sConnection.Login = _login;
                sConnection.Password = _password;
            }
            Server srvServer = new Server(sConnection);
            try
            {
                srvServer.ConnectionContext.Connect();
                // ignore connections owned by this application and the utilities
                String[] otherapps = { _application, "TimeSummit Utilities" };
                // The using block disposes the table once its values have been copied into the
                // list view.
                using (DataTable dbConnectionsList = Common.GetActiveConnections(srvServer, _db, true, otherapps))
                {
                    GetConnectionListDisplay(dbConnectionsList);
                }
            }
            catch
            {
                // Any failure in the try block is replaced by this one message naming _server, and
                // the original exception text is dropped. That includes a missing column in
                // GetConnectionListDisplay.
                throw new System.Exception(string.Format("Database Active Connections Check. Can not establish connection the to the server: {0}.", _server));
            }
            finally
            {
                // Errors from Disconnect are swallowed so they cannot replace an exception already
                // leaving the method.
                try
                {
                    srvServer.ConnectionContext.Disconnect();
                }
                catch { }
                if (!(srvServer == null))
                {
                    srvServer = null;
                }
                if (!(sConnection == null))
                {
                    sConnection = null;
                }
            }
        }

        private void GetConnectionListDisplay(DataTable dbConnectionsList)
        {
            // The list is cleared first, so a refresh replaces the rows rather than appending to
            // them.
            lvConnections.Items.Clear();
            for (int i = 0; i < dbConnectionsList.Rows.Count; i++)
            {
                // The table must carry SpID, Host, Program and User columns. The list view sorts
                // rows ascending on the first column, Host.
                ListViewItem lvItem = lvConnections.Items.Add(dbConnectionsList.Rows[i]["Host"].ToString().Trim());
                // The raw SpID value is stored. btnOK_Click unboxes it with (int), so any other
                // column type throws InvalidCastException there.
                lvItem.Tag = dbConnectionsList.Rows[i]["SpID"];
                lvItem.SubItems.Add(dbConnectionsList.Rows[i]["Program"].ToString().Trim());
                lvItem.SubItems.Add(dbConnectionsList.Rows[i]["User"].ToString().Trim());
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Windows Form Designer.
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.lvConnections = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Active connections to the database:";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(405, 176);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(277, 176);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(112, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&Restore Database";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnRefresh.Location = new System.Drawing.Point(8, 176);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 2;
            this.btnRefresh.Text = "&Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Computer";
            this.columnHeader3.Width = 127;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Program";
            this.columnHeader4.Width = 157;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "User";
            this.columnHeader5.Width = 184;
            // 
            // lvConnections
            // 
            this.lvConnections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.lvConnections.FullRowSelect = true;
            this.lvConnections.Location = new System.Drawing.Point(8, 26);
            this.lvConnections.Name = "lvConnections";
            this.lvConnections.Size = new System.Drawing.Size(471, 144);
            this.lvConnections.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvConnections.TabIndex = 1;
            this.lvConnections.UseCompatibleStateImageBehavior = false;
            this.lvConnections.View = System.Windows.Forms.View.Details;
            // 
            // DatabaseConnectionsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(486, 206);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.lvConnections);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseConnectionsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Database Still In Use";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Events
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // If the list is empty, the dialog is cancelled without asking.
            if (lvConnections.Items.Count > 0)
            {
                // Ok to end the processes?
                
                if (MessageBox.Show("Stopping these processes could cause loss of data and connected programs to fail.\r\n\r\nAre you sure you want to do this now?", "Database In Use",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // Every listed item is copied, whether or not it is selected.
                    _dbProcessID = new int[lvConnections.Items.Count];
                    for (int i = 0; i < _dbProcessID.Length; i++)
                        _dbProcessID[i] = (int)lvConnections.Items[i].Tag;
                    // Assigning DialogResult on a modal form closes it and becomes the ShowDialog
                    // result.
                    base.DialogResult = DialogResult.OK;
                }
                else
                {
                    base.DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                base.DialogResult = DialogResult.Cancel;
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }
        #endregion

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // The button is disabled while the query runs so it cannot be clicked again
            // mid-refresh. The finally block always turns it back on and resets the cursor.
            btnRefresh.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                GetConnectionsList();
                this.Refresh();
            }
            catch (Exception ex)
            {
                // Unlike the constructor, a refresh failure is reported here and the dialog stays
                // open, keeping the rows it showed before.
                MessageBox.Show(ex.Message, "Database In Use", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnRefresh.Enabled = true;
                this.Cursor = Cursors.Default;
            }
        }
    }
}
