/*
 * Contract for an add or edit form carrying a string ID and raising a SaveUpdate event.
 */
using System;

namespace garsaTra
{
    public interface ISelectionListEditAddForm
    {
        String ID { get; set; }

        event System.EventHandler SaveUpdate;
    }
}
