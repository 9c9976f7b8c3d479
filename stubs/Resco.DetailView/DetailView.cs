// Stand-in for Resco.Controls.DetailView.DetailView (Resco MobileForms DetailView): a scrolling WinForms panel that
// stacks its items one under another, each a label (LabelWidth wide) and an editor; it raises ItemChanged when an
// item's value changes, ItemClick when an item is tapped and ItemLostFocus when an editor loses the focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Resco.Controls.DetailView
{
	public enum ItemBorder
	{
		None,
		Shadow
	}

	public enum RescoPageStyle
	{
		Classic,
		MultiPage,
		Page,
		RescoPg_Outlook2000,
		Rescoisoft
	}

	public enum RescoDateTimePickerStyle
	{
		DateTime,
		Shortdate
	}

	public enum RescoComboBoxStyle
	{
		DropDownList
	}

	public class ItemEventArgs : EventArgs
	{
		public Item item;

		public ItemEventArgs(Item item)
		{
			this.item = item;
		}
	}

	public class ValidatingEventArgs : EventArgs
	{
		public Item item;

		public ValidatingEventArgs(Item item, string newText)
		{
			this.item = item;
			NewText = newText;
		}

		public string NewText { get; private set; }

		public bool Cancel { get; set; }
	}

	public delegate void ItemEventHandler(object sender, ItemEventArgs e);

	public delegate void ItemValidatingEventHandler(object sender, ValidatingEventArgs e);

	public class ItemCollection : IEnumerable<Item>
	{
		private readonly List<Item> _items = new List<Item>();
		private readonly DetailView _owner;

		internal ItemCollection(DetailView owner)
		{
			_owner = owner;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>The item with this name, or null.</summary>
		public Item this[string name]
		{
			get { return _items.Find(i => i.Name == name); }
		}

		public void Add(Item item)
		{
			_items.Add(item);
			item.Attach(_owner);
			_owner.LayoutItems();
		}

		public void Clear()
		{
			foreach (Item item in _items)
				item.Detach();
			_items.Clear();
			_owner.LayoutItems();
		}

		public IEnumerator<Item> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class DetailView : Panel
	{
		public DetailView()
		{
			AutoScroll = true;
			BackColor = System.Drawing.SystemColors.Window;
			Items = new ItemCollection(this);
			LabelWidth = 80;
			SeparatorWidth = 2;
		}

		public ItemCollection Items { get; private set; }

		public int LabelWidth { get; set; }

		public int SeparatorWidth { get; set; }

		public int ScrollbarWidth
		{
			get { return VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0; }
			// Setting the width does nothing in this stub, and reading gives the system scroll bar
			// width or 0; Resco's DetailView uses the value as its scroll bar width.
			set { }
		}

		public bool KeyNavigation { get; set; }

		public RescoPageStyle PagingStyle { get; set; }

		public event ItemEventHandler ItemChanged;

		public event ItemEventHandler ItemClick;

		public event ItemEventHandler ItemLostFocus;

		internal void RaiseItemChanged(Item item)
		{
			if (ItemChanged != null)
				ItemChanged(this, new ItemEventArgs(item));
		}

		internal void RaiseItemClick(Item item)
		{
			if (ItemClick != null)
				ItemClick(this, new ItemEventArgs(item));
		}

		internal void RaiseItemLostFocus(Item item)
		{
			if (ItemLostFocus != null)
				ItemLostFocus(this, new ItemEventArgs(item));
		}

		/// <summary>Places every item under the one before it.</summary>
		internal void LayoutItems()
		{
			SuspendLayout();
			int top = AutoScrollPosition.Y;
			int width = ClientSize.Width;
			foreach (Item item in Items)
			{
				item.Place(top, width, LabelWidth + SeparatorWidth);
				top += item.Height;
			}
			ResumeLayout();
			Invalidate();
		}

		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			if (Items != null)
				LayoutItems();
		}
	}
}
