/*
 * An empty user control whose constructor only runs the designer setup of DPI scaling, name and
 * size.
 */
using System.Windows.Forms;
using garsaTra.Common;
using DevExpress.XtraGrid.Columns;

namespace garsaTra.Policies.Controls
{
    public partial class ExcludedCostCodes : UserControl
    {
        public ExcludedCostCodes()
        {
            InitializeComponent();
        }
    }
}
