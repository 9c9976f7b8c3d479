// Stands in for DevExpress.Utils (appearances, format info, image collection, layout options), DevExpress.Utils.Drawing,
// DevExpress.Utils.Paint, DevExpress.Utils.Win, DevExpress.LookAndFeel and DevExpress.XtraPrinting.Native.Helper:
// the members the code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>How a column turns its values into text: FormatString is a .NET format ("X8" or "{0:X8}").</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;

        public string Format(object value)
        {
            if (value == null || value is DBNull) return string.Empty;
            if (string.IsNullOrEmpty(FormatString) || FormatType == FormatType.None) return Convert.ToString(value);
            if (FormatString.Contains("{0")) return string.Format(FormatString, value);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(FormatString, null) : value.ToString();
        }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>Colours and font of one element; setting a value also switches its Use option on.</summary>
    public class AppearanceObject
    {
        private Color _backColor = Color.Empty, _foreColor = Color.Empty, _borderColor = Color.Empty;
        private Font _font;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
        public Color BackColor { get { return _backColor; } set { _backColor = value; Options.UseBackColor = true; } }
        public Color BackColor2 { get; set; } = Color.Empty;
        public Color ForeColor { get { return _foreColor; } set { _foreColor = value; Options.UseForeColor = true; } }
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Options.UseBorderColor = true; } }
        public Font Font { get { return _font; } set { _font = value; Options.UseFont = value != null; } }

        public AppearanceObject Clone()
        {
            var a = new AppearanceObject { _backColor = _backColor, BackColor2 = BackColor2, _foreColor = _foreColor, _borderColor = _borderColor, _font = _font };
            a.Options.UseBackColor = Options.UseBackColor; a.Options.UseForeColor = Options.UseForeColor;
            a.Options.UseFont = Options.UseFont; a.Options.UseBorderColor = Options.UseBorderColor;
            a.TextOptions.HAlignment = TextOptions.HAlignment;
            return a;
        }

        /// <summary>Copies the values that <paramref name="other"/> uses over this one's.</summary>
        public void Combine(AppearanceObject other)
        {
            if (other == null) return;
            // BorderColor and BackColor2 are not carried over here, whereas DevExpress combines
            // border and gradient colours as well.
            if (other.Options.UseBackColor && !other.BackColor.IsEmpty) BackColor = other.BackColor;
            if (other.Options.UseForeColor && !other.ForeColor.IsEmpty) ForeColor = other.ForeColor;
            if (other.Options.UseFont && other.Font != null) Font = other.Font;
            if (other.TextOptions.HAlignment != HorzAlignment.Default) TextOptions.HAlignment = other.TextOptions.HAlignment;
        }

        /// <summary>
        /// Fills with one solid colour only, so BackColor2 is never used, whereas DevExpress draws
        /// a gradient from BackColor to BackColor2 when the second colour is set.
        /// </summary>
        public Brush GetBackBrush(Drawing.GraphicsCache cache)
        {
            return cache.GetSolidBrush(BackColor.IsEmpty ? SystemColors.Window : BackColor);
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            if (TextOptions.HAlignment == HorzAlignment.Center) flags |= TextFormatFlags.HorizontalCenter;
            else if (TextOptions.HAlignment == HorzAlignment.Far) flags |= TextFormatFlags.Right;
            TextRenderer.DrawText(cache.Graphics, text ?? string.Empty, Font ?? Control.DefaultFont, bounds,
                ForeColor.IsEmpty ? SystemColors.WindowText : ForeColor, flags);
        }
    }

    /// <summary>Which parts of a layout are saved and restored.</summary>
    public class OptionsLayoutBase
    {
        public static readonly OptionsLayoutBase FullLayout = new OptionsLayoutBase();
    }

    /// <summary>Images kept under names, read back by name.</summary>
    public class ImageCollection : Component
    {
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();

        protected override void Dispose(bool disposing)
        {
            if (disposing) Images.Clear();
            base.Dispose(disposing);
        }
    }

    public class ImageCollectionImages : IEnumerable<Image>
    {
        private readonly List<KeyValuePair<string, Image>> _items = new List<KeyValuePair<string, Image>>();

        public int Count { get { return _items.Count; } }
        public void Add(Image image, string name) { _items.Add(new KeyValuePair<string, Image>(name, image)); }
        public Image this[int index] { get { return _items[index].Value; } }
        public Image this[string name] { get { return _items.Find(i => i.Key == name).Value; } }

        public void Clear()
        {
            foreach (var i in _items) i.Value?.Dispose();
            _items.Clear();
        }

        public IEnumerator<Image> GetEnumerator() { foreach (var i in _items) yield return i.Value; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>A Graphics with the brushes made for it, freed together.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> _brushes = new Dictionary<Color, SolidBrush>();

        public GraphicsCache(Graphics graphics) { Graphics = graphics; }

        public Graphics Graphics { get; private set; }

        public Brush GetSolidBrush(Color color)
        {
            SolidBrush b;
            if (!_brushes.TryGetValue(color, out b)) _brushes[color] = b = new SolidBrush(color);
            return b;
        }

        public void Dispose()
        {
            foreach (var b in _brushes.Values) b.Dispose();
            _brushes.Clear();
        }
    }

    /// <summary>What a painter draws: its bounds and the paint helper.</summary>
    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }
        public GraphicsCache Cache { get; set; }
        public Paint.XPaint Paint { get { return Utils.Paint.XPaint.Graphics; } }
    }

    /// <summary>Draws an element the way the control would.</summary>
    public class ObjectPainter
    {
        private readonly Action<ObjectInfoArgs> _draw;

        public ObjectPainter(Action<ObjectInfoArgs> draw) { _draw = draw; }

        public void DrawObject(ObjectInfoArgs info) { _draw?.Invoke(info); }
    }
}

namespace DevExpress.Utils.Paint
{
    public class XPaint
    {
        public static readonly XPaint Graphics = new XPaint();

        public void FillRectangle(System.Drawing.Graphics g, Brush brush, Rectangle r) { g.FillRectangle(brush, r); }
    }
}

namespace DevExpress.Utils.Win
{
    /// <summary>An editor with a drop-down window.</summary>
    public interface IPopupControl
    {
        Control PopupWindow { get; }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    /// <summary>The skin settings of a control; WinForms draws its own look here, so they are kept only.</summary>
    public class UserLookAndFeel
    {
        public string SkinName { get; set; } = "DevExpress Style";
        public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public bool UseWindowsXPTheme { get; set; }
    }
}

namespace DevExpress.XtraPrinting.Native
{
    public static class Helper
    {
        /// <summary>True when the sequence holds no item (a query runs once to see).</summary>
        public static bool IsEmpty(this IEnumerable source)
        {
            if (source == null) return true;
            var e = source.GetEnumerator();
            try { return !e.MoveNext(); }
            finally { (e as IDisposable)?.Dispose(); }
        }
    }
}
