using System.IO;
using System.Windows.Forms;
using garsaTra.Logging;

namespace garsaTra.Common
{
    public class Settings
    {
        /// <summary>
        /// Moves only the top-level files, then removes the emptied folder. toPath must already
        /// exist.
        /// </summary>
        public static void Move(string fromPath, string toPath)
        {
            try
            {
                if (Directory.Exists(fromPath))
                {
                    string[] files = Directory.GetFiles(fromPath);
                    FileInfo fi;
                    // MoveTo throws if a file with the same name is already in toPath. The catch
                    // below then ends the loop, and files moved so far stay moved.
                    foreach (string file in files)
                    {
                        fi = new FileInfo(file);
                        fi.MoveTo(Path.Combine(toPath, fi.Name));
                        fi = null;
                    }
                    // This delete is not recursive, so it throws if fromPath still holds
                    // subfolders.
                    Directory.Delete(fromPath);
                }
            }
            catch 
            {
                //right now, you aren't going to stop the app from running if the 
                //old user id file can't be deleted
            }
        }
    }
}
