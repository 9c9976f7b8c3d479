/*
 * Exception for a lookup that found nothing. The third constructor also keeps the searched-for
 * value, exposed read-only through LookupValue, which is null otherwise.
 */
using System;

namespace garsaTra.Common
{
    public class RecordNotFound : Exception
    {
        private object _lookupValue; 

        public RecordNotFound()
            : base()
        { }

        public RecordNotFound(string Message)
            : base(Message)
        { }

        public RecordNotFound(string Message, object LookupValue)
            : base(Message)
        {
            _lookupValue = LookupValue;
        }


        public object LookupValue
        {
            get { return _lookupValue; }
        }
    } // RecordNotFound
} // garsaTra.Common
