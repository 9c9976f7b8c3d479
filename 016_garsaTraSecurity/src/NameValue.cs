/*
 * Keeps string name/value pairs in a Hashtable and converts them to and from "name=value;" text.
 * ToString writes every pair in the table's own order, which is not insertion order. ProcessData
 * clears the table and reads such text back. After Dispose the table is null, so further use
 * throws.
 */
using System;
using System.Text;
using System.Collections;


namespace garsaTra.Security
{
    public abstract class NameValue : IDisposable
    {
        Hashtable m_htData = new Hashtable(2);

        public NameValue()
        {
        }

        public NameValue(string NV)
        {
            ProcessData(NV);
        }

        public override string ToString()
        {
            StringBuilder strRet = new StringBuilder(100);
            foreach (string Name in m_htData.Keys)
            {
                strRet.Append(Name);
                strRet.Append("=");
                strRet.Append((string)m_htData[Name]);
                strRet.Append(";");
            }
            return strRet.ToString();
        }

        /// <summary>
        /// A missing name gives null, not the empty string, because the Hashtable lookup returns
        /// null without throwing.
        /// </summary>
        public string this[string Name]
        {
            get
            {
                string strRet = "";
                try
                {
                    strRet = (string)m_htData[Name];
                }
                catch
                {
                    strRet = "";
                }
                return strRet;

            }
            set
            {
                try
                {
                    m_htData[Name] = value;
                }
                catch
                {
                    m_htData.Add(Name, value);
                }
            }
        }

        public void ProcessData(string Data)
        {
            m_htData.Clear();
            string[] dataItems = Data.Split(';');
            // The last piece after the split is skipped, so input must end with ';' or its final
            // pair is lost. A piece without '=' or a repeated name throws, and anything after a
            // second '=' is dropped.
            for (int cnt = 0; cnt < dataItems.Length - 1; cnt++)
            {
                string[] item = dataItems[cnt].Split('=');
                m_htData.Add(item[0], item[1]);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            m_htData.Clear();            
            m_htData = null;
        }

        #endregion
    }
}
