using System.Drawing;
using System.Windows.Forms;

namespace garsaTra.CF.Controls
{
    /// <summary>
    /// Draws an area filled with the control's fore color
    /// </summary>
    public partial class FilledArea : UserControl
    {
        public FilledArea()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Filling only the clip rectangle repaints just the invalidated part, because the
            // whole control is one colour.
            e.Graphics.FillRectangle(new SolidBrush(this.ForeColor), e.ClipRectangle);
        }
    }
}
