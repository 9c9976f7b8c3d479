/*
 * Popup search form for the lookup editor. It shows no close button, closes normally on Tab key-up
 * when its flag is set, and closes rather than running the base clear handling when clear is
 * clicked.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using System.Windows.Forms;

namespace garsaTra.Controls
{
    public class MyPopupLookUpEditForm : PopupSearchLookUpEditForm
    {
        private bool _overrideTab;
        public MyPopupLookUpEditForm(SearchLookUpEdit lookup, bool overrideTab)
            : base(lookup)
        {
            // KeyPreview makes the form get key events before its focused child control does.
            KeyPreview = true;
            _overrideTab = overrideTab;
        }
        protected override void SetupButtons()
        {
            fCloseButtonStyle = BlobCloseButtonStyle.None;
        }
        public override void ProcessKeyUp(KeyEventArgs e)
        {
            base.ProcessKeyUp(e);
            if (e.KeyCode == Keys.Tab && _overrideTab == true)
            {
                this.ClosePopup(PopupCloseMode.Normal);
            }

        }
        protected override void ClearClick()
        {
            base.ClosePopup();
        }
    }
}
