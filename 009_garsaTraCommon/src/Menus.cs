/*
 * Builds Windows Forms menus and toolbars from XML text and keeps radio-style check marks
 * consistent. The generic parameter IL only supplies the type whose assembly and namespace hold
 * the embedded .ico resources named by each item's icon element. Menu and toolbar items come from
 * /menus/menu/items/item nodes, where the id attribute becomes the item's Tag and the name element
 * its text. Radio menus come from /radioMenu/items/item nodes and carry the Tag "RadioMenu," plus
 * the value attribute, which SetDropDownMenuCheck later matches to check one entry and clear the
 * rest.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace garsaTra.Common
{
    public class Menus
    {
        /// <summary>
        /// Replaces the menu's drop-down items with the visible XML items. A null or empty xml
        /// hides the menu. XML with no matching nodes leaves the old items in place, and the menu
        /// is hidden only if it ends up with no items.
        /// </summary>
        public static void CreateDropDownMenuFromXML<IL>(ToolStripMenuItem menu, string xml)
        {
            bool isDebug = false;


            // Closes any open drop-down before its items are replaced, and queues a repaint.
            menu.HideDropDown();
            menu.Invalidate();

            if (xml != null && xml.Length > 0)
            {
                menu.Visible = true;
                XmlDocument doc = new XmlDocument();
                // Malformed XML throws XmlException here, leaving the menu visible with its old
                // items.
                doc.LoadXml(xml);
                XmlNodeList foundNodes = doc.SelectNodes("/menus/menu/items/item");

                if (foundNodes.Count > 0)
                {
                    menu.DropDownItems.Clear();
                    int index = 0;
                    foreach (XmlNode node in foundNodes)
                    {
                        // An item is shown when visible is absent or exactly "1"; any other value,
                        // such as "0" or "true", skips it.
                        if (node.Attributes["visible"] == null || node.Attributes["visible"].Value == "1")
                        {
                            // Add returns the new item's position, which is used below to reach
                            // the item just added.
                            index = menu.DropDownItems.Add(AddMenuBarItem<IL>(node));

                            // isDebug is always false here, so any node with a debug attribute hides
                            // that item.
                            if (node.Attributes["debug"] != null && !isDebug)
                            {
                                menu.DropDownItems[index].Visible = false;
                            }
                        }
                    }
                }

                if (menu.DropDownItems.Count == 0)
                {
                    menu.Visible = false;
                }

                doc = null;
            }
            else
            {
                menu.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the toolbar, and the optional header toolbar, from scratch. Nodes without a
        /// type attribute become buttons if they are visible. Typed nodes ignore the visible
        /// attribute and go through the switch, so any type other than dropDown or help, separator
        /// included, adds nothing. Both toolbars stay in suspended layout until the end, so all
        /// items are laid out in one pass.
        /// </summary>
        public static void CreateToolBarFromXML<IL>(ToolStrip toolbar, string xml, ToolStrip headerToolbar = null)
        {
            ToolStripItem item = null;

            
            toolbar.SuspendLayout();
            toolbar.Items.Clear();

            if (headerToolbar != null)
            {
                headerToolbar.SuspendLayout();
                headerToolbar.Items.Clear();
            }

            if (xml != null && xml.Length > 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xml);
                XmlNodeList foundNodes = doc.SelectNodes("/menus/menu/items/item");

                foreach (XmlNode node in foundNodes)
                {
                    if (node.Attributes["type"] != null)
                    {
                        switch (node.Attributes["type"].Value)
                        {
                            case "dropDown":
                                // Any location attribute, whatever its value, sends the drop-down
                                // to headerToolbar, so such nodes need a non-null headerToolbar or
                                // the add throws NullReferenceException.
                                if (node.Attributes["location"] != null)
                                {
                                    CreateToolBarDropDown<IL>(headerToolbar, node);
                                    // This break leaves the switch, so the drop-down is not also
                                    // added to the main toolbar.
                                    break;
                                }

                                CreateToolBarDropDown<IL>(toolbar, node);
                                break;

                            case "help":
                                item = AddToolBarItem<IL>(node);
                                item.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
                                // The Tag becomes "Help:" plus the node's id, e.g. id "main" gives
                                // "Help:main". The text "Help" then replaces the empty text
                                // AddToolBarItem gives help items.
                                item.Tag = "Help:" + item.Tag.ToString();
                                item.Text = "Help";
                                item.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                                item.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                                toolbar.Items.Add(item);
                                break;
                        }
                    }
                    else
                    {
                        if (node.Attributes["visible"] == null || node.Attributes["visible"].Value == "1")
                        {
                            toolbar.Items.Add(AddToolBarItem<IL>(node));
                        }
                    }
                }
            }

            // After all XML items, a text-only, right-aligned Logout button tagged "Logout" is
            // added whenever LoggedInUser is not Guid.Empty.
            if (UserContext.LoggedInUser != Guid.Empty)
            {
                ToolStripButton logoutButton = new ToolStripButton("Logout");
                logoutButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
                logoutButton.Tag = "Logout";
                logoutButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
                logoutButton.ToolTipText = "Logout";

                toolbar.Items.Add(logoutButton);
            }
                       
            toolbar.ResumeLayout(true);

            if (headerToolbar != null)
            {
                headerToolbar.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Creates one drop-down entry: a separator when type is "separator", otherwise a menu item
        /// whose text is the name element and whose Tag is the id attribute. Both are required, and
        /// a missing one throws NullReferenceException.
        /// </summary>
        private static ToolStripItem AddMenuBarItem<IL>(XmlNode node)
        {
            ToolStripItem item = null;

            if (node.Attributes["type"] != null && node.Attributes["type"].Value == "separator")
            {
                item = new ToolStripSeparator();
            }
            else
            {
                System.Drawing.Icon icon = null;
                XmlNode iconNode = node.SelectSingleNode("icon");

                if (iconNode != null && iconNode.InnerText.Length > 0)
                {
                    // The inner Icon loads the embedded resource named by the icon text plus
                    // ".ico", scoped to IL's namespace, and the outer one picks its 16 by 16
                    // image. A missing resource makes the constructor throw rather than leaving
                    // the item without an icon.
                    icon = new System.Drawing.Icon(new Icon(typeof(IL),
                        string.Concat(iconNode.InnerText, ".ico")), new System.Drawing.Size(16, 16));
                }

                item = new ToolStripMenuItem(node.SelectSingleNode("name").InnerText);

                if (icon != null)
                {
                    item.Image = icon.ToBitmap(); 
                }

                item.Tag = node.Attributes["id"].Value;
            }

            return item;
        }

        /// <summary>
        /// Creates one toolbar button with the name as both tooltip and text, and the id as Tag.
        /// Only toolbarText="1" shows text beside the image; any other value or no attribute shows
        /// the image alone.
        /// </summary>
        private static ToolStripItem AddToolBarItem<IL>(XmlNode node)
        {
            Type resourceClass = typeof(IL);
            ToolStripItem item = null;

            if (node.Attributes["type"] != null && node.Attributes["type"].Value == "separator")
            {
                item = new ToolStripSeparator();
            }
            else
            {
                System.Drawing.Icon ico = null;
                XmlNode iconNode = node.SelectSingleNode("icon");

                if (iconNode != null && iconNode.InnerText.Length > 0)
                {
                    ico = new System.Drawing.Icon(new System.Drawing.Icon(resourceClass,
                        iconNode.InnerText + ".ico"), new System.Drawing.Size(16, 16));
                }

                if (ico != null)
                {
                    item = new ToolStripButton(ico.ToBitmap());
                }
                else
                {
                    item = new ToolStripButton();
                }

                item.ToolTipText = node.SelectSingleNode("name").InnerText;
                item.Tag = node.Attributes["id"].Value;
                item.Text = item.ToolTipText;

                // A help type, in any case, clears the text here; the caller may then set its own.
                if (node.Attributes["type"] != null && node.Attributes["type"].Value.Equals("help", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    item.Text = string.Empty;
                }

                if (node.Attributes["toolbarText"] != null && node.Attributes["toolbarText"].Value == "1")
                {
                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                }
                else
                {
                    item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                }
            }

            return item;
        }

        /// <summary>
        /// Builds a right-aligned drop-down button from the tag and text attributes, both required.
        /// Each child node becomes an entry through AddMenuBarItem, so the children follow the same
        /// separator, name, id and icon rules.
        /// </summary>
        private static void CreateToolBarDropDown<IL>(ToolStrip toolbar, XmlNode node)
        {
            ToolStripDropDownButton item = new ToolStripDropDownButton();
            item.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            item.Tag = node.Attributes["tag"].Value;
            item.Text = node.Attributes["text"].Value;
            item.ToolTipText = node.Attributes["text"].Value;

            foreach (XmlNode child in node.ChildNodes)
            {
                item.DropDownItems.Add(AddMenuBarItem<IL>(child));
            }

            toolbar.Items.Add(item);
        }

        /// <summary>
        /// The menu is hidden first and shown again only when the root radioMenu element has a name
        /// attribute and at least one item; the name becomes the menu text. When that root exists
        /// but holds no items, the old entries have already been cleared and the menu stays hidden.
        /// </summary>
        public static void CreateDropDownMenuFromRadioXML(ToolStripMenuItem menu, string xml)
        {
            menu.Visible = false;

            if (xml != null && xml.Length > 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xml);

                if (doc.SelectSingleNode("/radioMenu") != null && doc.SelectSingleNode("/radioMenu").Attributes["name"] != null)
                {
                    menu.Text = doc.SelectSingleNode("/radioMenu").Attributes["name"].Value;
                    menu.HideDropDown();
                    menu.Invalidate();
                    menu.DropDownItems.Clear();

                    XmlNodeList foundNodes = doc.SelectNodes("/radioMenu/items/item");

                    if (foundNodes.Count > 0)
                    {
                        ToolStripItem dropDownItem;
                        bool isSeparator;

                        foreach (XmlNode node in foundNodes)
                        {
                            dropDownItem = null;
                            isSeparator = false;

                            // Types "space" and "separator" give a separator, and "link" gives a
                            // plain entry that does not toggle on click. No type, or any other
                            // type, gives a checkable entry.
                            if (node.Attributes["type"] != null)
                            {
                                switch (node.Attributes["type"].Value)
                                {
                                    case "space":
                                    case "separator":
                                        isSeparator = true;
                                        dropDownItem = new ToolStripSeparator();
                                        break;

                                    case "link":
                                        dropDownItem = new ToolStripMenuItem();
                                        ((ToolStripMenuItem)dropDownItem).CheckOnClick = false;

                                        break;
                                }
                            }

                            // Non-separator entries need a name element and a value attribute; the
                            // resulting Tag is what SetDropDownMenuCheck matches.
                            if (isSeparator == false)
                            {
                                if (dropDownItem == null)
                                {
                                    dropDownItem = new ToolStripMenuItem();
                                    ((ToolStripMenuItem)dropDownItem).CheckOnClick = true;
                                }

                                dropDownItem.Text = node.SelectSingleNode("name").InnerText;
                                dropDownItem.Tag = "RadioMenu," + node.Attributes["value"].Value;
                                ((ToolStripMenuItem)dropDownItem).ShortcutKeys = XML.ShortcutKeys(node);
                            }

                            menu.DropDownItems.Add(dropDownItem);
                        }

                        menu.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the entry tagged "RadioMenu," plus tag the single checked one among the checkable
        /// entries. For example, with checkable entries A and B and tag "B", A is unchecked and B
        /// is checked. If the matching entry is a link, nothing changes; if no entry matches, run
        /// stays true and every checkable entry is unchecked.
        /// </summary>
        public static void SetDropDownMenuCheck(ToolStripMenuItem menu, string tag, bool menuClicked)
        {
            string testText = "RadioMenu," + tag;
            bool run = true;

            foreach (ToolStripItem item in menu.DropDownItems)
            {
                if (item.GetType() == typeof(ToolStripMenuItem) && item.Tag.ToString() == testText)
                {
                    run = ((ToolStripMenuItem)item).CheckOnClick;
                }
            }

            if (run == true)
            {
                foreach (ToolStripItem item in menu.DropDownItems)
                {
                    if (item.GetType() == typeof(ToolStripMenuItem))
                    {
                        ToolStripMenuItem check = (ToolStripMenuItem)item;

                        if (check.CheckOnClick == true)
                        {
                            if (check.Tag.ToString() != testText)
                            {
                                ((ToolStripMenuItem)item).Checked = false;
                            }
                            else
                            {
                                // When menuClicked is true, the entry keeps the state CheckOnClick
                                // just gave it, so clicking an entry that was already checked
                                // leaves it unchecked. When it is false, the entry is checked
                                // here.
                                if (check.Checked == false && menuClicked == false)
                                {
                                    check.Checked = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
