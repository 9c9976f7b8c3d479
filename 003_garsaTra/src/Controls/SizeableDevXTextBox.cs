/*
 * Exposes the DevExpress TextEdit AutoSize property to the designer and property grid, with true
 * as its default, passing reads and writes straight to the base.
 */
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace garsaTra.Controls
{
    public class SizeableDevXTextBox : TextEdit
    {
        public SizeableDevXTextBox()
        {
        }

        /// <summary>
        /// These attributes make the setting browsable and serialized by the designer.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }
    }
}
