/*
 * Two event-argument types for a keytab reader. One carries the serial number that was read and
 * defaults to an empty string; the other carries the adapter and port being searched, both empty
 * until set.
 */
using System;

namespace garsaTra
{
    #region KeytabReaderEventArgs

    public class KeytabReaderEventArgs : EventArgs
    {
        private string _SerialNumber = "";

        public KeytabReaderEventArgs()
        {

        }

        /// <summary>
        /// Chains to the parameterless constructor, then replaces the empty default; a null
        /// argument is stored as null.
        /// </summary>
        public KeytabReaderEventArgs(string SerialNumber) : this()
        {
            this._SerialNumber = SerialNumber;
        }

        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                _SerialNumber = value;
            }
        }
    }


    #endregion

    #region KeytabReaderSearchStatusArgs

    public class KeytabReaderSearchStatusArgs : EventArgs
    {
        private String m_Adapter = String.Empty;
        private String m_Port = String.Empty;

        public KeytabReaderSearchStatusArgs()
        {
        }

        public KeytabReaderSearchStatusArgs(String Adapter, String Port): this()
        {
            m_Adapter = Adapter;
            m_Port = Port;
        }

        public String Adapter
        {
            get { return m_Adapter; }
            set { m_Adapter = value; }
        }

        public String Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }
    }

    #endregion
}
