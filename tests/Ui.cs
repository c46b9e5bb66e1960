using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Addon.WebCamera.Tests
{
    /// <summary>Drives the forms as a user does: pumps their messages and answers their dialogs.</summary>
    internal static class Ui
    {
        public static void Pump(int milliseconds = 300)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds) Application.DoEvents();
        }

        /// <summary>Runs open; reads the modal dialog it shows, if any, then closes it.</summary>
        public static T OnDialog<T>(Action open, Func<Form, T> read) where T : class
        {
            T result = null;
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !before.Contains(f));
                if (dialog == null) return;
                timer.Stop();
                result = read(dialog);
                dialog.Close();
            };
            timer.Start();
            open();
            timer.Dispose();
            return result;
        }

        public static string Message(Form box) => box.Controls["message"].Text;

        public static string[] Pages(Form frame) => new[] { frame.Text }
            .Concat(frame.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(page => page.Text)).ToArray();

        public static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>The video window the camera draws into, or null when it is stopped.</summary>
        public static PictureBox Video(Control form) => Find<ucDXControl>(form, "ucDXControl1").Controls.OfType<PictureBox>().SingleOrDefault();

        /// <summary>
        /// Whether the top of a picture is brighter than its bottom. Brightness, not exact colours:
        /// libgdiplus reads the 24-bit buffer that ucDXControl.CaptureVideo wraps as 32-bit pixels,
        /// which mixes the colour bytes within each row but keeps the rows where they are.
        /// </summary>
        public static bool TopIsBrighter(Image image)
        {
            Bitmap bitmap = (Bitmap)image;
            Func<int, int, double> mean = (from, to) => Enumerable.Range(from, to - from)
                .SelectMany(y => Enumerable.Range(0, bitmap.Width).Select(x => bitmap.GetPixel(x, y)))
                .Average(c => c.R + c.G + c.B);
            return mean(5, bitmap.Height / 3) > mean(bitmap.Height * 2 / 3, bitmap.Height - 5);
        }

        /// <summary>Points the stand-in camera at a devices file with no camera while the action runs.</summary>
        public static void WithoutCameras(Action action)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "compressor|Stand-in Compressor\n");
            Environment.SetEnvironmentVariable("DIRECTSHOW_DEVICES", file);
            try { action(); }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTSHOW_DEVICES", null);
                File.Delete(file);
            }
        }
    }
}
