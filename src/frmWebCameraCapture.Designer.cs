namespace Addon.WebCamera
{
    using DevExpress.XtraEditors;
    using Retail.Component.Base;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class frmWebCameraCapture : UForm
    {
        private IContainer components;
        private ucDXControl ucDXControl1;
        private TableLayoutPanel tableLayoutPanel1;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmWebCameraCapture));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.btnCapture = new UButton(this.components);
            this.ucDXControl1 = new ucDXControl();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.btnKeyboard.Appearance.Image = (Image) resources.GetObject("btnKeyboard.Appearance.Image");
            this.btnKeyboard.Appearance.Options.UseImage = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.ucDXControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCapture, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 44f));
            this.tableLayoutPanel1.Size = new Size(649, 522);
            this.tableLayoutPanel1.TabIndex = 57;
            this.btnCapture.Appearance.Font = new Font("Tahoma", 9f, FontStyle.Bold);
            this.btnCapture.Appearance.Options.UseFont = true;
            this.btnCapture.Dock = DockStyle.Fill;
            this.btnCapture.Image = (Image) resources.GetObject("btnCapture.Image");
            this.btnCapture.ImageDefault = null;
            this.btnCapture.ImageDisable = null;
            this.btnCapture.ImageMouseDown = null;
            this.btnCapture.ImageMouseOver = null;
            this.btnCapture.IsInitiate = false;
            this.btnCapture.LanguageCode = "6277";
            this.btnCapture.Location = new Point(3, 481);
            this.btnCapture.MinSize = new Size(0, 0);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new Size(643, 38);
            this.btnCapture.TabIndex = 1;
            this.btnCapture.TagExtend = null;
            this.btnCapture.TagInfomation1 = null;
            this.btnCapture.TagInfomation2 = null;
            this.btnCapture.Text = "화면 캡쳐";
            this.ucDXControl1.BackColor = Color.Black;
            this.ucDXControl1.DeviceList = null;
            this.ucDXControl1.Dock = DockStyle.Fill;
            this.ucDXControl1.Location = new Point(3, 3);
            this.ucDXControl1.Name = "ucDXControl1";
            this.ucDXControl1.Size = new Size(643, 472);
            this.ucDXControl1.SoundCardList = null;
            this.ucDXControl1.TabIndex = 1;
            this.ucDXControl1.TabStop = false;
            this.ucDXControl1.VideoCodecList = null;
            base.Appearance.Font = new Font("맑은 고딕", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Appearance.Options.UseFont = true;
            base.ClientSize = new Size(649, 522);
            base.Controls.Add(this.tableLayoutPanel1);
            this.ESCKeyClose = true;
            this.ESCKeyCloseMessage = true;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.IsLoadInitiate = true;
            this.LanguageCode = "6029";
            base.LookAndFeel.SkinName = "Office 2007 Blue";
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmWebCameraCapture";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            base.Controls.SetChildIndex(this.btnKeyboard, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
