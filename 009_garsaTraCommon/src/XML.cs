/*
 * XML helpers for the settings and UI code. They build a flat id-list document from a DataView,
 * turn a menu item's shortcut element into Keys, read and write nodes by XPath with defaults and
 * path creation, and strip default namespace declarations. XmlSettings relies on GetNode and
 * UpdateNode for every property read and write, passing the property name as the XPath.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace garsaTra.Common
{
    public class XML
    {
        public static XmlDocument GenerateEmployeeXML(DataView EmployeeList, string EmpListEmpIDCol)
        {
            return GenerateSQLXML("employees", "employee", EmployeeList, EmpListEmpIDCol);
        }

        public static XmlDocument GenerateExportedXML(DataView ExportedList, string ExportedListExportedIDCol)
        {
            return GenerateSQLXML("exported", "timerecord", ExportedList, ExportedListExportedIDCol);
        }

        /// <summary>
        /// Produces rootName with one empty dataName element per row, in view order. Ids 4 and 9
        /// with "employees"/"employee" give &lt;employees&gt;&lt;employee id="4"/&gt;&lt;employee
        /// id="9"/&gt;&lt;/employees&gt;. A null view gives the empty root, and a DBNull id becomes
        /// id="".
        /// </summary>
        public static XmlDocument GenerateSQLXML(string rootName, string dataName, DataView dv, string idCol)
        {
            StringBuilder sb = new StringBuilder();
            XmlDocument dom = new XmlDocument();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<" + rootName + ">\r\n");
            if (dv != null)
            {
                foreach (DataRowView drv in dv)
                {
                    sb.Append(string.Concat("<", dataName, " id=\"", drv.Row[idCol], "\"/>"));
                }
            }
            sb.Append("</" + rootName + ">");
            dom.LoadXml(sb.ToString());
            return dom;
        }

        public static Keys ShortcutKeys(XmlNode item)
        {
            Keys keys = Keys.None;
            XmlNode shortcut = item.SelectSingleNode("shortcut");
            if (shortcut != null && shortcut.InnerText.Length > 0)
            {
                // The text is parsed case-insensitively as a Keys name, so "a" and "A" both give
                // Keys.A. Text that is not a Keys name throws ArgumentException. A modifier is
                // added only when its attribute is exactly "1".
                keys |= (Keys)Enum.Parse(typeof(Keys), shortcut.InnerText, true);
                if (shortcut.Attributes["alt"] != null && shortcut.Attributes["alt"].Value == "1")
                {
                    keys |= Keys.Alt;
                }
                if (shortcut.Attributes["ctrl"] != null && shortcut.Attributes["ctrl"].Value == "1")
                {
                    keys |= Keys.Control;
                }
                if (shortcut.Attributes["shift"] != null && shortcut.Attributes["shift"].Value == "1")
                {
                    keys |= Keys.Shift;
                }
            }
            return keys;
        }

        /// <summary>
        /// Returns the first matching node's InnerText as a string. When nothing matches, it
        /// returns defaultValue as given, which may be null or not a string.
        /// </summary>
        public static object GetNode(XmlDocument dom, string xpath, object defaultValue)
        {
            object retval = null;
            XmlNode node = dom.SelectSingleNode(xpath);
            if (node != null)
            {
                retval = node.InnerText;
            }
            else
            {
                retval = defaultValue;
            }
            return retval;
        }

        public static void UpdateNode(XmlDocument dom, string xpath, string v)
        {
            if (dom.SelectSingleNode(xpath) == null)
            {
                //build the missing path one element at a time
                XmlNode current = dom.SelectSingleNode("/");
                // Starting at the document node, follows the first existing child with each name
                // and creates the rest. For "/settings/window/width" with only settings present,
                // window and width are added under it. The path must be plain element names; empty
                // segments from leading or doubled slashes are skipped.
                string[] parts = xpath.Split(new char[] { '/' });
                foreach (string part in parts)
                {
                    if (part.Length > 0)
                    {
                        bool found = false;
                        foreach (XmlNode child in current.ChildNodes)
                        {
                            if (child.Name == part)
                            {
                                current = child;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            XmlNode newNode = dom.CreateNode(XmlNodeType.Element, part, "");
                            current = current.AppendChild(newNode);
                        }
                    }
                }
            }
            // Setting InnerText replaces any children of the node with one text value.
            dom.SelectSingleNode(xpath).InnerText = v;
        }

        public static XmlDocument RemoveNameSpace(XmlDocument doc)
        {
            XmlDocument retval = new XmlDocument();
            if (doc != null)
            {
                // Only xmlns="..." declarations right before a tag's closing > are removed;
                // prefixed xmlns:p declarations stay. A null doc returns null.
                retval.LoadXml(Regex.Replace(doc.InnerXml, "xmlns=\"[^\"]*\"(>| >)", ">"));
            }
            else
            {
                retval = doc;
            }
            return retval;
        }
    }
}
