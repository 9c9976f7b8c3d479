using System.Windows.Forms;
using garsaTra.Timesheets;
using garsaTra.Common;
using DevExpress.XtraGrid.Columns;
using garsaTra.Enumerators;

namespace garsaTra.Policies.Controls
{
    public partial class ExcludedCostCodes : UserControl
    {
        /// <summary>
        /// Its designer code adds no child controls, only name, size and scaling.
        /// </summary>
        public ExcludedCostCodes()
        {
            InitializeComponent();
        }
    }
}
