/*
 * Wraps a single DateTime value as a row with no other data.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Dates
    {
        public System.DateTime Date { get; set; }
    }
}
