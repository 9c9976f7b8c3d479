/*
 * Keeps string name/value pairs in a hashtable and converts them to and from text of the form
 * "name=value;", escaping '%', '=' and ';' so names and values may contain them. The string
 * constructor parses that text, ToString writes it, and the indexer reads or sets single entries.
 */
using System;
using System.Text;
using System.Collections;

namespace garsaTra.Security
{
    public class NameValue : IDisposable 
    {
        Hashtable _NameValueData = new Hashtable(2);

        public NameValue()
        {
        }

        public NameValue(string NV)
        {
            ProcessNameValuePair(NV);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(100);
            // Pairs come out in hashtable enumeration order, not insertion order.
            foreach(string key in _NameValueData.Keys)
            {
                sb.Append(ToSafeFormat(key));
                sb.Append("=");
                sb.Append(ToSafeFormat((string)_NameValueData[key]));
                sb.Append(";");
            }
            return sb.ToString();
        }

        private string ToSafeFormat(string text)
        {
            // '%' is escaped first so the '%' of later escapes is not escaped again; "a=b" becomes
            // "a%3Db".
            return text
                .Replace("%", "%25")
                .Replace("=", "%3D")
                .Replace(";", "%3B");
        }

        private string FromSafeFormat(string text)
        {
            // "%25" is decoded last, so "%253D" yields "%3D" rather than "=".
            return text
                .Replace("%3D", "=")
                .Replace("%3B", ";")
                .Replace("%25", "%");

        }

        public string this[string Name]
        {
            get
            {
                // A missing name yields an empty string, not null.
                string s = "";
                if (_NameValueData.ContainsKey(Name))
                {
                    s = (string)_NameValueData[Name];
                }
                return s;
            }
            set
            {
                if (_NameValueData.ContainsKey(Name))
                {
                    _NameValueData[Name] = value;
                }
                else
                {
                    _NameValueData.Add(Name, value);
                }
            }
        }

        private void ProcessNameValuePair(string NV)
        {
            string[] sNV = NV.Split(';');
            // Each pair ends with ';', so the last split segment is empty and skipped; a repeated
            // name makes Add throw.
            for (int i = 0; i < sNV.Length-1; i++)
            {
                string[] arr = sNV[i].Split('=');
                _NameValueData.Add(FromSafeFormat(arr[0]), FromSafeFormat(arr[1]));
            }
        }

        public void Dispose()
        {
            _NameValueData.Clear();
            _NameValueData = null;
        }
    }
}
