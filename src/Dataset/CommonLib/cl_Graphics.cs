using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Dataset.CommonLib {
    /// <summary>
    /// A class container for Graphics and visual services
    /// </summary>
    public static class cl_Graphics {
        /// <summary>
        /// Return a Bitmap from an Embedded Resource
        /// The embedded resource is referred as "MyApplication.ImageFile.bmp"
        /// </summary>
        public static Bitmap LoadBitmapFromResource(string ResourceName) {
            // The resource name is prefixed with the assembly name, for example "Apollo" with
            // "Images.Ok.bmp" gives "Apollo.Images.Ok.bmp"; a missing resource returns null.
            Bitmap res = null;
            Assembly assem = Assembly.GetExecutingAssembly();
            string fullResourceName = String.Format("{0}." + ResourceName, assem.GetName().Name);
            // The stream stays open for the bitmap's lifetime, as a Bitmap made from a stream needs.
            Stream aStream = assem.GetManifestResourceStream(fullResourceName);
            if (aStream != null)
                res = new Bitmap(aStream);
            return res;
        }

        public static void DrawTransparentImage(Bitmap Src, Image Target, Rectangle DestRect) {
            using (Graphics aTargetGraphic = Graphics.FromImage(Target))
            using (ImageAttributes aAttrib = new ImageAttributes()) {
                // The top-left pixel's colour becomes transparent everywhere in the image, so that
                // pixel must be the background colour.
                Color c = Src.GetPixel(0, 0);
                aAttrib.SetColorKey(c, c);
                aTargetGraphic.DrawImage(Src, DestRect, 0, 0, Src.Width, Src.Height, GraphicsUnit.Pixel, aAttrib);
            }
        }
    }

}
