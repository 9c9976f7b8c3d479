/*
 * Selection and category data for list rows: a boolean flag next to a three-state check value, and
 * a category given as both a Guid and an object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Interfaces
{
    public interface ISelectable
    {
        bool Selected { get; set; }
        CheckState CheckedState { get; set; }
        Guid CategoryGUID { get; set; }
        Category Category { get; set; }
        Dictionary<String, Object> KeyValue { set; get; }
    }
}
