// Stand-in for DirectShowLib, the .NET wrapper of DirectShow: the types ucDXControl names, with
// only the members it calls. The filters behind them are in Filters.cs; devices come from a text
// file (devices.txt beside this assembly, or the file that DIRECTSHOW_DEVICES names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
        public static readonly Guid VideoCompressorCategory = new Guid("33D9A760-90C8-11D0-BD43-00A0C911CE86");
        public static readonly Guid AudioInputDevice = new Guid("33D9A762-90C8-11D0-BD43-00A0C911CE86");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("E436EB7D-524F-11CE-9F53-0020AF0BA770");
        public static readonly Guid Avi = new Guid("E436EB88-524F-11CE-9F53-0020AF0BA770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589F80-C356-11CE-BF01-00AA0055595A");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("FB6C4281-0353-11D1-905F-0000C0CC16BA");
        public static readonly Guid Preview = new Guid("FB6C4282-0353-11D1-905F-0000C0CC16BA");
    }

    public enum PinDirection { Input, Output }

    public enum OABool { False = 0, True = -1 }

    public enum VfwCompressDialogs { Config = 1 }

    [Flags]
    public enum WindowStyle { ClipSiblings = 0x04000000, Child = 0x40000000 }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FilterInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string achName;
        [MarshalAs(UnmanagedType.Interface)] public IGraphBuilder pGraph;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public int formatSize;
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public BitmapInfoHeader BmiHeader;
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56A86895-0AD4-11CE-B03A-0020AF0BA770")]
    public interface IBaseFilter
    {
        [PreserveSig] int QueryFilterInfo(out FilterInfo pInfo);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56A86891-0AD4-11CE-B03A-0020AF0BA770")]
    public interface IPin { }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("A2104830-7C70-11CF-8BCE-00AA00A3F1A6")]
    public interface IFileSinkFilter { }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56A868A9-0AD4-11CE-B03A-0020AF0BA770")]
    public interface IGraphBuilder
    {
        [PreserveSig] int AddFilter(IBaseFilter pFilter, [MarshalAs(UnmanagedType.LPWStr)] string pName);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56A868B1-0AD4-11CE-B03A-0020AF0BA770")]
    public interface IMediaControl
    {
        [PreserveSig] int Run();
        [PreserveSig] int StopWhenReady();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56A868B4-0AD4-11CE-B03A-0020AF0BA770")]
    public interface IVideoWindow
    {
        [PreserveSig] int put_WindowStyle(WindowStyle windowStyle);
        [PreserveSig] int put_Visible(OABool visible);
        [PreserveSig] int put_Owner(IntPtr owner);
        [PreserveSig] int SetWindowPosition(int left, int top, int width, int height);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("93E5A4E0-2D50-11D2-ABFA-00A0C9C6E38D")]
    public interface ICaptureGraphBuilder2
    {
        [PreserveSig] int SetFiltergraph(IGraphBuilder pfg);

        [PreserveSig]
        int SetOutputFileName(Guid pType, [MarshalAs(UnmanagedType.LPWStr)] string lpstrFile,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ComMarshaler))] out IBaseFilter ppbf,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ComMarshaler))] out IFileSinkFilter ppSink);

        [PreserveSig]
        int RenderStream(Guid PinCategory, Guid MediaType, [MarshalAs(UnmanagedType.IUnknown)] object pSource,
            IBaseFilter pfCompressor, IBaseFilter pfRenderer);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6B652FFF-11FE-4FCE-92AD-0266B5D7C78F")]
    public interface ISampleGrabber
    {
        [PreserveSig] int SetMediaType(AMMediaType pmt);
        [PreserveSig] int GetConnectedMediaType(AMMediaType pmt);
        [PreserveSig] int SetBufferSamples(bool BufferThem);
        [PreserveSig] int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("B196B28B-BAB4-101A-B69C-00AA00341D07")]
    public interface ISpecifyPropertyPages
    {
        [PreserveSig] int GetPages(out DsCAUUID pPages);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("D8D715A3-6E5E-11D0-B3F0-00AA003761C5")]
    public interface IAMVfwCompressDialogs
    {
        [PreserveSig] int ShowDialog(VfwCompressDialogs iDialog, IntPtr hwnd);
    }

    /// <summary>The filter graph manager; `new` goes through CoCreateInstance to FilterGraphManager.</summary>
    [ComImport, Guid("E436EBB3-524F-11CE-9F53-0020AF0BA770")]
    public class FilterGraph { }

    /// <summary>`new` goes through CoCreateInstance to CaptureGraphBuilder.</summary>
    [ComImport, Guid("BF87B6E1-8C27-11D0-B3F0-00AA003761C5")]
    public class CaptureGraphBuilder2 { }

    public class DsDevice
    {
        static DsDevice()
        {
            // Hooks the managed graph classes and the property frame into the native ole32 and
            // oleaut32 libraries before any device is listed; the real DsDevice has no such step.
            Com.Register();
        }

        private DsDevice(string name, DeviceMoniker moniker)
        {
            Name = name;
            Mon = moniker;
        }

        public string Name { get; }
        public DeviceMoniker Mon { get; }

        /// <summary>The devices of a category, in the order of the devices file.</summary>
        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            // Devices come from kind|name|picture lines of the text file, not from the system's
            // device enumerator; an unknown category matches no line and gives an empty array, and
            // a missing file throws.
            string kind = category == FilterCategory.VideoInputDevice ? "video"
                : category == FilterCategory.VideoCompressorCategory ? "compressor"
                : category == FilterCategory.AudioInputDevice ? "audio" : null;
            string file = Environment.GetEnvironmentVariable("DIRECTSHOW_DEVICES")
                ?? Path.Combine(Path.GetDirectoryName(typeof(DsDevice).Assembly.Location), "devices.txt");
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            List<DsDevice> devices = new List<DsDevice>();
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('|');
                if (fields.Length < 2 || fields[0].Trim() != kind) continue;
                string picture = fields.Length > 2 ? Path.Combine(folder, fields[2].Trim()) : null;
                devices.Add(new DsDevice(fields[1].Trim(), new DeviceMoniker(kind, fields[1].Trim(), picture)));
            }
            return devices.ToArray();
        }
    }

    /// <summary>Binds a device of the devices file to a new filter, handed out as a COM object.</summary>
    public class DeviceMoniker
    {
        private readonly string kind, name, picture;

        internal DeviceMoniker(string kind, string name, string picture)
        {
            this.kind = kind;
            this.name = name;
            this.picture = picture;
        }

        /// <summary>
        /// Ignores pbc, pmkToLeft and riidResult and always succeeds, so the requested interface is
        /// never checked and each call builds a new, separate filter.
        /// </summary>
        public int BindToObject(object pbc, object pmkToLeft, ref Guid riidResult, out object ppvResult)
        {
            Filter filter = kind == "video" ? new CameraFilter(name, picture)
                : kind == "compressor" ? (Filter)new CompressorFilter(name) : new AudioInputFilter(name);
            ppvResult = Com.Wrap(filter);
            return 0;
        }
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            Marshal.FreeCoTaskMem(mediaType.formatPtr);
            mediaType.formatPtr = IntPtr.Zero;
            mediaType.formatSize = 0;
        }
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) Marshal.ThrowExceptionForHR(hr);
        }
    }

    public static class DsFindPin
    {
        /// <summary>The filter's pin of that direction and index, as a COM object the caller releases, or null.</summary>
        public static IPin ByDirection(IBaseFilter vSource, PinDirection vDir, int iIndex)
        {
            // Only output pin 0 of a filter that has one (a camera) is found; any other direction,
            // index or filter gives null, whereas DirectShowLib enumerates the filter's actual
            // pins.
            Filter filter = (Filter)Com.Unwrap(vSource);
            return vDir == PinDirection.Output && iIndex == 0 && filter.OutputPin != null ? (IPin)Com.Wrap(filter.OutputPin) : null;
        }
    }
}
