// Stands in for Microsoft.WindowsMobile.Forms.dll: CameraCaptureDialog. This machine takes no photos itself;
// the dialog lets the user pick a picture file instead, and FileName names it (empty when cancelled).
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
    public class CameraCaptureDialog : IDisposable
    {
        public CameraCaptureDialog()
        {
            FileName = "";
        }

        public string FileName { get; private set; }

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Picture";
                // The program's own folder: Mono's dialog refuses to open in a folder that is missing (~/Desktop).
                dialog.InitialDirectory = Environment.CurrentDirectory;
                dialog.Filter = "Pictures (*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.jpeg;*.png;*.bmp";
                DialogResult result = dialog.ShowDialog();
                FileName = result == DialogResult.OK ? dialog.FileName : "";
                return result;
            }
        }

        public void Dispose()
        {
        }
    }
}
