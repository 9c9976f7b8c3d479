/*
 * Keeps a WinForms binding list and a query repository in step: adding or removing an item through
 * this binding source also adds it to, or deletes it from, the repository.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using garsaTra.EntityFramework.Interfaces;
namespace garsaTra.EntityFramework.Common
{
    public class EntityBindingSource : BindingSource
    {
        private IGenericQueryRepository _qr;

        public EntityBindingSource(IGenericQueryRepository QueryRepository)
        {
            _qr = QueryRepository;
        }

        public override int Add(object value)
        {
            // The repository is called before the base list changes, so if it throws, the bound
            // list is left unchanged.
            _qr.Add(value);
            return base.Add(value);
        }
        public override void Remove(object value)
        {
            _qr.Delete(value);
            base.Remove(value);
        }
    }
}
