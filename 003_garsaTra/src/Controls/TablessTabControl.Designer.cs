namespace garsaTra.Controls
{
    /// <summary>
    /// TablessTabControl; a TabControl that if the SimpleMode property is set to true
    /// will be displayed without tabs and just as a container.
    /// </summary>
    [System.Drawing.ToolboxBitmap (typeof (System.Windows.Forms.TabControl))]
    public class TablessTabControl : System.Windows.Forms.TabControl
    {
        private bool simpleMode = false;
        private bool simpleModeInDesign = false;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Gets/sets whether we are in SimpleMode or not.
        /// </summary>
        [System.ComponentModel.DefaultValue (false)]
        public bool SimpleMode
        {
            get
            {
                return this.simpleMode;
            }
            set
            {
                this.simpleMode = value;
                // recreates the handle and forces a redraw
                this.RecreateHandle ();
            }
        }

        /// <summary>
        /// Gets/sets whether we are in SimpleMode or not within the IDE (useful for
        /// easy visualising of the control).
        /// </summary>
        [System.ComponentModel.DefaultValue (false)]
        public bool SimpleModeInDesign
        {
            get
            {
                return this.simpleModeInDesign;
            }
            set
            {
                this.simpleModeInDesign = value;
                // recreates the handle and forces a redraw
                this.RecreateHandle ();
            }
        }

        /// <summary>
        /// Gets the area available for drawing, we go the entire area available if in SimpleMode.
        /// </summary>
        public override System.Drawing.Rectangle DisplayRectangle
        {
            get
            {
                if (this.simpleMode)
                {
                    if (!this.DesignMode || this.simpleModeInDesign)
                    {
                        return new System.Drawing.Rectangle (0, 0, this.Width,
                            this.Height);
                    }
                }
                return base.DisplayRectangle;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        public TablessTabControl ()
        {
        }
    }
}
