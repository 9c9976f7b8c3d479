/*
 * Looks up UI strings by ID and the current employee language, loading every translation from the
 * embedded localization.xml resource the first time Get is called. The private constructor runs a
 * SAX parse with the nested XmlHandler. The handler tracks the current element path and records
 * one entry per language element, keyed by numeric language ID followed by the localization ID.
 * Get first tries the employee's language, then falls back to language 0, and logs an error and
 * returns null when neither entry exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Collections;
using garsaTra.CF.Util;

using RalsaTix.Net.XmlParsers;

namespace RalsaTix
{
    /// <summary>
    /// This class simplifies the process of displaying localized strings in a UI.
    /// </summary>
    public class LocaleHelper
    {
        private static LocaleHelper _instance;
        private Assembly _assembly = null;

        /// <summary>
        /// Maps language ID plus localization ID, such as "1Save", to the translated text; it is
        /// replaced by the parsed table when parsing succeeds.
        /// </summary>
        private static Hashtable _table = null;

        /// <summary>
        /// Retrieves a localized string.
        /// </summary>
        /// <param name="localizationId"> The ID of the string you wish to retrieve.
        /// These are recorded in the embedded resource Resource/localization.xml
        /// </param>
        public static string Get(string localizationId)
        {
            // Initialize on first use.
            if (_instance == null)
            {
                _instance = new LocaleHelper();
            }

            int langId = AppSettings.Instance.EmployeeLanguage;

            // Worked example: language 1 and ID "Save" give the key "1Save"; if that is missing,
            // the key "0Save", the English entry, is tried next.
            string key = String.Format("{0}{1}", langId, localizationId);
            string result = _instance.Lookup(key);
            if (result == null)
            {
                key = string.Format("{0}{1}", 0, localizationId);
                result = _instance.Lookup(key);
            }
            if (result == null)
            {
                LogFile.Instance.AddError(string.Format("Failed to find translation for {0}/{1}", langId, localizationId));
            }
            
            return result;
        }

        private string Lookup(string key)
        {
            // Hashtable returns null for a missing key, which is how Get detects an absent
            // translation.
            return (string)_table[key];
        }

        /// <summary>
        /// Private constructor, to ensure this class can never be instantiated by the client.
        /// Instead, this class must be used in "static" mode.
        /// </summary>
        private LocaleHelper()
        {
            // The table is created empty before parsing, so if the resource fails to parse, the
            // error is logged and every lookup returns null.
            _table = new Hashtable();
            
            // Parse data from resource
            Stream input = 
                this.GetType().Assembly.GetManifestResourceStream("RalsaTix.Resource.localization.xml");
            try
            {
                XmlHandler handler = new XmlHandler();
                SaxParser parser = new SaxParser();
                parser.setContentHandler(handler);
                parser.parse(input);
                _table = handler.GetTranslationTable();
            }
            catch (Exception xe)
            {
                LogFile.Instance.AddException(xe, "LocaleHelper");
            }
        }

        /// <summary>
        /// Builds the translation table from SAX callbacks; only StartElement, Characters and
        /// EndElement do any work, and the other handler methods are empty.
        /// </summary>
        private class XmlHandler : ContentHandler
        {
            /// <summary>
            /// Slash-separated path of the currently open elements, for example
            /// "/localizations/localization/language".
            /// </summary>
            StringBuilder _xpath = null;
            Hashtable _items = null;

            string _currentId;
            int _currentLanguageId;
            string _currentText;

            public XmlHandler()
            {
                _xpath = new StringBuilder();
                _items = new Hashtable();
            }

            /// <summary>
            /// Maps a language name attribute to the numeric ID used in keys; any other name
            /// throws, which aborts the whole parse.
            /// </summary>
            private int IdForLanguage(string name)
            {
                if (name.Equals("english"))
                {
                    return 0;
                }
                else if (name.Equals("spanish"))
                {
                    return 1;
                }
                else if (name.Equals("french"))
                {
                    return 2;
                }
                else
                {
                    throw new Exception("Unrecognized language in localizations.xml");
                }
            }

            private void AddToXPath(string elementName)
            {
                _xpath.Append(String.Format("/{0}", elementName));
            }
            private void RemoveFromXPath(string elementName)
            {
                if (_xpath.Length == 0)
                {
                    return;
                }
                // The closing element must match the end of the path; otherwise the nesting is
                // inconsistent and parsing stops.
                if (_xpath.ToString().EndsWith(elementName) == false)
                {
                    throw new SAXParseException("XPath error: [" + _xpath + "], [" + elementName + "]");
                }
                // Drops the name and its leading slash: removing "language" from
                // "/localizations/localization/language" cuts 9 characters and leaves
                // "/localizations/localization".
                _xpath.Remove(_xpath.Length - (elementName.Length + 1), (elementName.Length + 1));
            }


            public Hashtable GetTranslationTable()
            {
                return _items;
            }

            public void StartElement(string uri, string localName, string qName,
                RalsaTix.Net.XmlParsers.Attributes attributes)
            {
                AddToXPath(localName);
                string xp = _xpath.ToString();

                // The ID attribute of a localization element applies to every language element
                // nested inside it.
                if (xp.Equals("/localizations/localization"))
                {
                    _currentId = attributes.getValue("id");
                }

                if (xp.Equals("/localizations/localization/language"))
                {
                    _currentLanguageId = IdForLanguage(attributes.getValue("name"));
                }
            }

            public void Characters(string s)
            {
                string xp = _xpath.ToString();

                // Text is kept only while inside a language element, and a later call replaces any
                // earlier text.
                if (xp.Equals("/localizations/localization/language"))
                {
                    _currentText = s;
                }
            }

            public void EndElement(string uri, string localName, string qName)
            {
                string xp = _xpath.ToString();

                if (xp.Equals("/localizations/localization/language"))
                {
                    // The key is the language ID followed by the localization ID. Hashtable.Add
                    // throws on a duplicate key, so a repeated ID and language pair stops the
                    // parse and the constructor leaves the table empty.
                    _items.Add(_currentLanguageId.ToString() + _currentId, _currentText);
                }

                // The path is popped only after the check above, so the language element is still
                // on the path when its entry is recorded.
                this.RemoveFromXPath(localName);
            }

            public void StartDocument()
            {
            }
            public void EndDocument()
            {
            }
            public void SetDocumentLocator(Locator locator)
            {
            }
            public void ProcessingInstruction(string target, string data)
            {
            }
            public void StartPrefixMapping(string prefix, string uri)
            {
            }
            public void EndPrefixMapping(string prefix)
            {
            }
            public void IgnorableWhitespace(char[] ch, int start, int end)
            {
            }

            public void SkippedEntity(string name)
            {
            }
        }
    }
}
