/*
 * Loads embedded resources from this assembly: stylesheets as streams, images as Bitmaps and icons
 * as Icons, each found from an enum member's name. Bitmap and Icon are built with the constructors
 * that take a type and a name, which prefix the name with that type's namespace. For example,
 * gif.RedKeytab becomes "garsaTra.Resources.GIF.RedKeytab.gif".
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace garsaTra.Resources
{
    public class Resource
    {
        public static System.IO.Stream GetDefaultCSS
        {
            // GetManifestResourceStream gives null rather than throwing when no stylesheet has
            // that name.
            get { return GetCSS(garsaTra.Resources.CSS.CSS.garsaTraStyles); }
        }
        public static System.IO.Stream GetCSS(garsaTra.Resources.CSS.CSS e)
        {
            // The enum name becomes the resource name, e.g. garsaTraStyles gives
            // "garsaTra.Resources.CSS.garsaTraStyles.css".
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("garsaTra.Resources.CSS.{0}.css", e));
        }
        public static Image GetImage(garsaTra.Resources.PNG.PNG e)
        {
            return new Bitmap(e.GetType(), e.ToString() + ".png");
        }
        public static Image GetImage(garsaTra.Resources.GIF.gif e)
        {
            return new Bitmap(e.GetType(), e.ToString() + ".gif");
        }
        public static Image GetImage(garsaTra.Resources.JPG.jpg e)
        {
            return new Bitmap(e.GetType(), e.ToString() + ".jpg");
        }
        public static Icon GetIcon(string iconName)
        {
            // Trimming lets names with stray spaces still match the resource.
            return new Icon(typeof(garsaTra.Resources.Icons.Icon), iconName.Trim() + ".ico");
        }
        public static Icon GetIcon(garsaTra.Resources.Icons.Icon icon)
        {
            return GetIcon(icon.ToString());
        }
        public static Icon GetIcon(string iconName, Size size)
        {
            Icon icon = null;
            // The full icon is disposed once the copy of the requested size exists.
            using (Icon source = new Icon(typeof(garsaTra.Resources.Icons.Icon), iconName.Trim() + ".ico"))
                icon = new Icon(source, size);
            return icon;
        }

        public static Icon GetIcon(string iconName, IconSizes size)
        {
            // The enum value is used for both width and height, e.g. Medium gives 48 by 48.
            return GetIcon(iconName, new Size((int)size, (int)size));
        }
        public static Icon GetIcon(garsaTra.Resources.Icons.Icon icon, Size size)
        {
            return GetIcon(icon.ToString(), size);
        }

        public static Icon GetIcon(garsaTra.Resources.Icons.Icon icon, IconSizes size)
        {
            return GetIcon(icon.ToString(), size);
        }
    }
}
