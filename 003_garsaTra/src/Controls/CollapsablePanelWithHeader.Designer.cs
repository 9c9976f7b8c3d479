namespace garsaTra.Controls
{
    public class CollapsablePanelWithHeader : System.Windows.Forms.SplitContainer
    {
        #region " Properties/Events "

        #region " Events "

        public event System.EventHandler Expanded;
        public event System.EventHandler Collapsed;
        #endregion

        public string HeaderText
        {
            get
            {
                return lblHeader.Text;
            }
            set
            {
                lblHeader.Text = value;
            }
        }

        public System.Drawing.Image HeaderImage
        {
            get
            {
                return pbHeader.Image;
            }
            set
            {
                pbHeader.Image = value;
            }
        }

        private bool _displayExpansion = true;
        public bool DisplayExpandCollapseButton
        {
            get
            {
                return _displayExpansion;
            }
            set
            {
                _displayExpansion = value;
                this.btnExpCollapse.Visible = value;
            }
        }

        #region " Expand/Collapse "

        #region " States "

        public enum ExpansionState
        {
            Collapsed = 0,
            Expanded = 1
        }

        #endregion

        private ExpansionState _expandedState = ExpansionState.Expanded;
        public ExpansionState State
        {
            get 
            { 
                return _expandedState; 
            }
            set
            {
                if (_expandedState != value)
                {
                    _expandedState = value;
                    if (value == ExpansionState.Collapsed)
                    {
                        OnCollapsed();
                    }
                    else
                    {
                        OnExpanded();
                    }
                }
            }
        }

        #region " Method OnExpanded "

        private void OnExpanded()
        {
            //This event is raised when the calling user control state is set to 
            //Expaneded
            System.EventHandler handler0 = Expanded;
            if (!(handler0 == null))
            {
                handler0(this, new System.EventArgs());
            }
        }

        #endregion

        #region " Method OnCollapsed "

        private void OnCollapsed()
        {
            //This event is raised when the calling user control state is set to 
            //Collapsed
            System.EventHandler handler0 = Collapsed;
            if (!(handler0 == null))
            {
                handler0(this, new System.EventArgs());
            }
        }

        #endregion

        #endregion

        #endregion

        private int _splitterDistance = 30;
        public CollapsablePanelWithHeader()
        {
            using (System.Drawing.Graphics gfx = this.CreateGraphics())
            {
                if (gfx.DpiX != 96F)
                {
                    _splitterDistance =
                        (System.Convert.ToInt32
                        (System.Math.Ceiling(_splitterDistance*(gfx.DpiX/96F))) + 3);
                }
            }

            InitializeComponent();
            if (DisplayExpandCollapseButton)
            {
                _imgs = new System.Windows.Forms.ImageList();
                _imgs.Images.Add(Resources.Resource.GetIcon(Resources.Icons.Icon.ArrowDown).ToBitmap());
                _imgs.Images.Add(Resources.Resource.GetIcon(Resources.Icons.Icon.ArrowRight).ToBitmap());
                btnExpCollapse.Image = _imgs.Images[(short)State];
            }
            else
            {
                btnExpCollapse.Visible = false;
            }
        }

        #region " Expand/Collapse "

        private void btnExpCollapse_Click(object sender, System.EventArgs e)
        {
            ChangeState();
        }

        private void ChangeState()
        {
            State = (ExpansionState)(State == ExpansionState.Expanded ? ExpansionState.Collapsed : ExpansionState.Expanded);
            this.Panel2Collapsed = (State == ExpansionState.Collapsed);
            btnExpCollapse.Image = _imgs.Images[(short)State];
        }

        public void Expand()
        {
            if (State == ExpansionState.Collapsed)
            {
                ChangeState();
            }
        }

        public void Collapse()
        {
            if (State == ExpansionState.Expanded)
            {
                ChangeState();
            }
        }

        #endregion

        #region " Cleanup "

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if(_imgs != null)
                {
                    _imgs.Dispose();
                    _imgs = null;
                }
                
                if(pbHeader != null && pbHeader.Image != null)
                {
                    pbHeader.Image.Dispose();
                    pbHeader.Image = null;
                }

                components.Dispose();

            }
            base.Dispose(disposing);
        }

        #endregion

        #region " Designer "

        private void InitializeComponent()
        {
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.pbHeader = new System.Windows.Forms.PictureBox();
            this.btnExpCollapse = new System.Windows.Forms.Button();
            this.lblHeader = new System.Windows.Forms.Label();
            //
            // CollapsablePanelWithHeader
            //
            this.IsSplitterFixed = true;
            this.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            // pnlHeader
            //
            this.pnlHeader.BackColor = garsaTra.Common.UI.HeaderBackgroundColor;
            this.pnlHeader.Controls.Add(this.pbHeader);
            this.pnlHeader.Controls.Add(this.btnExpCollapse);
            this.pnlHeader.Controls.Add(this.lblHeader);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Padding = new System.Windows.Forms.Padding(0);
            this.pnlHeader.Size = new System.Drawing.Size(598, 30);
            this.pnlHeader.TabIndex = 3;
            this.pnlHeader.Visible = true;
            //
            // pbHeader
            //
            this.pbHeader.BackColor = System.Drawing.Color.Transparent;
            this.pbHeader.Dock = System.Windows.Forms.DockStyle.Right;
            this.pbHeader.Location = new System.Drawing.Point(542, 0);
            this.pbHeader.Name = "pbHeader";
            this.pbHeader.Size = new System.Drawing.Size(24, 30);
            this.pbHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbHeader.TabIndex = 3;
            this.pbHeader.TabStop = false;
            //
            // btnExpCollapse
            //
            this.btnExpCollapse.BackColor = System.Drawing.Color.Transparent;
            this.btnExpCollapse.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExpCollapse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpCollapse.Location = new System.Drawing.Point(566, 0);
            this.btnExpCollapse.Name = "btnExpCollapse";
            this.btnExpCollapse.Size = new System.Drawing.Size(32, 30);
            this.btnExpCollapse.UseVisualStyleBackColor = false;
            this.btnExpCollapse.TabStop = false;
            this.btnExpCollapse.Click += new System.EventHandler(this.btnExpCollapse_Click);
            //
            // lblHeader
            //
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI Semilight", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.lblHeader.Location = new System.Drawing.Point(7, 0);
            this.lblHeader.Margin = new System.Windows.Forms.Padding(0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(533, 30);
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            //
            // SpltCommon
            //
            this.Panel1.Controls.Add(this.pnlHeader);
            this.Panel1MinSize = _splitterDistance;
            this.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitterDistance = _splitterDistance;
            this.Name = "CollapsablePanelWithHeader";
            this.Size = new System.Drawing.Size(598, 461);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.PictureBox pbHeader;
        private System.Windows.Forms.Button btnExpCollapse;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.ImageList _imgs;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
