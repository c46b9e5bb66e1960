/*
 * Opens a camera preview on the first available device and hands one snapshot back to the caller.
 * OnLoad wires the capture button, OnShown starts device 0, and a click stores the captured bitmap
 * in Tag and sets DialogResult to OK. Setting DialogResult ends the dialog when the form was
 * opened with ShowDialog. The camera is stopped in OnClosed.
 */
namespace Addon.WebCamera
{
    using Retail.Component.Base;
    using Retail.DataLayer;
    using Retail.Object;
    using System;
    using System.Windows.Forms;

    public partial class frmWebCameraCapture : UForm
    {
        public frmWebCameraCapture()
        {
            try
            {
                this.InitializeComponent();
            }
            catch
            {
                throw;
            }
        }

        private void btnCapture_Click(object sender, EventArgs e)
        {
            try
            {
                this.CaptureScreen();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        private void CaptureScreen()
        {
            try
            {
                // Tag carries the result back to the caller. The bitmap is stored as returned,
                // with no null check, so a caller reads Tag after an OK result and still tests it
                // for null.
                base.Tag = this.ucDXControl1.CaptureVideo();
                base.DialogResult = DialogResult.OK;
            }
            catch
            {
                throw;
            }
        }

        private void Control_Init()
        {
            try
            {
                this.Create_Events();
            }
            catch
            {
                throw;
            }
        }

        private void Create_Events()
        {
            try
            {
                this.btnCapture.Click += new EventHandler(this.btnCapture_Click);
            }
            catch
            {
                throw;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                base.OnClosed(e);
                this.ucDXControl1.StopCamera();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);
                if (!base.DesignMode)
                {
                    this.Control_Init();
                }
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            try
            {
                try
                {
                    base.OnShown(e);
                    UWaitMessageBoxThread.Show(LoginLanguage.Instance.GetValue("6033"));
                    // With no devices, the message for localized key 4762 is shown and the form
                    // stays open without a preview; the capture button is still wired.
                    if (this.ucDXControl1.DeviceList.Count == 0)
                    {
                        throw new UTongException(LoginLanguage.Instance.GetValue("4762"));
                    }
                    // Always uses the first entry in DeviceList; this form offers no device
                    // choice.
                    this.ucDXControl1.ChangeDevice(0);
                    this.ucDXControl1.StartCamera();
                }
                catch (Exception exception)
                {
                    UMessageBox.NotifyErrorStatus(exception);
                }
            }
            finally
            {
                // Closes the wait message whether starting succeeded or failed.
                UWaitMessageBoxThread.Close();
            }
        }
    }
}
