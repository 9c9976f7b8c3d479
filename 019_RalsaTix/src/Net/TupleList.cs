using System.Collections.Generic;

namespace RalsaTix.Net
{
    /// <summary>
    /// A name and a value, as the sync response's info and error messages come (code, text).
    /// </summary>
    public class Tuple
    {
        public Tuple(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class TupleList : List<Tuple>
    {
    }
}
