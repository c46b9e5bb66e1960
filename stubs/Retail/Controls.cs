// Stand-in for the host point-of-sale program's base forms and controls (not to be had), on the
// DevExpress stand-in. Designer-only properties just hold their values.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Retail.DataLayer;

namespace Retail.Component.Base
{
    public class UForm : XtraForm
    {
        /// <summary>The host's on-screen keyboard button; kept hidden here.</summary>
        protected UButton btnKeyboard = new UButton { Name = "btnKeyboard", Visible = false };

        public UForm()
        {
            Controls.Add(btnKeyboard);
        }

        public bool ESCKeyClose { get; set; }
        public bool ESCKeyCloseMessage { get; set; }
        public bool IsLoadInitiate { get; set; }
        public string LanguageCode { get; set; }

        /// <summary>A form that initiates on load takes its caption from the language table.</summary>
        protected override void OnLoad(EventArgs e)
        {
            if (IsLoadInitiate && LanguageCode != null) Text = LoginLanguage.Instance.GetValue(LanguageCode);
            base.OnLoad(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape && ESCKeyClose)
            {
                if (!ESCKeyCloseMessage || MessageBox.Show(this, "Close?", Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    public class UButton : SimpleButton
    {
        public UButton() { }
        public UButton(IContainer container) { container.Add(this); }

        public Image ImageDefault { get; set; }
        public Image ImageDisable { get; set; }
        public Image ImageMouseDown { get; set; }
        public Image ImageMouseOver { get; set; }
        public bool IsInitiate { get; set; }
        public string LanguageCode { get; set; }
        public Size MinSize { get; set; }
        public object TagExtend { get; set; }
        public object TagInfomation1 { get; set; }
        public object TagInfomation2 { get; set; }
    }

    public class UComboBox : ComboBoxEdit
    {
        public UComboBox(IContainer container) { container.Add(this); }

        public bool EnterNextFocus { get; set; }
        public Color FocusColor { get; set; }
        public float FontSize { get; set; }
        public bool IsInitiate { get; set; }
        public bool IsPOSStyle { get; set; }
        public string LanguageCode { get; set; }
        public object TagExtend { get; set; }
        public object TagInfomation1 { get; set; }
        public object TagInfomation2 { get; set; }

        public void ClearItems() { Items.Clear(); }

        /// <summary>Adds an entry that shows text and keeps value.</summary>
        public void AddItem(string text, object value) { Items.Add(new Item { Text = text, Value = value }); }

        private class Item
        {
            public string Text;
            public object Value;
            public override string ToString() { return Text; }
        }
    }

    public class ULayoutTable : TableLayoutPanel
    {
        public ULayoutTable(IContainer container) { container.Add(this); }

        public bool IsDock { get; set; }
        public bool IsInitiate { get; set; }
        public object TagExtend { get; set; }
        public object TagInfomation1 { get; set; }
        public object TagInfomation2 { get; set; }
    }

    /// <summary>A small wait box with a text, shown until Close.</summary>
    public static class UWaitMessageBoxThread
    {
        private static Form box;

        public static void Show(string text)
        {
            Close();
            box = new Form { Text = text, Size = new Size(300, 80), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, ControlBox = false, ShowInTaskbar = false };
            box.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            box.Show();
            box.Refresh();
        }

        public static void Close()
        {
            if (box == null) return;
            box.Close();
            box = null;
        }
    }
}
