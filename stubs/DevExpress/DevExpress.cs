// Stand-in for the DevExpress WinForms library (commercial, served by no registry), built on
// System.Windows.Forms with only the members Addon.WebCamera and the host's stand-in call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseImage { get; set; }
        public bool UseForeColor { get; set; }
    }

    public class AppearanceObject
    {
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public Font Font { get; set; }
        public Image Image { get; set; }
        public Color ForeColor { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        /// <summary>
        /// SkinName is only stored and nothing reads it, so no skin is applied, whereas in
        /// DevExpress it chooses the skin the controls are painted with.
        /// </summary>
        public string SkinName { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Only Combo is defined here; the DevExpress enum has many more predefined button kinds.
    /// </summary>
    public enum ButtonPredefines { Combo }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
    }

    public class EditorButtonCollection : List<EditorButton> { }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox : ISupportInitialize
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public bool AutoHeight { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        protected override void OnLoad(EventArgs e)
        {
            if (Appearance.Options.UseFont) Font = Appearance.Font;
            base.OnLoad(e);
        }
    }

    public class SimpleButton : Button
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnCreateControl()
        {
            if (Appearance.Options.UseFont) Font = Appearance.Font;
            if (Appearance.Options.UseImage) Image = Appearance.Image;
            base.OnCreateControl();
        }
    }

    /// <summary>
    /// Built on the WinForms ComboBox, which the DevExpress ComboBoxEdit does not derive from.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        private Color enabledForeColor;

        public ComboBoxEdit() { DropDownStyle = ComboBoxStyle.DropDownList; }

        public RepositoryItemComboBox Properties { get; } = new RepositoryItemComboBox();
        public bool EnterMoveNextControl { get; set; }

        /// <summary>An index outside the items selects nothing (-1) instead of throwing.</summary>
        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { base.SelectedIndex = value >= 0 && value < Items.Count ? value : -1; }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled && Properties.AppearanceDisabled.Options.UseForeColor)
            {
                enabledForeColor = ForeColor;
                ForeColor = Properties.AppearanceDisabled.ForeColor;
            }
            else if (Enabled && !enabledForeColor.IsEmpty) ForeColor = enabledForeColor;
            base.OnEnabledChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (EnterMoveNextControl && e.KeyCode == Keys.Enter) Parent?.SelectNextControl(this, true, true, true, true);
            base.OnKeyDown(e);
        }
    }
}
