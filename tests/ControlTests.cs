/*
 * Calls ucDXControl's public methods directly, each inside WithControl, which hosts the control
 * docked in a shown form and disposes both once the test's lambda returns. The recording test
 * reads the AVI file back and checks its RIFF size, its main-header fields and the first frame's
 * pixels against camera1.png. The settings test opens the codec and sound card property dialogs
 * through Ui.OnDialog and compares their captions and tab texts. The last test checks how calls
 * fail when no device was chosen. Waits pump the message loop rather than sleep, so window
 * messages keep being handled while the camera runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Retail.Object;
using Xunit;

namespace Addon.WebCamera.Tests
{
    /// <summary>The public calls of ucDXControl, on a control shown in a form as a caller hosts it.</summary>
    public class ControlTests
    {
        /// <summary>
        /// Whatever use returns is read before the form, and with it the control, is disposed, so a
        /// lambda must take every value it needs from the live control. The 100 ms pump lets the
        /// handles and the docked layout come up first.
        /// </summary>
        private static T WithControl<T>(Func<ucDXControl, T> use)
        {
            using (Form form = new Form())
            {
                // The name matters: Ui.Video and Ui.Find look the control up as ucDXControl1.
                ucDXControl camera = new ucDXControl { Name = "ucDXControl1", Dock = DockStyle.Fill };
                form.Controls.Add(camera);
                form.Show();
                Ui.Pump(100);
                return use(camera);
            }
        }

        [Fact]
        public void MakeMovieFileRecordsTheCameraToAnAvi()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".avi");
            bool previewing = WithControl(camera =>
            {
                camera.ChangeDevice(0);
                camera.ChangeCodec(0);
                camera.MakeMovieFile(path);
                // Pumps 400 ms so several frames get recorded; the header check below expects at
                // least two.
                Ui.Pump(400);
                bool playing = Ui.Video(camera.Parent) != null;
                camera.StopCamera();
                return playing;
            });
            // The file is read only after WithControl has returned, so after StopCamera and the
            // dispose.
            byte[] avi = File.ReadAllBytes(path);
            File.Delete(path);

            Assert.True(previewing);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
            // In RIFF the size field at offset 4 counts everything after the first 8 bytes, so a
            // 10 000-byte file must hold 9 992 there.
            Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
            // The AVI main header starts at offset 32, so offset 48 holds the total frame count
            // and 64 and 68 the width and height: the recording must be 160 by 120 with two frames
            // or more.
            Assert.True(BitConverter.ToInt32(avi, 48) >= 2, "frames");
            Assert.Equal(160, BitConverter.ToInt32(avi, 64));
            Assert.Equal(120, BitConverter.ToInt32(avi, 68));
            // The first frame chunk is expected at offset 224, with the id of an uncompressed
            // frame of stream 0; its data starts 8 bytes later, at 232, after the id and the size
            // field.
            Assert.Equal("00db", System.Text.Encoding.ASCII.GetString(avi, 224, 4));
            using (Bitmap picture = new Bitmap(Path.Combine(Path.GetDirectoryName(typeof(ucDXControl).Assembly.Location), "camera1.png")))
            {
                // Uncompressed frames are stored bottom-up at 160 × 3 = 480 bytes a row, so the
                // picture's top row must equal the last of the 120 stored rows, at 232 + 119 × 480
                // = 57 352.
                BitmapData top = picture.LockBits(new Rectangle(0, 0, 160, 1), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[160 * 3];
                Marshal.Copy(top.Scan0, row, 0, row.Length);
                picture.UnlockBits(top);
                Assert.Equal(row, new ArraySegment<byte>(avi, 232 + 119 * 480, 480));
            }

            // Disposing the control while it records stops the camera, which finishes the file.
            WithControl<object>(camera =>
            {
                camera.ChangeDevice(0);
                camera.MakeMovieFile(path);
                Ui.Pump(200);
                return null;
            });
            byte[] disposed = File.ReadAllBytes(path);
            File.Delete(path);
            // There is no StopCamera call here, so only disposing the form can end the recording.
            // The check passes only if the size field agrees with the bytes on disk.
            Assert.Equal(disposed.Length - 8, BitConverter.ToInt32(disposed, 4));
        }

        [Fact]
        public void CodecAndSoundCardShowTheirSettings()
        {
            // One codec and one sound card are listed, so index 0 is the only valid one for each.
            // Ui.Pages gives a dialog's caption followed by its tab texts.
            string[][] shown = WithControl(camera =>
            {
                Assert.Equal(new[] { "Stand-in Compressor" }, camera.VideoCodecList);
                Assert.Equal(new[] { "Stand-in Microphone" }, camera.SoundCardList);
                camera.ChangeCodec(0);
                camera.ChangeSoundCard(0);
                return new[]
                {
                    Ui.OnDialog(() => camera.CodecPropertyShow(0), Ui.Pages),
                    Ui.OnDialog(() => camera.SoundPropertyShow(0), Ui.Pages),
                    Ui.OnDialog(() => camera.CodecPropertyShow(1), Ui.Pages),
                    Ui.OnDialog(() => camera.SoundPropertyShow(1), Ui.Pages),
                    Ui.OnDialog(() => camera.DevicePropertyShow(2), Ui.Pages),
                };
            });
            Assert.Equal(new[] { "Stand-in Compressor", "Config" }, shown[0]);
            Assert.Equal(new[] { "Stand-in Microphone", "Audio Input" }, shown[1]);
            // Index 1 lies past the one-entry codec and sound card lists, and device index 2 is
            // also expected to open nothing. Null means no modal dialog appeared, and since
            // OnDialog lets exceptions through, these calls must not throw either.
            Assert.Equal(new string[][] { null, null, null }, new[] { shown[2], shown[3], shown[4] });
        }

        [Fact]
        public void StartBeforeAnyDeviceFailsAndLeavesNoFrameToCapture()
        {
            // StartCamera with no device chosen must throw. Afterwards CaptureVideo must fail with
            // a UTongException that carries a message rather than return a frame, and StopCamera
            // in that state must still return quietly.
            WithControl<object>(camera =>
            {
                Assert.ThrowsAny<Exception>(() => camera.StartCamera());
                UTongException error = Assert.Throws<UTongException>(() => camera.CaptureVideo());
                Assert.NotEqual("", error.Message);
                camera.StopCamera();
                return null;
            });
        }
    }
}
