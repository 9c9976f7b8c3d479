/*
 * Holds a type string with an optional multiplier and burden, both nullable decimals.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Guesstimator
    {
        public string Type { get; set; }
        public Nullable<decimal> Multiplier { get; set; }
        public Nullable<decimal> Burden { get; set; }
    }
}
