/*
 * Checks that embedded icons and images load. It also checks that Initialize.CreateXML writes the
 * default settings files into a folder without overwriting existing ones. The second test works in
 * a random temporary folder and deletes it in finally.
 */
using System.IO;
using System.Xml;
using garsaTra.Resources;
using Xunit;

namespace Foundation.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void IconAndImageLoadFromResources()
        {
            // Asking for the 32x32 size is expected to give an icon exactly 32 pixels wide.
            using (var icon = Resource.GetIcon(garsaTra.Resources.Icons.Icon.PolicyGroup, IconSizes.Size32x32))
                Assert.Equal(32, icon.Width);
            using (var image = Resource.GetImage(garsaTra.Resources.PNG.PNG.ProductName_NO_TAG))
                Assert.True(image.Width > 0);
        }

        [Fact]
        public void WriteXMLCopiesDefaultSettingsButKeepsExistingFiles()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(folder);
                // A pre-existing AddIns.xml must keep its own content after the defaults are
                // written.
                File.WriteAllText(Path.Combine(folder, "AddIns.xml"), "<mine />");

                Initialize.CreateXML(folder);

                var settings = new XmlDocument();
                settings.Load(Path.Combine(folder, "LocalSettings.xml"));
                Assert.NotNull(settings.SelectSingleNode("/settings/keytabReader/adapter"));
                Assert.Equal("<mine />", File.ReadAllText(Path.Combine(folder, "AddIns.xml")));
                // The kept AddIns.xml counts among the four files, so the defaults add exactly
                // three and no duplicate.
                Assert.Equal(4, Directory.GetFiles(folder).Length);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
