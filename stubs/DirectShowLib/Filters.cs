// Stand-in for DirectShow's runtime: the filter graph, the capture graph builder, the cameras of
// the devices file, the compressor, the audio input, the sample grabber, the video renderer, the
// AVI mux and the property frame, with the COM glue that lets Mono hand them out as COM objects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DirectShowLib
{
    /// <summary>A video frame: RGB24 rows, bottom-up, each padded to 4 bytes as in a DIB.</summary>
    internal class Frame
    {
        internal readonly int Width, Height;
        internal readonly byte[] Bits;

        private Frame(int width, int height)
        {
            Width = width;
            Height = height;
            Bits = new byte[Stride * height];
        }

        private int Stride => (Width * 3 + 3) & ~3;

        internal static Frame FromFile(string path)
        {
            using (Bitmap picture = new Bitmap(path))
            {
                Frame frame = new Frame(picture.Width, picture.Height);
                frame.CopyRows(picture, ImageLockMode.ReadOnly);
                return frame;
            }
        }

        internal Bitmap ToBitmap()
        {
            Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            CopyRows(bitmap, ImageLockMode.WriteOnly);
            return bitmap;
        }

        private void CopyRows(Bitmap bitmap, ImageLockMode mode)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Width, Height), mode, PixelFormat.Format24bppRgb);
            for (int y = 0; y < Height; y++)
            {
                IntPtr row = data.Scan0 + y * data.Stride;
                int offset = (Height - 1 - y) * Stride;
                if (mode == ImageLockMode.ReadOnly) Marshal.Copy(row, Bits, offset, Width * 3);
                else Marshal.Copy(Bits, offset, row, Width * 3);
            }
            bitmap.UnlockBits(data);
        }
    }

    /// <summary>A filter: frames it receives go on to the next filter it is joined to.</summary>
    public abstract class Filter : IBaseFilter
    {
        internal const int E_POINTER = unchecked((int)0x80004003);
        internal string Name = "";
        internal Frame Format;
        internal Filter Next;
        internal IPin OutputPin;

        internal virtual void Receive(Frame frame)
        {
            if (Next != null) Next.Receive(frame);
        }

        internal virtual void Run() { }
        internal virtual void Stop() { }

        public int QueryFilterInfo(out FilterInfo pInfo)
        {
            pInfo = new FilterInfo { achName = Name };
            return 0;
        }
    }

    /// <summary>A camera of the devices file: films its picture, a frame at Run, then one a tick.</summary>
    internal class CameraFilter : Filter, ISpecifyPropertyPages
    {
        /// <summary>
        /// A WinForms timer on the message-loop thread sends frames at this fixed 100 ms interval,
        /// and each frame is the same still picture, unlike a real camera, which streams live video
        /// on its own thread.
        /// </summary>
        internal const int FrameInterval = 100;
        internal readonly Frame Picture;
        internal readonly List<Filter> Outputs = new List<Filter>();
        private readonly Timer timer = new Timer { Interval = FrameInterval };

        internal CameraFilter(string name, string picture)
        {
            Name = name;
            Picture = Frame.FromFile(picture);
            OutputPin = new CameraPin();
            timer.Tick += delegate { Deliver(); };
        }

        internal override void Run()
        {
            Deliver();
            timer.Start();
        }

        /// <summary>The graph is torn down once it stops, so its connections go too.</summary>
        internal override void Stop()
        {
            timer.Stop();
            // Because Outputs is cleared, a stopped graph delivers nothing if it is run again,
            // whereas a stopped DirectShow graph keeps its connections.
            Outputs.Clear();
        }

        private void Deliver()
        {
            foreach (Filter output in Outputs) output.Receive(Picture);
        }

        public int GetPages(out DsCAUUID pPages) => PropertyFrame.Pages(out pPages, PropertyFrame.VideoSettings, PropertyFrame.CameraControl);
    }

    internal class CameraPin : IPin, ISpecifyPropertyPages
    {
        public int GetPages(out DsCAUUID pPages) => PropertyFrame.Pages(out pPages, PropertyFrame.StreamFormat);
    }

    internal class CompressorFilter : Filter, IAMVfwCompressDialogs
    {
        /// <summary>
        /// Frames pass through unchanged via Filter.Receive, so nothing is compressed, and
        /// ShowDialog opens an empty tabbed frame instead of the codec's own dialog.
        /// </summary>
        internal CompressorFilter(string name) { Name = name; }

        public int ShowDialog(VfwCompressDialogs iDialog, IntPtr hwnd) => PropertyFrame.Show(hwnd, Name, iDialog.ToString());
    }

    internal class AudioInputFilter : Filter, ISpecifyPropertyPages
    {
        internal AudioInputFilter(string name) { Name = name; }

        public int GetPages(out DsCAUUID pPages) => PropertyFrame.Pages(out pPages, PropertyFrame.AudioInput);
    }

    /// <summary>Passes frames on, holding the last one while buffering is on.</summary>
    public class SampleGrabber : Filter, ISampleGrabber
    {
        private const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
        private const int VFW_E_WRONG_STATE = unchecked((int)0x80040227);
        private bool buffering;
        private Frame last;

        /// <summary>
        /// The requested type is ignored; GetConnectedMediaType always reports RGB24 video sized
        /// from Format, which is set only when RenderStream is given this grabber as the
        /// compressor.
        /// </summary>
        public int SetMediaType(AMMediaType pmt) => 0;

        public int GetConnectedMediaType(AMMediaType pmt)
        {
            if (Format == null) return VFW_E_NOT_CONNECTED;
            VideoInfoHeader header = new VideoInfoHeader { BmiHeader = new BitmapInfoHeader { Width = Format.Width, Height = Format.Height } };
            pmt.majorType = MediaType.Video;
            pmt.subType = MediaSubType.RGB24;
            pmt.formatType = FormatType.VideoInfo;
            pmt.formatSize = Marshal.SizeOf(header);
            pmt.formatPtr = Marshal.AllocCoTaskMem(pmt.formatSize);
            Marshal.StructureToPtr(header, pmt.formatPtr, false);
            return 0;
        }

        public int SetBufferSamples(bool BufferThem)
        {
            buffering = BufferThem;
            return 0;
        }

        /// <summary>With no buffer, gives the size of the last frame; else copies it.</summary>
        public int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer)
        {
            if (last == null) return VFW_E_WRONG_STATE;
            if (pBuffer == IntPtr.Zero) pBufferSize = last.Bits.Length;
            else Marshal.Copy(last.Bits, 0, pBuffer, Math.Min(pBufferSize, last.Bits.Length));
            return 0;
        }

        internal override void Receive(Frame frame)
        {
            if (buffering) last = frame;
            base.Receive(frame);
        }
    }

    /// <summary>Draws each frame in its video window while the window has an owner and is visible.</summary>
    public class VideoRenderer : Filter
    {
        internal readonly PictureBox Window = new PictureBox { BackColor = Color.Black, SizeMode = PictureBoxSizeMode.StretchImage };

        internal override void Receive(Frame frame)
        {
            // Frames are dropped while the window has no owner or is hidden, and they are drawn
            // stretched into a PictureBox rather than into a renderer window.
            if (Window.Parent == null || !Window.Visible) return;
            Image shown = Window.Image;
            Window.Image = frame.ToBitmap();
            if (shown != null) shown.Dispose();
        }
    }

    /// <summary>Writes the frames it gets to an uncompressed AVI file, finished when the graph stops.</summary>
    internal class AviMux : Filter, IFileSinkFilter
    {
        private readonly string path;
        private BinaryWriter writer;
        private int frames;

        internal AviMux(string path) { this.path = path; }

        internal override void Receive(Frame frame)
        {
            if (writer == null)
            {
                writer = new BinaryWriter(File.Create(path));
                Format = frame;
                WriteHeaders();
            }
            Chunk("00db", frame.Bits.Length);
            writer.Write(frame.Bits);
            frames++;
        }

        internal override void Stop()
        {
            if (writer == null) return;
            int size = Format.Bits.Length;
            Chunk("idx1", 16 * frames);
            for (int i = 0; i < frames; i++)
            {
                writer.Write(Encoding.ASCII.GetBytes("00db"));
                Ints(0x10, 4 + i * (8 + size), size);
            }
            writer.Seek(0, SeekOrigin.Begin);
            WriteHeaders();
            writer.Close();
            writer = null;
        }

        private void WriteHeaders()
        {
            // Timing comes from the camera's fixed interval, not from frame timestamps: 100 ms
            // gives 100000 microseconds per frame and a data rate of size*10 bytes per second.
            int size = Format.Bits.Length, movi = 4 + frames * (8 + size), microseconds = CameraFilter.FrameInterval * 1000;
            Chunk("RIFF", 220 + movi + 16 * frames);
            writer.Write(Encoding.ASCII.GetBytes("AVI "));
            Chunk("LIST", 192);
            writer.Write(Encoding.ASCII.GetBytes("hdrl"));
            Chunk("avih", 56);
            Ints(microseconds, size * 1000 / CameraFilter.FrameInterval, 0, 0x10, frames, 0, 1, size, Format.Width, Format.Height, 0, 0, 0, 0);
            Chunk("LIST", 116);
            writer.Write(Encoding.ASCII.GetBytes("strl"));
            Chunk("strh", 56);
            writer.Write(Encoding.ASCII.GetBytes("vidsDIB "));
            Ints(0, 0, 0, microseconds, 1000000, 0, frames, size, -1, 0, 0, Format.Width | Format.Height << 16);
            Chunk("strf", 40);
            Ints(40, Format.Width, Format.Height, 1 | 24 << 16, 0, size, 0, 0, 0, 0);
            Chunk("LIST", movi);
            writer.Write(Encoding.ASCII.GetBytes("movi"));
        }

        private void Chunk(string id, int size)
        {
            writer.Write(Encoding.ASCII.GetBytes(id));
            writer.Write(size);
        }

        private void Ints(params int[] values)
        {
            foreach (int value in values) writer.Write(value);
        }
    }

    /// <summary>The filter graph manager behind FilterGraph; its video window is the renderer's.</summary>
    internal class FilterGraphManager : IGraphBuilder, IMediaControl, IVideoWindow
    {
        internal readonly List<Filter> Filters = new List<Filter>();

        /// <summary>
        /// With no VideoRenderer in the graph, First() throws InvalidOperationException from every
        /// IVideoWindow call, where DirectShow returns a failure code.
        /// </summary>
        private PictureBox Window => Filters.OfType<VideoRenderer>().First().Window;

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            if (pFilter == null) return Filter.E_POINTER;
            Filters.Add((Filter)pFilter);
            return 0;
        }

        public int Run()
        {
            foreach (Filter filter in Filters) filter.Run();
            return 0;
        }

        public int StopWhenReady()
        {
            // Every filter stops at once, with no pause to let data queue first as StopWhenReady
            // does in DirectShow.
            foreach (Filter filter in Filters) filter.Stop();
            return 0;
        }

        /// <summary>
        /// The style is ignored and success is returned.
        /// </summary>
        public int put_WindowStyle(WindowStyle windowStyle) => 0;

        public int put_Visible(OABool visible)
        {
            Window.Visible = visible != OABool.False;
            return 0;
        }

        public int put_Owner(IntPtr owner)
        {
            Window.Parent = owner == IntPtr.Zero ? null : Control.FromHandle(owner);
            return 0;
        }

        public int SetWindowPosition(int left, int top, int width, int height)
        {
            Window.SetBounds(left, top, width, height);
            return 0;
        }
    }

    /// <summary>The capture graph builder behind CaptureGraphBuilder2.</summary>
    internal class CaptureGraphBuilder : ICaptureGraphBuilder2
    {
        private FilterGraphManager graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            graph = (FilterGraphManager)pfg;
            return 0;
        }

        public int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink)
        {
            // pType is ignored; the sink is always this AVI writer, which is added to the graph
            // here.
            AviMux mux = new AviMux(lpstrFile);
            graph.Filters.Add(mux);
            ppbf = mux;
            ppSink = mux;
            return 0;
        }

        /// <summary>Joins the camera to the renderer, through the compressor when there is one.</summary>
        public int RenderStream(Guid PinCategory, Guid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            // PinCategory and MediaType are ignored and no intermediate filters are inserted; each
            // call adds one more output to the camera, so rendering both preview and capture sends
            // every frame down both chains.
            CameraFilter camera = pSource as CameraFilter;
            Filter compressor = (Filter)pfCompressor, renderer = (Filter)pfRenderer;
            if (camera == null || renderer == null) return Filter.E_POINTER;
            if (compressor != null)
            {
                compressor.Format = camera.Picture;
                compressor.Next = renderer;
            }
            camera.Outputs.Add(compressor ?? renderer);
            return 0;
        }
    }

    /// <summary>Property pages, and the modal frame that shows them, a tab a page.</summary>
    internal static class PropertyFrame
    {
        internal static readonly Guid VideoSettings = new Guid("E99C854A-3665-466D-8688-1398AA899541");
        internal static readonly Guid CameraControl = new Guid("1423B03B-D98B-4B51-B6CC-44944E910540");
        internal static readonly Guid StreamFormat = new Guid("841F5188-0134-403E-AB9F-BD22E611821A");
        internal static readonly Guid AudioInput = new Guid("7053CEA9-8508-4DF6-AF79-88B85B06EB9F");
        private static readonly Dictionary<Guid, string> Names = new Dictionary<Guid, string>
        {
            { VideoSettings, "Video Settings" }, { CameraControl, "Camera Control" },
            { StreamFormat, "Stream Format" }, { AudioInput, "Audio Input" },
        };
        private static readonly int GuidSize = Marshal.SizeOf(typeof(Guid));

        internal static int Pages(out DsCAUUID pages, params Guid[] ids)
        {
            pages = new DsCAUUID { cElems = ids.Length, pElems = Marshal.AllocCoTaskMem(ids.Length * GuidSize) };
            for (int i = 0; i < ids.Length; i++) Marshal.StructureToPtr(ids[i], pages.pElems + i * GuidSize, false);
            return 0;
        }

        /// <summary>OleCreatePropertyFrame, handed over from liboleaut32.so.</summary>
        internal static int Show(IntPtr owner, IntPtr caption, int pageCount, IntPtr pageIds)
        {
            string[] tabs = new string[pageCount];
            for (int i = 0; i < pageCount; i++) tabs[i] = Names[(Guid)Marshal.PtrToStructure(pageIds + i * GuidSize, typeof(Guid))];
            return Show(owner, Marshal.PtrToStringUni(caption), tabs);
        }

        internal static int Show(IntPtr owner, string caption, params string[] tabs)
        {
            // Each tab is empty and shows only the page name with no settings, and the frame
            // returns 0 however it is closed.
            using (Form frame = new Form { Text = caption, Size = new Size(400, 300), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                TabControl pages = new TabControl { Dock = DockStyle.Fill };
                foreach (string tab in tabs) pages.TabPages.Add(tab);
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                frame.Controls.Add(pages);
                frame.Controls.Add(ok);
                frame.AcceptButton = ok;
                Control ownerControl = Control.FromHandle(owner);
                frame.ShowDialog(ownerControl == null ? null : ownerControl.FindForm());
            }
            return 0;
        }
    }

    /// <summary>Hands the stand-in's objects out as COM objects (runtime callable wrappers).</summary>
    internal static class Com
    {
        private delegate int CreateHandler(IntPtr clsid, IntPtr iid, IntPtr ppv);
        private delegate int FrameHandler(IntPtr owner, IntPtr caption, int pageCount, IntPtr pageIds);

        private static readonly CreateHandler create = Create;
        private static readonly FrameHandler frame = PropertyFrame.Show;

        [DllImport("ole32.dll", EntryPoint = "StubRegister")]
        private static extern void RegisterOle32(CreateHandler onCreate, FrameHandler onFrame);

        [DllImport("oleaut32.dll", EntryPoint = "StubRegister")]
        private static extern void RegisterOleAut32(CreateHandler onCreate, FrameHandler onFrame);

        internal static void Register()
        {
            RegisterOle32(create, frame);
            RegisterOleAut32(create, frame);
        }

        /// <summary>CoCreateInstance, handed over from libole32.so.</summary>
        private static int Create(IntPtr clsid, IntPtr iid, IntPtr ppv)
        {
            Guid classId = (Guid)Marshal.PtrToStructure(clsid, typeof(Guid));
            Guid interfaceId = (Guid)Marshal.PtrToStructure(iid, typeof(Guid));
            object created = classId == typeof(FilterGraph).GUID ? new FilterGraphManager()
                : classId == typeof(CaptureGraphBuilder2).GUID ? (object)new CaptureGraphBuilder() : null;
            if (created == null) return unchecked((int)0x80040154);
            IntPtr unknown = Marshal.GetIUnknownForObject(created), result;
            int hr = Marshal.QueryInterface(unknown, ref interfaceId, out result);
            Marshal.Release(unknown);
            Marshal.WriteIntPtr(ppv, result);
            return hr;
        }

        /// <summary>A COM object around a managed one, already cast to each of its COM interfaces.</summary>
        internal static object Wrap(object managed)
        {
            IntPtr unknown = Marshal.GetIUnknownForObject(managed);
            object wrapper = Marshal.GetTypedObjectForIUnknown(unknown, typeof(ComObject));
            Marshal.Release(unknown);
            foreach (Type face in managed.GetType().GetInterfaces().Where(face => face.IsImport)) face.IsInstanceOfType(wrapper);
            return wrapper;
        }

        internal static object Unwrap(object wrapper)
        {
            return Marshal.IsComObject(wrapper) ? Marshal.GetObjectForIUnknown(Marshal.GetIUnknownForObject(wrapper)) : wrapper;
        }

        [ComImport, Guid("D9182F4F-652B-409D-924F-9FA20FE04E6C")]
        private class ComObject { }
    }

    /// <summary>Marshals an out interface as a COM object, so that the caller can release it.</summary>
    internal class ComMarshaler : ICustomMarshaler
    {
        public static ICustomMarshaler GetInstance(string cookie) => new ComMarshaler();
        public object MarshalNativeToManaged(IntPtr pNativeData) => Com.Wrap(Marshal.GetObjectForIUnknown(pNativeData));
        public IntPtr MarshalManagedToNative(object ManagedObj) => Marshal.GetIUnknownForObject(ManagedObj);
        public void CleanUpNativeData(IntPtr pNativeData) { }
        public void CleanUpManagedData(object ManagedObj) { }
        public int GetNativeDataSize() => -1;
    }
}
