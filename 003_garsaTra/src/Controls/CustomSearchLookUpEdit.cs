/*
 * Search lookup editor that uses a custom popup form and passes it a flag, set at construction,
 * that makes the Tab key close the popup.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
namespace garsaTra.Controls
{
    public class CustomSearchLookUpEdit : SearchLookUpEdit
    {
        private bool _overrideTab;
        public CustomSearchLookUpEdit(bool overrideTab = false)
        {
            _overrideTab = overrideTab;
        }

        protected override PopupBaseForm CreatePopupForm()
        {
            return new MyPopupLookUpEditForm(this, _overrideTab);
        }
    }
}
