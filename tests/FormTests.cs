/*
 * Opens frmWebCamera and frmWebCameraCapture as the host does and drives them by control name:
 * buttons are clicked with PerformClick, the device list is switched through its SelectedIndex,
 * and every modal window they open is caught and closed by Ui.OnDialog. Whether video plays is
 * judged by the PictureBox inside ucDXControl1. Captured frames are judged by their size and by
 * Ui.TopIsBrighter, which tells the two cameras apart and shows whether a frame is upright. The
 * no-camera cases run under Ui.WithoutCameras, whose device list holds only a compressor. Expected
 * texts come from LoginLanguage by code, so they follow language.txt.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Retail.DataLayer;
using Retail.Object;
using Xunit;

namespace Addon.WebCamera.Tests
{
    /// <summary>The jobs of the two forms, run as the host opens them.</summary>
    public class FormTests
    {
        /// <summary>
        /// Show and then the default 300 ms pump let the form load and start playing before the
        /// test looks at it.
        /// </summary>
        private static frmWebCamera OpenViewer()
        {
            frmWebCamera form = new frmWebCamera();
            form.Show();
            Ui.Pump();
            return form;
        }

        /// <summary>
        /// Clicking btnCapture must open a modal viewer captioned with the text for code 6277. Its
        /// background image is returned before OnDialog closes the viewer.
        /// </summary>
        private static Image CaptureInViewer(Form form) =>
            Ui.OnDialog(() => Ui.Find<Button>(form, "btnCapture").PerformClick(), viewer =>
            {
                Assert.Equal(LoginLanguage.Instance.GetValue("6277"), viewer.Text);
                return viewer.BackgroundImage;
            });

        [Fact]
        public void ViewerListsTheCamerasAndPlaysTheFirst()
        {
            using (frmWebCamera form = OpenViewer())
            {
                // Both cameras must be listed in order, with the first one selected.
                ComboBox devices = Ui.Find<ComboBox>(form, "cboDevice");
                Assert.Equal(new[] { "Stand-in Camera 1", "Stand-in Camera 2" }, devices.Items.Cast<object>().Select(item => item.ToString()));
                Assert.Equal(0, devices.SelectedIndex);
                Assert.True(Ui.Video(form).Visible);
                Assert.NotNull(Ui.Video(form).Image);
                // A normal start must not leave any form open with the caption for code 6033.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == LoginLanguage.Instance.GetValue("6033"));
            }
        }

        [Fact]
        public void StartRestartsAndStopDetachesTheVideo()
        {
            using (frmWebCamera form = OpenViewer())
            {
                Ui.Find<Button>(form, "btnCameraStop").PerformClick();
                // Stop must remove the PictureBox from the control, which Ui.Video reports as
                // null, and leave nothing to capture.
                Assert.Null(Ui.Video(form));
                Assert.Throws<UTongException>(() => Ui.Find<ucDXControl>(form, "ucDXControl1").CaptureVideo());

                // Start after Stop must add the video window again.
                Ui.Find<Button>(form, "btnCameraStart").PerformClick();
                Assert.True(Ui.Video(form).Visible);
            }
        }

        [Fact]
        public void PickingAnotherDeviceRestartsOnIt()
        {
            using (frmWebCamera form = OpenViewer())
            {
                // The first camera's frame is brighter at the top and the second's is not, so the
                // second capture proves that changing the selection restarted the camera on device
                // 1.
                Assert.True(Ui.TopIsBrighter(CaptureInViewer(form)));
                Ui.Find<ComboBox>(form, "cboDevice").SelectedIndex = 1;
                Assert.False(Ui.TopIsBrighter(CaptureInViewer(form)));
            }
        }

        [Fact]
        public void ConfigOpensTheDevicePagesAndThePinPagesMerged()
        {
            using (frmWebCamera form = OpenViewer())
            {
                // The device dialog's caption and tabs are followed by the capture pin's tabs, all
                // in one window. Opening it a second time must give the same four pages, with
                // nothing added again.
                string[] expected = { "Stand-in Camera 1", "Video Settings", "Camera Control", "Stream Format" };
                Assert.Equal(expected, Ui.OnDialog(() => Ui.Find<Button>(form, "btnConfig").PerformClick(), Ui.Pages));
                Assert.Equal(expected, Ui.OnDialog(() => Ui.Find<Button>(form, "btnConfig").PerformClick(), Ui.Pages));
            }
        }

        [Fact]
        public void CaptureShowsTheFrameUprightInTheViewer()
        {
            using (frmWebCamera form = OpenViewer())
            {
                Image frame = CaptureInViewer(form);
                // The frame must be 160 by 120 and brighter at the top, like the first camera's
                // picture, so it has not come out bottom-up.
                Assert.Equal(new Size(160, 120), frame.Size);
                Assert.True(Ui.TopIsBrighter(frame));
            }
        }

        [Fact]
        public void ClosingTheViewerStopsTheCamera()
        {
            // No using here: Close on a shown modeless form also disposes it. By then the camera
            // must be stopped, with no video window left and nothing to capture.
            frmWebCamera form = OpenViewer();
            ucDXControl camera = Ui.Find<ucDXControl>(form, "ucDXControl1");
            form.Close();
            Assert.Empty(camera.Controls);
            Assert.Throws<UTongException>(() => camera.CaptureVideo());
        }

        [Fact]
        public void WithNoCameraStartReportsItAndCaptureDoesNothing()
        {
            Ui.WithoutCameras(() =>
            {
                frmWebCamera form = null;
                // The message box appears while the viewer opens, so OnDialog wraps OpenViewer
                // itself and form is set from inside the lambda. A using block accepts form still
                // being null.
                string message = Ui.OnDialog(() => form = OpenViewer(), Ui.Message);
                using (form)
                {
                    Assert.Equal(LoginLanguage.Instance.GetValue("4762"), message);
                    Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == LoginLanguage.Instance.GetValue("6033"));
                    // With no camera, Capture must open no viewer, so OnDialog has nothing to read
                    // and returns null.
                    Assert.Null(Ui.OnDialog(() => Ui.Find<Button>(form, "btnCapture").PerformClick(), viewer => viewer));
                    // With an empty device list, even index 0 must be refused with a
                    // UTongException.
                    Assert.Throws<UTongException>(() => Ui.Find<ucDXControl>(form, "ucDXControl1").ChangeDevice(0));
                }
            });
        }

        [Fact]
        public void CaptureDialogReturnsTheFrameInTag()
        {
            using (frmWebCameraCapture form = new frmWebCameraCapture())
            {
                bool playing = false;
                // ShowDialog blocks this thread, so a 300 ms timer ticking inside the dialog's
                // message loop checks that video plays and then clicks Capture. Capture must end
                // the dialog with OK and leave the frame in Tag.
                Timer click = new Timer { Interval = 300 };
                click.Tick += delegate
                {
                    click.Stop();
                    playing = Ui.Video(form) != null;
                    Ui.Find<Button>(form, "btnCapture").PerformClick();
                };
                click.Start();
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.True(playing);
                Assert.Equal(new Size(160, 120), ((Bitmap)form.Tag).Size);
                Assert.True(Ui.TopIsBrighter((Bitmap)form.Tag));
                // Once the dialog has closed, the camera must be stopped.
                Assert.Null(Ui.Video(form));
            }
        }

        [Fact]
        public void CaptureDialogWithNoCameraReportsItAndStaysOpen()
        {
            Ui.WithoutCameras(() =>
            {
                using (frmWebCameraCapture form = new frmWebCameraCapture())
                {
                    // Show and the pump run inside OnDialog so its timer can find and close the
                    // message box. The form must still be visible afterwards.
                    string message = Ui.OnDialog(() => { form.Show(); Ui.Pump(); }, Ui.Message);
                    Assert.Equal(LoginLanguage.Instance.GetValue("4762"), message);
                    Assert.True(form.Visible);
                }
            });
        }
    }
}
