using System.Windows.Forms;

namespace garsaTra.Controls
{
    public class tsToolStripSystemRenderer: ToolStripSystemRenderer
    {
        public tsToolStripSystemRenderer () : base()
        {
        }
        protected override void OnRenderToolStripBorder (ToolStripRenderEventArgs e)
        {
            // nothing to see here
        }
    }
}
