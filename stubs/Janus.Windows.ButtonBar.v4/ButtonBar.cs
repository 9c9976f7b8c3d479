// Stand-in for Janus Systems' ButtonBar v4: groups of items shown as a column of captioned icon buttons;
// a click raises ItemClick with the item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar
{
    [Flags]
    public enum ThemedArea { All = 1 }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(ButtonBarItem item) { Item = item; }
        public ButtonBarItem Item { get; private set; }
    }

    public delegate void ItemEventHandler(object sender, ItemEventArgs e);

    public class ButtonBarItem
    {
        internal ButtonBar Bar;
        private Icon _icon;
        private string _text = string.Empty;

        public string Key { get; set; }
        public Icon Icon { get { return _icon; } set { _icon = value; if (Bar != null) Bar.Rebuild(); } }
        public string Text { get { return _text; } set { _text = value; if (Bar != null) Bar.Rebuild(); } }
    }

    public class ButtonBarItemCollection
    {
        private readonly List<ButtonBarItem> _items = new List<ButtonBarItem>();
        internal ButtonBarGroup Group;
        public ButtonBarItem this[string key] { get { return _items.Find(i => i.Key == key); } }
        public void AddRange(ButtonBarItem[] items) { _items.AddRange(items); if (Group != null) Group.Attach(); }
        internal IEnumerable<ButtonBarItem> All { get { return _items; } }
    }

    public class ButtonBarGroup
    {
        internal ButtonBar Bar;
        public ButtonBarGroup() { Items = new ButtonBarItemCollection { Group = this }; }
        public string Key { get; set; }
        public string Text { get; set; }
        public ButtonBarItemCollection Items { get; private set; }

        internal void Attach()
        {
            foreach (ButtonBarItem item in Items.All)
                item.Bar = Bar;
            if (Bar != null)
                Bar.Rebuild();
        }
    }

    public class ButtonBarGroupCollection
    {
        private readonly List<ButtonBarGroup> _groups = new List<ButtonBarGroup>();
        private readonly ButtonBar _bar;
        internal ButtonBarGroupCollection(ButtonBar bar) { _bar = bar; }
        public ButtonBarGroup this[string key] { get { return _groups.Find(g => g.Key == key); } }

        public void AddRange(ButtonBarGroup[] groups)
        {
            foreach (ButtonBarGroup group in groups)
            {
                group.Bar = _bar;
                _groups.Add(group);
                group.Attach();
            }
        }

        internal IEnumerable<ButtonBarGroup> All { get { return _groups; } }
    }

    public class ButtonBar : UserControl, ISupportInitialize
    {
        private readonly FlowLayoutPanel _panel;
        private int _initCount;

        public ButtonBar()
        {
            _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Controls.Add(_panel);
            Groups = new ButtonBarGroupCollection(this);
        }

        public event ItemEventHandler ItemClick;

        public ButtonBarGroupCollection Groups { get; private set; }
        /// <summary>
        /// ThemedAreas, KeepSelection, AllowDragGroups and ShadowOnHover are only stored in this
        /// stub and nothing reads them, so setting them changes neither the look nor the behaviour
        /// of the bar, unlike the Janus control.
        /// </summary>
        public ThemedArea ThemedAreas { get; set; }
        public bool KeepSelection { get; set; }
        public bool AllowDragGroups { get; set; }
        public bool ShadowOnHover { get; set; }

        void ISupportInitialize.BeginInit() { _initCount++; }
        void ISupportInitialize.EndInit() { if (--_initCount == 0) Rebuild(); }

        internal void Rebuild()
        {
            if (_initCount > 0)
                return;
            _panel.Controls.Clear();
            foreach (ButtonBarGroup group in Groups.All)
            {
                _panel.Controls.Add(new Label { Text = group.Text, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
                foreach (ButtonBarItem item in group.Items.All)
                {
                    Button button = new Button
                    {
                        Text = item.Text,
                        Image = item.Icon == null ? null : item.Icon.ToBitmap(),
                        TextImageRelation = TextImageRelation.ImageAboveText,
                        FlatStyle = FlatStyle.Flat,
                        Width = Math.Max(Width - 8, 40),
                        Height = item.Icon == null ? 30 : item.Icon.Height + 30
                    };
                    button.Click += (s, e) => ItemClick?.Invoke(this, new ItemEventArgs(item));
                    _panel.Controls.Add(button);
                }
            }
        }
    }
}
