using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Addon.WebCamera;

namespace Example
{
    /// <summary>
    /// Opens the add-on as the host does: with no argument the webcam viewer; with
    /// "capture OUT.png" the capture dialog, saving the captured picture on OK.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Application.Run(new frmWebCamera());
                return 0;
            }
            if (args.Length != 2 || args[0] != "capture")
            {
                Console.Error.WriteLine("usage: Example.exe [capture OUT.png]");
                return 2;
            }
            using (frmWebCameraCapture form = new frmWebCameraCapture())
            {
                if (form.ShowDialog() != DialogResult.OK) return 1;
                ((Bitmap)form.Tag).Save(args[1], ImageFormat.Png);
            }
            return 0;
        }
    }
}
