/*
 * Shows a live preview from a chosen video device and lets the user configure, start, stop and
 * snapshot it. OnLoad runs Control_Init, which fills cboDevice from ucDXControl1.DeviceList and
 * only then wires the handlers; OnShown starts the first device. Every user action goes through a
 * handler that catches exceptions and reports them with UMessageBox, while the private helpers let
 * exceptions rise to those handlers. The combo box's SelectedIndex is passed to ucDXControl1 as
 * the device index, so the combo items and DeviceList must stay in the same order.
 */
namespace Addon.WebCamera
{
    using Retail.Component.Base;
    using Retail.Component.Extend;
    using Retail.DataLayer;
    using Retail.Object;
    using System;
    using System.Drawing;

    public partial class frmWebCamera : UForm
    {
        public frmWebCamera()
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

        /// <summary>
        /// Both the Start button and a new combo selection go through StartCamera, which switches
        /// to the selected device before starting it.
        /// </summary>
        private void btnCameraStart_Click(object sender, EventArgs e)
        {
            try
            {
                this.StartCamera();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        private void btnCameraStop_Click(object sender, EventArgs e)
        {
            try
            {
                this.ucDXControl1.StopCamera();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        private void btnCapture_Click(object sender, EventArgs e)
        {
            try
            {
                this.CaptureVideo();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        private void btnConfig_Click(object sender, EventArgs e)
        {
            try
            {
                this.ConfigVideo();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        private void cboDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.StartCamera();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        /// <summary>
        /// Does nothing when no device is selected or the control returns no bitmap. The snapshot
        /// is shown modally in frmImageViewer, titled with text key 6277 (the same key as the
        /// capture button's label), and the viewer is disposed when the dialog closes.
        /// </summary>
        private void CaptureVideo()
        {
            if (this.cboDevice.SelectedIndex >= 0)
            {
                Bitmap image = this.ucDXControl1.CaptureVideo();
                if (image != null)
                {
                    using (frmImageViewer viewer = new frmImageViewer(image, LoginLanguage.Instance.GetValue("6277")))
                    {
                        viewer.ShowDialog();
                    }
                }
            }
        }

        private void Control_Init()
        {
            try
            {
                this.cboDevice.ClearItems();
                // Items are added in DeviceList order with the index as their value, so combo
                // index i maps to DeviceList[i], which StartCamera and ConfigVideo rely on.
                for (int i = 0; i < this.ucDXControl1.DeviceList.Count; i++)
                {
                    this.cboDevice.AddItem(this.ucDXControl1.DeviceList[i], i);
                }
                // The first device is selected before Create_Events runs, so this selection does
                // not fire cboDevice_SelectedIndexChanged; the camera is first started from
                // OnShown instead. If anything above throws, Create_Events is never reached and no
                // handlers are attached.
                this.cboDevice.SelectedIndex = 0;
                this.Create_Events();
            }
            catch
            {
                throw;
            }
        }

        private void ConfigVideo()
        {
            try
            {
                if (this.cboDevice.SelectedIndex >= 0)
                {
                    this.ucDXControl1.DevicePropertyShow(this.cboDevice.SelectedIndex);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs once per load; calling it again would attach each handler a second time and run
        /// every action twice.
        /// </summary>
        private void Create_Events()
        {
            try
            {
                this.cboDevice.SelectedIndexChanged += new EventHandler(this.cboDevice_SelectedIndexChanged);
                this.btnConfig.Click += new EventHandler(this.btnConfig_Click);
                this.btnCameraStart.Click += new EventHandler(this.btnCameraStart_Click);
                this.btnCameraStop.Click += new EventHandler(this.btnCameraStop_Click);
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
                // Stops capture after the base close handling; a failure here is reported in a
                // message box rather than thrown out of closing.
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
                // Skips device enumeration and event wiring in the designer, so design-time
                // loading never touches the devices.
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
                base.OnShown(e);
                // Runs after OnLoad's Control_Init, so the combo box already has its first device
                // selected when the camera starts.
                this.StartCamera();
            }
            catch (Exception exception)
            {
                UMessageBox.NotifyErrorStatus(exception);
            }
        }

        private void StartCamera()
        {
            try
            {
                try
                {
                    // A missing selection raises a UTongException carrying localized text key
                    // 4762, which the calling handler shows.
                    if (this.cboDevice.SelectedIndex < 0)
                    {
                        throw new UTongException(LoginLanguage.Instance.GetValue("4762"));
                    }
                    // The wait message stays up while the device switches and starts. The outer
                    // finally closes it on success or failure, and it also runs when the check
                    // above throws before the message was shown.
                    UWaitMessageBoxThread.Show(LoginLanguage.Instance.GetValue("6033"));
                    this.ucDXControl1.ChangeDevice(this.cboDevice.SelectedIndex);
                    this.ucDXControl1.StartCamera();
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                UWaitMessageBoxThread.Close();
            }
        }
    }
}
