// Stand-in for Microsoft.WindowsMobile.Forms' camera dialog: this host has no camera, so the user
// picks an existing image file, which is saved as InitialDirectory\DefaultFileName.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode { Still }

    public enum CameraCaptureStillQuality { High }

    public class CameraCaptureDialog : IDisposable
    {
        public string Title;
        public CameraCaptureMode Mode;
        public CameraCaptureStillQuality StillQuality;
        public string InitialDirectory;
        public string DefaultFileName;

        public DialogResult ShowDialog()
        {
            using (OpenFileDialog Dlg = new OpenFileDialog())
            {
                Dlg.Title = Title;
                Dlg.Filter = "Immagini|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
                DialogResult R = Dlg.ShowDialog();
                if (R == DialogResult.OK)
                    File.Copy(Dlg.FileName, Path.Combine(InitialDirectory, DefaultFileName), true);
                return R;
            }
        }

        public void Dispose()
        {
        }
    }
}
