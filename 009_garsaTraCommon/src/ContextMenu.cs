/*
 * Wraps a Windows Forms ContextMenuStrip that is filled from XML strings. AddContextMenu turns
 * item nodes into menu items and indexes them by id. AddRadioMenu adds a submenu whose items carry
 * "RadioMenu,<value>" tags, and AddFieldChooser adds one fixed item. Clicks on top-level items and
 * on radio submenu items go through one handler, which hides the menu and raises ItemClicked only
 * for items that have a Tag. The type parameter R is used only to find the embedded .ico
 * resources. GetToolStripMenuItemFromID and ClearCheckedItems read the id map that AddContextMenu
 * fills.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace garsaTra.Common
{
    public class ContextMenu<R> : IDisposable
    {
        private ContextMenuStrip _contextMenu = null;

        public event ToolStripItemClickedEventHandler ItemClicked;

        /// <summary>
        /// Maps item ids, compared ignoring case, to their menu items. It is replaced on each
        /// non-empty AddContextMenu call, so only that call's items can be looked up. Radio and
        /// field-chooser items are never in it.
        /// </summary>
        private Dictionary<string,ToolStripMenuItem> _items;

        public ContextMenu()
            : this(null)
        {
        }

        public ContextMenu(System.ComponentModel.IContainer Container)
        {
            if (Container != null)
                _contextMenu = new ContextMenuStrip(Container);
            else
                _contextMenu = new ContextMenuStrip();
            
            _contextMenu.AutoClose = true;
            _contextMenu.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            // The handler filters out items without a Tag, so a separator or a submenu parent
            // never reaches subscribers.
            _contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(_contextMenu_ItemClicked);
        }

        public void Clear()
        {
            _contextMenu.Items.Clear();
        }

        public void AddSeparator()
        {
            // Never puts a separator first, and never puts two in a row.
            if (_contextMenu.Items.Count > 0)
            {
                if (_contextMenu.Items[_contextMenu.Items.Count - 1].GetType() != typeof(ToolStripSeparator))
                {
                    _contextMenu.Items.Add(new ToolStripSeparator());
                }
            }
        }

        public void AddFieldChooser()
        {
            ToolStripMenuItem fieldChooser = new ToolStripMenuItem("Select Columns...");
            // Icon(Type, string) loads the resource from R's assembly, with the name scoped by R's
            // namespace. Subscribers recognise this item by the Tag "FieldChooser".
            fieldChooser.Image = new Icon(typeof(R), "FieldChooser.ico").ToBitmap();
            fieldChooser.Tag = "FieldChooser";
            _contextMenu.Items.Add(fieldChooser);
            AddSeparator();
        }

        public void AddContextMenu(String xml)
        {
            if (xml.Length > 0)
            {
                bool hasChecked = false;
                bool hasImage = false;
                _items = new Dictionary<string, ToolStripMenuItem>(StringComparer.OrdinalIgnoreCase);
                XmlDocument x = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities.
                x.XmlResolver = null;
                x.LoadXml(xml);
                // Each item node needs an id attribute, unless it is a separator. An item with a
                // visible attribute other than "1" is skipped.
                foreach (XmlNode n in x.SelectNodes("/contextMenu/items/item"))
                {
                    if (n.Attributes["type"] != null && n.Attributes["type"].Value == "separator")
                    {
                        AddSeparator();
                    }
                    else
                    {  
                        if (n.Attributes["id"] != null)
                        {
                            if (n.Attributes["visible"] == null || n.Attributes["visible"].Value == "1")
                            {
                                // An item without a name child element throws here.
                                ToolStripMenuItem t = new ToolStripMenuItem( n.SelectSingleNode("name").InnerText);
                                t.Tag = n.Attributes["id"].Value;
                                XmlNode iconNode=n.SelectSingleNode("icon"); if (iconNode != null && iconNode.InnerText.Length > 0)
                                {
                                    hasImage = true;
                                    // The icon is re-requested at 16x16, so the closest size in
                                    // the .ico is used.
                                    t.Image = new Icon(new Icon(typeof(R), n.SelectSingleNode("icon").InnerText + ".ico"), new Size(16, 16)).ToBitmap();
                                }
                                if (n.Attributes["default"] != null && n.Attributes["default"].Value == "1")
                                {
                                    t.Font = new Font(t.Font, FontStyle.Bold);
                                }
                                XmlAttribute checkNode=n.Attributes["check"];
                                if (checkNode != null && checkNode.Value == "1")
                                {
                                    hasChecked = true;
                                    t.CheckOnClick = true;
                                    t.Checked = false;
                                }
                                _contextMenu.Items.Add(t);
                                // A repeated id, in any letter case, makes Add throw after the
                                // item is already in the menu.
                                _items.Add(n.Attributes["id"].Value, t);
                            }
                        }
                    }
                }
                // Both margins are decided only from the items added in this call.
                if (hasChecked)
                {
                    _contextMenu.ShowCheckMargin = true;
                }
                if (!hasImage)
                {
                    _contextMenu.ShowImageMargin = false;
                }
                x = null;
            }
        }

        public void AddRadioMenu(string xml, String currentOption)
        {
            if (xml.Length > 0)
            {
                AddSeparator();
                XmlDocument x = new XmlDocument();
                x.XmlResolver = null;
                x.LoadXml(xml);
                // The root radioMenu element must have a name attribute, which becomes the submenu
                // caption.
                ToolStripMenuItem parent = new ToolStripMenuItem(x.SelectSingleNode("/radioMenu").Attributes["name"].Value);
                // Submenu clicks do not reach the strip's own ItemClicked, so the submenu is wired
                // to the same handler.
                parent.DropDown.ItemClicked += new ToolStripItemClickedEventHandler(_contextMenu_ItemClicked);

                foreach (XmlNode n in x.SelectNodes("/radioMenu/items/item"))
                {
                    // An item with no type, or type "radio", is checked only when its value equals
                    // currentOption. CheckOnClick is never set, so a click does not move the
                    // check.
                    if ((n.Attributes["type"] == null) || (n.Attributes["type"].Value == "radio"))
                    {
                        ToolStripMenuItem t = new ToolStripMenuItem(n.SelectSingleNode("name").InnerText);
                        t.Tag = "RadioMenu," + n.Attributes["value"].Value;
                        if (currentOption == n.Attributes["value"].Value) t.Checked = true;
                        parent.DropDown.Items.Add(t);
                    }
                    else
                    {
                        // Any other type that is not space or separator becomes a plain item. Its
                        // text comes from the name child, or from the node's own text when there
                        // is no name child.
                        if ((n.Attributes["type"].Value == "space") || (n.Attributes["type"].Value == "separator"))
                        {
                            parent.DropDown.Items.Add(new ToolStripSeparator());
                        }
                        else
                        {
                            ToolStripMenuItem t = null;
                            if (n.SelectSingleNode("name") == null)
                            {
                                t = new ToolStripMenuItem(n.InnerText);
                            }
                            else
                            {
                                t = new ToolStripMenuItem(n.SelectSingleNode("name").InnerText);
                            }
                            t.Tag = "RadioMenu," + n.Attributes["value"].Value;
                            parent.DropDown.Items.Add(t);
                        }
                    }
                }
                _contextMenu.Items.Add(parent);
            }
        }

        public ToolStripMenuItem GetToolStripMenuItemFromID(string ID)
        {
            if (_items.ContainsKey(ID))
                return _items[ID];
            else
                return null;
        }

        public void Show(Point position)
        {
            if (_contextMenu.Items.Count > 0)
            {
                // Drops one trailing separator for good, such as the one AddFieldChooser or
                // AddRadioMenu leaves. An empty menu is not shown.
                if (_contextMenu.Items[_contextMenu.Items.Count - 1].GetType() == typeof(ToolStripSeparator))
                {
                    _contextMenu.Items.RemoveAt(_contextMenu.Items.Count - 1);
                }
                _contextMenu.Show(position);
            }
        }

        public void Dispose()
        {
            _contextMenu.Dispose();
        }

        void _contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu closes before any subscriber runs.
            _contextMenu.Hide();
            if (ItemClicked != null)
            {
                if (e.ClickedItem.Tag != null)
                {
                    ItemClicked(this, e);
                }
            }
        }

        public void Hide()
        {
            _contextMenu.Hide();
        }

        public void ClearCheckedItems()
        {
            // Only clears items from the last AddContextMenu call; radio items keep their check.
            foreach (ToolStripMenuItem item in _items.Values)
            {
                if (item.Checked)
                    item.Checked = false;
            }
        }

       
    }
}
