// Stand-in for the host point-of-sale program's messages, language table, utilities and image
// viewer (not to be had).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Retail.Component.Base;

namespace Retail.Object
{
    public class UTongException : Exception
    {
        public UTongException(string message) : base(message) { }
    }

    public static class UMessageBox
    {
        /// <summary>Shows the exception's message to the user.</summary>
        public static void NotifyErrorStatus(Exception ex)
        {
            using (Form box = new Form { Text = "Error", Size = new Size(360, 140), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false })
            {
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                box.Controls.Add(new Label { Name = "message", Text = ex.Message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                box.Controls.Add(ok);
                box.AcceptButton = ok;
                box.ShowDialog();
            }
        }
    }
}

namespace Retail.DataLayer
{
    /// <summary>The texts of the logged-in language, by code, from language.txt (code=text a line).</summary>
    public class LoginLanguage
    {
        public static LoginLanguage Instance { get; } = new LoginLanguage();

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        private LoginLanguage()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(LoginLanguage).Assembly.Location), "language.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                int equals = line.IndexOf('=');
                if (equals > 0) texts[line.Substring(0, equals)] = line.Substring(equals + 1);
            }
        }

        public string GetValue(string code)
        {
            string text;
            return texts.TryGetValue(code, out text) ? text : code;
        }
    }
}

namespace Retail.Util
{
    public class ObjectUtil
    {
        public static ObjectUtil Instance { get; } = new ObjectUtil();

        /// <summary>A deep copy, through serialization.</summary>
        public object CopyObject(object source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }
    }
}

namespace Retail.Component.Extend
{
    /// <summary>Shows an image whole, with the title as the caption.</summary>
    public class frmImageViewer : UForm
    {
        public frmImageViewer(Image image, string title)
        {
            Text = title;
            ClientSize = image.Size;
            StartPosition = FormStartPosition.CenterScreen;
            BackgroundImage = image;
            BackgroundImageLayout = ImageLayout.Zoom;
            ESCKeyClose = true;
        }
    }
}
