namespace Addon.WebCamera
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using Retail.Component.Base;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class frmWebCamera : UForm
    {
        private IContainer components;
        private ULayoutTable uLayoutTable1;
        private ucDXControl ucDXControl1;
        private UComboBox cboDevice;
        private UButton btnConfig;
        private UButton btnCameraStart;
        private UButton btnCameraStop;
        private UButton btnCapture;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmWebCamera));
            this.uLayoutTable1 = new ULayoutTable(this.components);
            this.ucDXControl1 = new ucDXControl();
            this.cboDevice = new UComboBox(this.components);
            this.btnConfig = new UButton(this.components);
            this.btnCameraStart = new UButton(this.components);
            this.btnCameraStop = new UButton(this.components);
            this.btnCapture = new UButton(this.components);
            this.uLayoutTable1.SuspendLayout();
            ((ISupportInitialize) this.cboDevice.Properties).BeginInit();
            base.SuspendLayout();
            this.btnKeyboard.Appearance.Image = (Image) resources.GetObject("btnKeyboard.Appearance.Image");
            this.btnKeyboard.Appearance.Options.UseImage = true;
            this.uLayoutTable1.CausesValidation = false;
            this.uLayoutTable1.ColumnCount = 5;
            this.uLayoutTable1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250f));
            this.uLayoutTable1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
            this.uLayoutTable1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
            this.uLayoutTable1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
            this.uLayoutTable1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
            this.uLayoutTable1.Controls.Add(this.ucDXControl1, 0, 0);
            this.uLayoutTable1.Controls.Add(this.cboDevice, 0, 1);
            this.uLayoutTable1.Controls.Add(this.btnConfig, 1, 1);
            this.uLayoutTable1.Controls.Add(this.btnCameraStart, 2, 1);
            this.uLayoutTable1.Controls.Add(this.btnCameraStop, 3, 1);
            this.uLayoutTable1.Controls.Add(this.btnCapture, 4, 1);
            this.uLayoutTable1.Dock = DockStyle.Fill;
            this.uLayoutTable1.IsDock = false;
            this.uLayoutTable1.IsInitiate = true;
            this.uLayoutTable1.Location = new Point(0, 0);
            this.uLayoutTable1.Name = "uLayoutTable1";
            this.uLayoutTable1.RowCount = 2;
            this.uLayoutTable1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.uLayoutTable1.RowStyles.Add(new RowStyle(SizeType.Absolute, 36f));
            this.uLayoutTable1.Size = new Size(734, 607);
            this.uLayoutTable1.TabIndex = 56;
            this.uLayoutTable1.TagExtend = null;
            this.uLayoutTable1.TagInfomation1 = null;
            this.uLayoutTable1.TagInfomation2 = null;
            this.ucDXControl1.BackColor = Color.Black;
            this.uLayoutTable1.SetColumnSpan(this.ucDXControl1, 5);
            this.ucDXControl1.DeviceList = null;
            this.ucDXControl1.Dock = DockStyle.Fill;
            this.ucDXControl1.Location = new Point(3, 3);
            this.ucDXControl1.Name = "ucDXControl1";
            this.ucDXControl1.Size = new Size(728, 565);
            this.ucDXControl1.SoundCardList = null;
            this.ucDXControl1.TabIndex = 0;
            this.ucDXControl1.VideoCodecList = null;
            this.cboDevice.Dock = DockStyle.Fill;
            this.cboDevice.EnterMoveNextControl = true;
            this.cboDevice.EnterNextFocus = true;
            this.cboDevice.FocusColor = Color.Empty;
            this.cboDevice.FontSize = 9f;
            this.cboDevice.IsInitiate = true;
            this.cboDevice.IsPOSStyle = false;
            this.cboDevice.LanguageCode = null;
            this.cboDevice.Location = new Point(3, 574);
            this.cboDevice.Name = "cboDevice";
            this.cboDevice.Properties.AppearanceDisabled.ForeColor = Color.DimGray;
            this.cboDevice.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboDevice.Properties.AutoHeight = false;
            this.cboDevice.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.cboDevice.Size = new Size(244, 30);
            this.cboDevice.TabIndex = 1;
            this.cboDevice.TagExtend = null;
            this.cboDevice.TagInfomation1 = null;
            this.cboDevice.TagInfomation2 = null;
            this.btnConfig.Dock = DockStyle.Fill;
            this.btnConfig.ImageDefault = null;
            this.btnConfig.ImageDisable = null;
            this.btnConfig.ImageMouseDown = null;
            this.btnConfig.ImageMouseOver = null;
            this.btnConfig.IsInitiate = false;
            this.btnConfig.LanguageCode = "6279";
            this.btnConfig.Location = new Point(253, 574);
            this.btnConfig.MinSize = new Size(0, 0);
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Size = new Size(114, 30);
            this.btnConfig.TabIndex = 2;
            this.btnConfig.TagExtend = null;
            this.btnConfig.TagInfomation1 = null;
            this.btnConfig.TagInfomation2 = null;
            this.btnConfig.Text = "화면설정";
            this.btnCameraStart.Dock = DockStyle.Fill;
            this.btnCameraStart.ImageDefault = null;
            this.btnCameraStart.ImageDisable = null;
            this.btnCameraStart.ImageMouseDown = null;
            this.btnCameraStart.ImageMouseOver = null;
            this.btnCameraStart.IsInitiate = false;
            this.btnCameraStart.LanguageCode = "6280";
            this.btnCameraStart.Location = new Point(373, 574);
            this.btnCameraStart.MinSize = new Size(0, 0);
            this.btnCameraStart.Name = "btnCameraStart";
            this.btnCameraStart.Size = new Size(114, 30);
            this.btnCameraStart.TabIndex = 3;
            this.btnCameraStart.TagExtend = null;
            this.btnCameraStart.TagInfomation1 = null;
            this.btnCameraStart.TagInfomation2 = null;
            this.btnCameraStart.Text = "시작";
            this.btnCameraStop.Dock = DockStyle.Fill;
            this.btnCameraStop.ImageDefault = null;
            this.btnCameraStop.ImageDisable = null;
            this.btnCameraStop.ImageMouseDown = null;
            this.btnCameraStop.ImageMouseOver = null;
            this.btnCameraStop.IsInitiate = false;
            this.btnCameraStop.LanguageCode = "6281";
            this.btnCameraStop.Location = new Point(493, 574);
            this.btnCameraStop.MinSize = new Size(0, 0);
            this.btnCameraStop.Name = "btnCameraStop";
            this.btnCameraStop.Size = new Size(114, 30);
            this.btnCameraStop.TabIndex = 4;
            this.btnCameraStop.TagExtend = null;
            this.btnCameraStop.TagInfomation1 = null;
            this.btnCameraStop.TagInfomation2 = null;
            this.btnCameraStop.Text = "정지";
            this.btnCapture.Dock = DockStyle.Fill;
            this.btnCapture.ImageDefault = null;
            this.btnCapture.ImageDisable = null;
            this.btnCapture.ImageMouseDown = null;
            this.btnCapture.ImageMouseOver = null;
            this.btnCapture.IsInitiate = false;
            this.btnCapture.LanguageCode = "6277";
            this.btnCapture.Location = new Point(613, 574);
            this.btnCapture.MinSize = new Size(0, 0);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new Size(118, 30);
            this.btnCapture.TabIndex = 5;
            this.btnCapture.TagExtend = null;
            this.btnCapture.TagInfomation1 = null;
            this.btnCapture.TagInfomation2 = null;
            this.btnCapture.Text = "화면 캡쳐";
            base.Appearance.Font = new Font("맑은 고딕", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Appearance.Options.UseFont = true;
            base.ClientSize = new Size(734, 607);
            base.Controls.Add(this.uLayoutTable1);
            this.ESCKeyClose = true;
            this.ESCKeyCloseMessage = true;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.IsLoadInitiate = true;
            base.LookAndFeel.SkinName = "Office 2007 Blue";
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmWebCamera";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Controls.SetChildIndex(this.uLayoutTable1, 0);
            base.Controls.SetChildIndex(this.btnKeyboard, 0);
            this.uLayoutTable1.ResumeLayout(false);
            ((ISupportInitialize) this.cboDevice.Properties).EndInit();
            base.ResumeLayout(false);
        }
    }
}
