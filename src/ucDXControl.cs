/*
 * Hosts a DirectShow webcam preview inside a WinForms control and can optionally record to an AVI
 * file. When the control loads, it lists the video capture devices, video compressors and audio
 * inputs by name. The Change* methods turn a list index into a bound filter. StartCamera and
 * MakeMovieFile rebuild the filter graph around the chosen device, and for recording also the
 * chosen compressor, then run it. CaptureVideo reads the latest frame that the sample grabber has
 * buffered. The graph, the device filters and the frame size live in fields, so ChangeDevice (and
 * ChangeCodec before recording) must be called before a graph is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;

using DirectShowLib;
using Retail.Object;
using Retail.Util;

namespace Addon.WebCamera
{
    public class ucDXControl : UserControl
    {
        #region member variable
        /// <summary>
        /// Holds designer components; InitializeComponent adds none, so Dispose usually skips this
        /// branch.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Device filters bound by CreateFilter; they persist across graph rebuilds and are
        /// released only when replaced or in Dispose.
        /// </summary>
        private IBaseFilter theDevice   = null;
        private IBaseFilter AudDevice   = null;
        private IBaseFilter theCompressor = null;

        /// <summary>
        /// Graph interfaces built by SetupGraph and cleared by CloseInterface; pMediaControl and
        /// pVideoWindow are casts of this same graph object.
        /// </summary>
        private IGraphBuilder                   pGraphBuilder           = null;
        private IMediaControl                   pMediaControl           = null;
        private ICaptureGraphBuilder2           pCaptureGraphBuilder2   = null;
        private IVideoWindow                    pVideoWindow            = null;            
        private IBaseFilter                     pVideoRenderer          = null;
        private IBaseFilter                     pSampleGrabberFilter    = null;
        private ISampleGrabber                  pSampleGrabber          = null;

        /// <summary>
        /// Frame size read from the grabber's connected media type in SetupGraph; it stays 0 until
        /// a graph has been built, and CaptureVideo relies on it to lay out the bitmap.
        /// </summary>
        private int Video_Width = 0;
        private int Video_Height = 0;
        #endregion

        #region PInvoke Methods
        /// <summary>
        /// Shows the standard OLE property sheet for the given objects and page CLSIDs and returns
        /// an HRESULT; DisplayPropertyPage passes exactly one object.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "OleCreatePropertyFrame")]
        private static extern int OleCreatePropertyFrame(
                                    IntPtr hwndOwner,            // Parent window
                                    int x,                       // x (Reserved)
                                    int y,                       // y (Reserved)
                                    [MarshalAs(UnmanagedType.LPWStr)]
                                    string lpszCaption,          // Caption for the dialog box
                                    int cObjects,                // Number of pointers in lplpUnk
                                    [MarshalAs(UnmanagedType.Interface, ArraySubType = UnmanagedType.IUnknown)]
                                    ref object ppUnk,      // Pointer to objects
                                    int cPages,                  // Number of property pages
                                    IntPtr lpPageClsID,          // Pointer to property page CLSIDs (use IntPtr.Zero)
                                    int lcid,                    // Locale ID for dialog (use LOCALE_USER_DEFAULT or 0)
                                    int dwReserved,              // Reserved
                                    IntPtr lpvReserved           // Reserved.
                                    );
        #endregion

        #region UserControl Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // 실행중인 카메라를 중지하고 장치 필터를 해제
                StopCamera();
                // The graph is stopped first so the device filters are no longer in a running
                // graph when their COM references are dropped.
                foreach (IBaseFilter filter in new[] { theDevice, AudDevice, theCompressor })
                    if (filter != null) Marshal.ReleaseComObject(filter);
                theDevice = AudDevice = theCompressor = null;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucDXControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "ucDXControl";
            this.Size = new System.Drawing.Size(625, 519);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #region public method
        public ucDXControl()
        {
            try
            {
                //
                // This call is required by the Windows.Forms Designer.
                //
                InitializeComponent();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 웹카메라의 리스트 정보
        /// </summary>
        [Browsable(false)]
        public List<String> DeviceList { get; set; }

        /// <summary>
        /// 비디오 코텍 리스트 정보
        /// </summary>
        [Browsable(false)]
        public List<String> VideoCodecList { get; set; }

        /// <summary>
        /// 사운드카드 리스트 정보
        /// </summary>
        [Browsable(false)]
        public List<String> SoundCardList { get; set; }
        #endregion

        #region Private method
        /// <summary>
        /// 화면 초기화
        /// </summary>
        private void Control_Init()
        {
            try
            {
                #region WebCam 기기 목록
                //=============================================
                // 웹캠의 기기 목록을 구함
                //=============================================
                DeviceList = new List<string>();

                // List order follows DirectShow enumeration order, so an index from the UI maps to
                // the same position here; CreateFilter later re-enumerates and matches by name.
                DsDevice[] captureDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
                Array.ForEach<DsDevice>(captureDevices, p => DeviceList.Add(p.Name));             
                #endregion

                #region 비디오 코덱 목록
                //=============================================
                // 비디오 코덱 목록
                //=============================================
                VideoCodecList = new List<string>();

                DsDevice[] VideoCompressorList = DsDevice.GetDevicesOfCat(FilterCategory.VideoCompressorCategory);
                Array.ForEach<DsDevice>(VideoCompressorList, p => VideoCodecList.Add(p.Name)); 
                #endregion

                #region 사운도 카드 영력
                //=============================================
                // 사운도 입력하는 리스트를 구함
                //=============================================
                SoundCardList = new List<string>();

                DsDevice[] AudioInputDeviceList = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
                Array.ForEach<DsDevice>(AudioInputDeviceList, p => SoundCardList.Add(p.Name)); 
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 웹카메라 장치를 변경여부를 결정한다.
        /// </summary>
        /// <param name="index"></param>
        public void ChangeDevice(int index)
        {
            try
            {
                // device가 바뀌면 바뀐 device를 만든다.
                if (theDevice != null)
                {
                    Marshal.ReleaseComObject(theDevice);
                    theDevice = null;
                }

                // DeviceList is filled only by Control_Init from OnLoad, so calling this before
                // load fails on the null list; an index outside the list throws from the List
                // indexer.
                if (DeviceList.Count == 0) throw new UTongException("설치되어진 장치가 없습니다!");

                // If no enumerated device has this name, CreateFilter returns null and theDevice
                // stays null.
                theDevice = CreateFilter(FilterCategory.VideoInputDevice, DeviceList[index]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 비디오 코텍 정보
        /// </summary>
        /// <param name="index"></param>
        public void ChangeCodec(int index)
        {
            try
            {
                // 코덱이 바뀌면 바뀐 코덱으로 만든다.
                if (theCompressor != null)
                {
                    Marshal.ReleaseComObject(theCompressor);
                    theCompressor = null;
                }

                // Same rule as ChangeDevice: the old compressor is released first, an empty list
                // throws, and a stale name yields null.
                if (VideoCodecList.Count == 0) throw new Exception("");

                theCompressor = CreateFilter(FilterCategory.VideoCompressorCategory, VideoCodecList[index]);

            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// 사운드카드정보 변경여부 결정
        /// </summary>
        /// <param name="index"></param>
        public void ChangeSoundCard(int index)
        {
            try
            {
                // 오디오 디바이스가 바뀌면 바뀐 디바이스로 만든다.
                if (AudDevice != null)
                {
                    Marshal.ReleaseComObject(AudDevice);
                    AudDevice = null;
                }

                // An empty sound card list throws here; the audio filter is only used by
                // SoundPropertyShow and is never added to the graph in SetupGraph.
                if (SoundCardList.Count == 0) throw new UTongException("");

                AudDevice = CreateFilter(FilterCategory.AudioInputDevice, SoundCardList[index]);                             
            }
            catch
            {
                throw;
            }
        }

        public void StartCamera()
        {
            try
            {
                // 그래프 빌더가 초기화 되었으면 접속을 종료하고 다시 시작   
                if (pGraphBuilder != null)
                {
                    // A running graph is torn down before a new one is built, because SetupGraph
                    // overwrites every graph field.
                    CloseInterface();
                }

                // 캡쳐 영상을 파일로 녹화하지 않고 영상을 보여주게 함.                
                SetupGraph(string.Empty);

                // The empty file name makes SetupGraph build only the preview branch, so nothing
                // is written to disk.
                pMediaControl.Run();
            }
            catch
            {
                throw;
            }
        }
        public void StopCamera()
        {
            try
            {
                // 그래프 빌더가 초기화 되어 있으면 접속을 종료
                if (pGraphBuilder == null) return;

                // Returning early when there is no graph keeps CloseInterface from throwing its
                // own exception on a null builder.
                CloseInterface();
            }
            catch
            {
                throw;
            }
        }

        public Bitmap CaptureVideo()
        {
            try
            {
                // Frames exist only while a graph is built, so calling this before StartCamera or
                // MakeMovieFile throws.
                if (pGraphBuilder == null) throw new UTongException("");

                // 버퍼의 사이즈를 구함
                int bufSize = 0;
                // A null buffer pointer makes the grabber report the size of the sample it holds
                // in bufSize; nothing is copied yet.
                pSampleGrabber.GetCurrentBuffer(ref bufSize, IntPtr.Zero);

                // ptr에 메모리 할당
                if (bufSize < 1) throw new UTongException("버퍼사이즈를 구하는데 실패했습니다");

                IntPtr ptr = Marshal.AllocCoTaskMem(bufSize);
                // The second call copies the buffered RGB24 frame into ptr.
                pSampleGrabber.GetCurrentBuffer(ref bufSize, ptr);

                // 비트맵 생성
                int iStride = -3 * Video_Width;
                // RGB24 frames arrive bottom-up, so Scan0 points at the last row and the stride is
                // negative. For 640x480, stride = -1920, bufSize = 921600 and Scan0 = ptr +
                // 919680. Each row is taken as exactly 3*Width bytes.
                IntPtr iScan0 = new IntPtr(ptr.ToInt64() + (bufSize - 3 * Video_Width));

                // This Bitmap only wraps ptr's memory, so the copy below must be made before the
                // buffer is freed.
                Bitmap bmp = new Bitmap(Video_Width, Video_Height, iStride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, iScan0);

                // 딥 카피
                Bitmap clone = (Bitmap)ObjectUtil.Instance.CopyObject(bmp);
                bmp.Dispose();

                // The unmanaged buffer is freed after bmp is disposed; only the copy from
                // CopyObject is returned.
                Marshal.FreeCoTaskMem(ptr);

                return clone;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same rebuild-and-run sequence as StartCamera, but with a file name, so SetupGraph adds
        /// the compressor and AVI writer branch; ChangeCodec must have set theCompressor.
        /// </summary>
        public void MakeMovieFile(string filepath)
        {
            try
            {
                // 그래프 빌더가 초기화 되었으면 접속을 종료하고 다시 시작   
                if (pGraphBuilder != null)
                {
                    CloseInterface();
                }

                // 캡쳐 영상을 파일로 녹화하면서 영상을 보여주게 함.   
                SetupGraph(filepath);

                // 그래프 빌더 실행
                pMediaControl.Run();

                // Lets pending window messages be processed right after the graph starts.
                System.Windows.Forms.Application.DoEvents();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 속성 화면 보여줌
        /// </summary>
        /// <param name="index"></param>
        public void DevicePropertyShow(int index)
        {
            try
            {
                // Empty lists and indexes past the end return silently instead of throwing; a
                // negative index still throws from the List indexer.
                if (DeviceList.Count == 0) return;
                if (index > DeviceList.Count - 1) return;

                // A filter is created only if none is held, so an existing device filter is shown
                // even when it was bound for a different index.
                if (theDevice == null)
                    theDevice = CreateFilter(FilterCategory.VideoInputDevice, DeviceList[index]);

                 DisplayPropertyPage(theDevice);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 코덱 속성 화면 보여줌
        /// </summary>
        /// <param name="index"></param>
        public void CodecPropertyShow(int index)
        {
            try
            {
                if (VideoCodecList.Count == 0) return;
                if (index > VideoCodecList.Count - 1) return;

                // Same lazy creation and reuse rule as DevicePropertyShow, applied to the
                // compressor.
                if (theCompressor == null)
                    theCompressor = CreateFilter(FilterCategory.VideoCompressorCategory, VideoCodecList[index]);

                DisplayPropertyPage(theCompressor);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 사운드카드 속성 화면 보여줌
        /// </summary>
        /// <param name="index"></param>
        public void SoundPropertyShow(int index)
        {
            try
            {
                if (SoundCardList.Count == 0) return;
                if (index > SoundCardList.Count - 1) return;

                // Same lazy creation and reuse rule, applied to the audio input filter.
                if (AudDevice == null)
                    AudDevice = CreateFilter(FilterCategory.AudioInputDevice, SoundCardList[index]);

                DisplayPropertyPage(AudDevice);
            }
            catch
            {
                throw;
            }

        }
        #endregion

        #region Private Method
        /// <summary>
        /// Builds a new graph on every call. The grabber's media type is fixed before any pin is
        /// connected, so RenderStream must negotiate RGB24 through it. The capture-to-file branch
        /// is added only when filename is non-empty. The frame size and sample buffering are set
        /// last, and CaptureVideo depends on both.
        /// </summary>
        private void SetupGraph(string filename)
        {
            try
            {
                // 샘플 그랩버 인스턴스 생성
                pSampleGrabber = (ISampleGrabber)new SampleGrabber();
                // The sample grabber object exposes both interfaces; the IBaseFilter cast is the
                // one added to the graph and used in RenderStream.
                pSampleGrabberFilter = pSampleGrabber as IBaseFilter;

                // 비디오 렌더 인스턴스 생성
                pVideoRenderer = new VideoRenderer() as IBaseFilter;

                // 그래프 빌더 생성
                pGraphBuilder = (IGraphBuilder)new FilterGraph();
                // Graph control goes through the same object as the builder, which is why
                // CloseInterface only nulls this reference.
                pMediaControl = ((IMediaControl)(pGraphBuilder));

                // 캡쳐 그래프 빌더 생성
                pCaptureGraphBuilder2 = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
                // Binds the capture builder to this graph so RenderStream connects filters already
                // added to it.
                pCaptureGraphBuilder2.SetFiltergraph(pGraphBuilder);

                // 샘플 그랩버 미디어 타입 설정
                AMMediaType media = new AMMediaType();
                media.majorType = MediaType.Video;
                media.subType = MediaSubType.RGB24;
                media.formatType = FormatType.VideoInfo;
                // Only major type, subtype and format type are set, so any RGB24 video size the
                // device offers can connect.
                pSampleGrabber.SetMediaType(media);

                // 그래프빌더에 디바이스 추가
                pGraphBuilder.AddFilter(theDevice, "WebCam Source");

                // 그래프빌더에 샘플 그러뱉 추가
                pGraphBuilder.AddFilter(pSampleGrabberFilter, "Sample Grabber");

                // 그래프 빌더에 비디오 렌더 추가
                pGraphBuilder.AddFilter(pVideoRenderer, "Video Render");

                // 파일 저장용 개체
                IBaseFilter pFileMux;
                // These are filled by SetOutputFileName for an AVI file; after RenderStream the
                // graph keeps the mux, so the local references are released.
                IFileSinkFilter pFileSink;

                // 파일로 저장시...
                if (filename != string.Empty)
                {
                    // 그래프빌더에 인코딩 디바이스 추가
                    pGraphBuilder.AddFilter(theCompressor, "Compressor filter");

                    // 병합자 설정                 
                    pCaptureGraphBuilder2.SetOutputFileName(MediaSubType.Avi, filename, out pFileMux, out pFileSink);

                    // 선 연결
                    pCaptureGraphBuilder2.RenderStream(PinCategory.Capture, MediaType.Video, theDevice, theCompressor, pFileMux);   

                    // 사용한 개체 해제
                    Marshal.ReleaseComObject(pFileMux);
                    Marshal.ReleaseComObject(pFileSink);
                }

                // 선 연결
                int hr = pCaptureGraphBuilder2.RenderStream(PinCategory.Preview, MediaType.Video, theDevice, pSampleGrabberFilter, pVideoRenderer);  
                // A failed preview connection becomes an exception here; the earlier RenderStream
                // result for the file branch is not checked.
                DsError.ThrowExceptionForHR(hr);

                // 원셋팅
                initWinDow(this);

                // 영상 크기 설정   
                pSampleGrabber.GetConnectedMediaType(media);
                // formatPtr holds a VIDEOINFOHEADER because the connected media type uses
                // FormatType.VideoInfo.
                VideoInfoHeader vih = (VideoInfoHeader)Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
                // The BITMAPINFOHEADER width and height are the frame dimensions that CaptureVideo
                // uses to size and address the bitmap.
                Video_Width = vih.BmiHeader.Width;
                Video_Height = vih.BmiHeader.Height;

                // 버퍼 속성 제거
                DsUtils.FreeAMMediaType(media);

                // 샘플 버퍼링 설정
                pSampleGrabber.SetBufferSamples(true);
            }
            catch
            {
                throw;
            }
        }

         /// <summary>
         /// Embeds the renderer's window in the given control by querying IVideoWindow on the
         /// graph, which forwards it to the video renderer. The window is sized to the control's
         /// current client area once, when the graph is built.
         /// </summary>
         private void initWinDow(Control winPanel) // Control 타입으로 개체를 넘겨줘야 함.
        {
            try
            {
                // 영상을 뿌려줄 타겟 윈도우 지정.
                pVideoWindow = pGraphBuilder as IVideoWindow;

                // 플래그는 WS_CHILD | WS_CLIPSIBLINGS 이며, 자식창 형태로 되어 있다.
                pVideoWindow.put_Owner(winPanel.Handle);
                // Child plus ClipSiblings keeps the video inside the owner control without
                // painting over its sibling windows.
                pVideoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings);

                // 컨트롤의 클라이언트 영역에 맞춰 위치 지정.
                Rectangle rc = winPanel.ClientRectangle;
                // The position is relative to the owner, so the video fills the client area from
                // its origin; a later resize of the control does not move it.
                pVideoWindow.SetWindowPosition(0, 0, rc.Right, rc.Bottom);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stops the graph, detaches the video window from this control, then releases the graph
        /// and capture builder. The window is hidden and unowned before the graph is released, so
        /// the renderer does not keep painting into this control. It throws when there is no graph,
        /// so callers check pGraphBuilder first.
        /// </summary>
        private void CloseInterface()
        {
            try
            {
                // StartCamera, StopCamera and MakeMovieFile all test pGraphBuilder before calling,
                // so this throw only fires for direct calls with no graph.
                if (pGraphBuilder == null) throw new UTongException("");

                // 캡쳐 중지
                if (pMediaControl != null) pMediaControl.StopWhenReady();

                // 윈도우 속성 제거
                if (pVideoWindow != null)
                {
                    pVideoWindow.put_Visible(DirectShowLib.OABool.False);
                    pVideoWindow.put_Owner(IntPtr.Zero);
                }

                // 그래프빌더 해제
                Marshal.ReleaseComObject(pGraphBuilder); pGraphBuilder = null;

                // 미디어 컨트롤과 비디오 윈도우는 그래프빌더와 같은 개체이므로 참조만 지움
                pMediaControl = null;
                pVideoWindow = null;

                // 캡쳐 그래프 빌더 해제
                Marshal.ReleaseComObject(pCaptureGraphBuilder2); pCaptureGraphBuilder2 = null;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Re-enumerates the category and binds the first device whose name compares equal,
        /// culture-sensitively, to friendlyname. When nothing matches, source stays null and the
        /// cast returns null, so callers get null rather than an exception.
        /// </summary>
        private IBaseFilter CreateFilter(Guid category, string friendlyname)
        {
            try
            {
                // 원하는 필터 객체 메모리 할당
                object source       = null;
                Guid iid            = typeof(IBaseFilter).GUID;       

                // 카테고리에 해당하는 목록중에서 원하는 필터를 찾음.
                foreach (DsDevice device in DsDevice.GetDevicesOfCat(category))
                {
                    // 원하는 소스를 찾는경우
                    if (device.Name.CompareTo(friendlyname) == 0)
                    {
                        // 출력 소스 객체를 바인딩
                        device.Mon.BindToObject(null, null, ref iid, out source);                                 
                        // Only the first match is bound, so of two devices with the same name the
                        // later one can never be selected.
                        break;
                    }
                }

                // 원하는 타입으로 형변환해서 리턴
                return (IBaseFilter)source;
            }
            catch
            {
                throw;
            }            
        }

        /// <summary>
        /// Shows a filter's configuration UI. Filters without ISpecifyPropertyPages fall back to
        /// the VfW compressor config dialog, or show nothing if that is missing too. Otherwise the
        /// filter's pages and its first output pin's pages are merged into one CLSID array for a
        /// single modal property frame.
        /// </summary>
        private void DisplayPropertyPage(IBaseFilter dev)
        {
            try
            {
                // 구현하는 인터페이스가 속성값 지원하는지 체크한다.
                ISpecifyPropertyPages specifyPropertyPages = dev as ISpecifyPropertyPages;
                int hr = 0;

                // 속성을 지원 안하면
                if (specifyPropertyPages == null)
                {
                    // 개체가 해당되는 인터페이스를 지원하는지 체크.
                    IAMVfwCompressDialogs compressDialog = dev as IAMVfwCompressDialogs;
                    if (compressDialog != null)
                    {
                        // A null owner handle is passed here, unlike the property frame below,
                        // which is owned by this control.
                        hr = compressDialog.ShowDialog(VfwCompressDialogs.Config, IntPtr.Zero);
                        DsError.ThrowExceptionForHR(hr);
                    }

                    return;
                }

                // 디바이스 이름 추출
                FilterInfo filterInfo;
                // Only the filter name is needed for the dialog caption; the graph reference it
                // returns is released at the end.
                hr = dev.QueryFilterInfo(out filterInfo);
                DsError.ThrowExceptionForHR(hr);

                DsCAUUID caGUID;
                hr = specifyPropertyPages.GetPages(out caGUID);
                DsError.ThrowExceptionForHR(hr);

                // 출력 핀에 속성 페이지가 더 있는 경우 함께 얻어옴
                IPin pPin = DsFindPin.ByDirection(dev, PinDirection.Output, 0);
                ISpecifyPropertyPages pSpec = pPin as ISpecifyPropertyPages;
                if (pSpec != null)
                {
                    DsCAUUID caGUID1;
                    hr = pSpec.GetPages(out caGUID1);
                    DsError.ThrowExceptionForHR(hr);

                    if (caGUID1.cElems > 0)
                    {
                        int size = Marshal.SizeOf(typeof(Guid));

                        // Each GUID is 16 bytes. For 2 filter pages and 1 pin page, 48 bytes are
                        // allocated and the pin's GUID is copied starting at byte 32.
                        IntPtr mergedPages = Marshal.AllocCoTaskMem((caGUID.cElems + caGUID1.cElems) * size);

                        for (int n = 0; n < (caGUID.cElems * size); n++ )
                            Marshal.WriteByte(mergedPages, n, Marshal.ReadByte(caGUID.pElems, n));
                        for (int n = 0; n < (caGUID1.cElems * size); n++)
                            Marshal.WriteByte(mergedPages, n + caGUID.cElems * size, Marshal.ReadByte(caGUID1.pElems, n));

                        // Both source arrays are freed and caGUID is pointed at the merged block,
                        // so the single free after the dialog releases whichever array is in use.
                        Marshal.FreeCoTaskMem(caGUID.pElems);
                        Marshal.FreeCoTaskMem(caGUID1.pElems);

                        caGUID.pElems = mergedPages;
                        caGUID.cElems = caGUID.cElems + caGUID1.cElems;
                    }
                }
                // The pin reference from DsFindPin is released whether or not it supplied pages.
                if (pPin != null) Marshal.ReleaseComObject(pPin);

                object comObj = dev;

                // 속성 대화상자 생성
                hr = OleCreatePropertyFrame(this.Handle, 0, 0, filterInfo.achName, 1, ref comObj, caGUID.cElems, caGUID.pElems, 0, 0, IntPtr.Zero);
                DsError.ThrowExceptionForHR(hr);
      
                // 속성 정보를 넘겨주고 더이상 사용하지 않는 개체를 언로드
                Marshal.FreeCoTaskMem(caGUID.pElems);

                // 파일 그래프가 초기화 되어 있음 언로드
                if (filterInfo.pGraph != null)
                {
                    Marshal.ReleaseComObject(filterInfo.pGraph);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Event Override
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // Device lists are filled only at runtime, so the designer never enumerates
                // hardware.
                base.OnLoad(e);

                // 디자인 모드가 아니면 화면 초기화 한다.
                if (!DesignMode)
                    Control_Init();
            }
            catch(Exception ex)
            {
                // Load errors are reported through the message box helper instead of propagating;
                // the lists may then be partly filled or null.
                UMessageBox.NotifyErrorStatus(ex);
            }
        }
        #endregion
    }
}
