using System.Windows.Forms;
using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.EntityFramework;
using garsaTra.Resources;
using garsaTra.Resources.Icons;
using DevExpress.XtraGrid.Views.Base;

namespace garsaTra.VKD.UI
{
    public partial class VirtualKeytabScreen : UserControl, IScreen
    {
    }
}
