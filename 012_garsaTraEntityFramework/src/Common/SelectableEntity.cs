/*
 * A wrapper that pairs an entity with a check-box state so lists can show it as selectable. It
 * also carries a category and a key/value dictionary. Selected is derived from CheckedState, so
 * the two never disagree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Common
{
    public class SelectableEntity<TEntity> : ISelectableEntity<TEntity> where TEntity : class
    {
        #region ISelectableEntity Members


        public bool Selected
        {
            // Setting the flag can only give Checked or Unchecked, never Indeterminate.
            set { CheckedState = value == true ? CheckState.Checked : CheckState.Unchecked; }
            // Indeterminate counts as selected. So a row that is Indeterminate reads true, and
            // assigning Selected = true then turns it into Checked.
            get { return CheckedState == CheckState.Checked || CheckedState == CheckState.Indeterminate; }
            
        }

        public CheckState CheckedState { set; get; }


        public TEntity Entity { get; set; }

        #endregion
 

        public SelectableEntity()
        {
            Selected = false;
        }

        public SelectableEntity(TEntity entity, bool Selected = false)
        {
            Entity = entity;
            this.Selected = Selected;
        }

        public Guid CategoryGUID { get; set; }

        public Category Category { get; set; }

        public Dictionary<string, object> KeyValue { get; set; }
    }
}
