/*
 * Exception type with no extra data, built with no message or with a caller's message.
 */
using System;

namespace garsaTra.Common
{
    public class DuplicateRecordFound : Exception
    {
        public DuplicateRecordFound()
            : base()
        { }

        public DuplicateRecordFound(string Message)
            : base(Message)
        { }
    } // DuplicateRecordFound
} // garsaTra.Common
