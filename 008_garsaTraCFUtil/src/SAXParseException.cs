using System;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// Error of the SAX parser and of its content handlers, with the line it stopped at.
    /// </summary>
    public class SAXParseException : Exception
    {
        public SAXParseException()
        {
        }

        public SAXParseException(string message)
            : base(message)
        {
            SaxMessage = message;
        }

        public string LineNumber { get; set; }

        public string SystemID { get; set; }

        public string SaxMessage { get; set; }

        public override string Message
        {
            get { return SaxMessage ?? base.Message; }
        }

        public string getLineNumber()
        {
            return LineNumber;
        }
    }
}
