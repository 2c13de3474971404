/*
 * Builds and runs a DirectShow preview graph that shows a chosen video input device inside a
 * WinForms control. Video owns the COM graph objects. InitializeVideo creates a filter graph, adds
 * the device's source filter, renders its preview pin, opens that pin's property dialog and
 * attaches the video window to the given control. StartVideo, StopVideo, Resize_Window and the
 * full-screen methods then act on that graph, and releaseVideo tears it down. VideoControl wraps
 * this in a user control: its first button toggles between choosing a device and starting the
 * graph, and stopping and releasing it, while its second button switches the video window to full
 * screen.
 */
#region

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectShowLib;

#endregion

namespace TALTEREX
{
    public class Video
    {
        /// <summary>
        /// Base of the Windows application-defined message range, set in the constructor.
        /// </summary>
        private int WM_APP;
        /// <summary>
        /// Message id passed to SetNotifyWindow when releaseVideo clears the graph's event
        /// notifications.
        /// </summary>
        private int WM_GRAPHNOTIFY;

        //directshowlib variables
        private DirectShowLib.IVideoWindow videoWindow = null;
        /// <summary>
        /// Null until InitializeVideo builds a graph; StartVideo and StopVideo call through it.
        /// </summary>
        public DirectShowLib.IMediaControl mediaControl = null;
        private DirectShowLib.IMediaEventEx mediaEventEx = null;
        private DirectShowLib.IFilterGraph2 graphBuilder = null;
        private DirectShowLib.ICaptureGraphBuilder2 captureGraphBuilder = null;
        private DirectShowLib.IBaseFilter capFilter = null;
        /// <summary>
        /// Set to true once the video window is attached to its owner control. While it is true,
        /// later InitializeVideo calls on the same instance only re-run the existing graph.
        /// VideoControl.InitializeVideo returns it as its success result.
        /// </summary>
        public bool videoStarted = false;

        private const ulong STGM_CREATE = 4096;
        private const ulong STGM_TRANSACTED = 65536;
        private const ulong STGM_WRITE = 1;
        private const ulong STGM_READWRITE = 2;
        private const ulong STGM_SHARE_EXCLUSIVE = 16;

        #region = ole32 declarations ="

        /// <summary>
        /// Shows the property pages of one COM object in a modal OLE frame; ShowCapPinDialog uses
        /// it for the preview pin.
        /// </summary>
        [DllImport
            ("olepro32.dll",
            EntryPoint = "OleCreatePropertyFrame",
            ExactSpelling = true,
            CharSet = CharSet.Unicode)]
        private static extern int OleCreatePropertyFrame
            (IntPtr hwndOwner, int x, int y, string lpszCaption, int cObjects,
             [In, MarshalAs(UnmanagedType.Interface)]
             ref object ppUnk, int cPages, IntPtr pPageClsID, int lcid,
             int dwReserved, IntPtr pvReserved);
        #endregion

        public Video()
        {
            // Parses hex "0X8000" to 32768 (WM_APP), so WM_GRAPHNOTIFY becomes 32769.
            WM_APP = Convert.ToInt32("0X8000", 16) + 0;
            WM_GRAPHNOTIFY = WM_APP + 1;
        }

        /// <summary>
        /// Hides the video window and detaches it from its owner, clears the event notification
        /// target, then releases each COM reference. Everything runs in one try with an empty
        /// catch, so the first call that throws (for example on a null field when no graph was
        /// built) skips the remaining steps silently.
        /// </summary>
        public void releaseVideo()
        {
            try
            {
                videoWindow.put_Visible(OABool.False);
                videoWindow.put_Owner(IntPtr.Zero);
                mediaEventEx.SetNotifyWindow(IntPtr.Zero, WM_GRAPHNOTIFY, IntPtr.Zero);

                // The three interface fields were cast from graphBuilder during setup, so they
                // refer to the same graph object.
                Marshal.ReleaseComObject(capFilter);
                Marshal.ReleaseComObject(videoWindow);
                Marshal.ReleaseComObject(mediaControl);
                Marshal.ReleaseComObject(mediaEventEx);
                Marshal.ReleaseComObject(graphBuilder);
                Marshal.ReleaseComObject(captureGraphBuilder);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// initialize video device
        /// </summary>
        /// <param name="deviceToUse">video device</param>
        /// <param name="Control">parent panel</param>
        /// <param name="id">video input id</param>
        /// <param name="capture">capture image from video stream</param>
        /// <param name="Handle">owner window handle</param>
        public void InitializeVideo(DsDevice deviceToUse, Control Control, int id, Boolean capture,
                                    ref IntPtr Handle)
        {
            // If a graph already exists it is resumed first; any error here is ignored.
            try
            {
                if (mediaControl != null)
                {
                    mediaControl.Run();
                }
            }
            catch
            {
            }
            if (!videoStarted)
            {
                try
                {
                    //reset the VideoWindow, MediaControl and MediaEvent objects
                    videoWindow = null;
                    mediaControl = null;
                    mediaEventEx = null;
                    graphBuilder = null;
                    captureGraphBuilder = null;
                    capFilter = null;

                    // The filter graph manager also exposes the window, control and event
                    // interfaces, which are taken from it by the casts below.
                    graphBuilder = (IFilterGraph2)new FilterGraph();

                    captureGraphBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();

                    videoWindow = (IVideoWindow)graphBuilder;
                    mediaControl = (IMediaControl)graphBuilder;
                    mediaEventEx = (IMediaEventEx)graphBuilder;

                    int hr = 0;
                    // The capture builder must be bound to this graph before RenderStream and
                    // FindInterface can act on it.
                    hr = captureGraphBuilder.SetFiltergraph((IGraphBuilder)graphBuilder);
                    DsError.ThrowExceptionForHR(hr);

                    // Adds the device's source filter from its moniker, under the device's name,
                    // and returns it in capFilter.
                    hr = graphBuilder.AddSourceFilterForMoniker(deviceToUse.Mon, null, deviceToUse.Name, out capFilter);

                    DsError.ThrowExceptionForHR(hr);

                    // Connects the capture filter's video preview pin to a renderer; with null
                    // intermediate and sink filters, DirectShow picks a default renderer.
                    hr = captureGraphBuilder.RenderStream(PinCategory.Preview, MediaType.Video, capFilter, null, null);
                    DsError.ThrowExceptionForHR(hr);
                    // Opens the preview pin's property pages modally, owned by Handle, before the
                    // video is shown; the returned bool is not used.
                    ShowCapPinDialog(ref captureGraphBuilder, ref capFilter, ref Handle);

                    // Sizes the video window to fill Control before making it a child of that
                    // control.
                    Resize_Window(Control);

                    videoWindow.put_Owner(Control.Handle);
                    videoWindow.put_AutoShow(OABool.True);
                    videoWindow.put_WindowStyle(WindowStyle.Child);
                    videoWindow.put_Caption("SOLRITRA live feed");
                    videoStarted = true;


                    hr = mediaControl.Run();
                    videoWindow.put_Visible(OABool.True);

                    // Routes the video window's messages to Handle and makes sure it starts in
                    // windowed mode.
                    From_Full_screen(ref Handle);
                }
                catch (Exception ex)
                {
                    // Any failure above, including failed HRESULTs turned into exceptions by
                    // DsError, ends here; fields keep whatever they were assigned.
                    MessageBox.Show
                        ("Video device unavailable",
                        "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Looks up IAMStreamConfig on the filter's video preview pin, asks it for
        /// ISpecifyPropertyPages, and shows those pages in a frame at (30, 30) owned by hwnd.
        /// Returns true after the frame is shown. Returns false if no pin interface or page support
        /// is found, or after showing the message of any exception. The ref arguments are never
        /// reassigned.
        /// </summary>
        public static bool ShowCapPinDialog
            (ref ICaptureGraphBuilder2 bld, ref IBaseFilter flt, ref IntPtr hwnd)
        {
            object capi = null;
            ISpecifyPropertyPages capp = null;
            DsCAUUID cauuid;
            cauuid = new DsCAUUID();
            try
            {
                DsGuid v = PinCategory.Preview;
                DsGuid v1 = MediaType.Video;

                Guid g = typeof(IAMStreamConfig).GUID;

                // FindInterface returns an HRESULT; any nonzero value counts as not found.
                if (bld.FindInterface(v, v1, flt, g, out capi) != 0)
                {
                    // Try to find a preview pin
                    v1 = MediaType.Video;
                    if (bld.FindInterface(v, v1, flt, g, out capi) != 0)
                    {
                        return false; // Can't find a pin
                    }
                }

                // It's supposed to support this property pages. This is 
                // a DirectX class, not a .Net class. So, we have to 
                // counvert the object a bit.
                capp = capi as ISpecifyPropertyPages;

                // A pin interface without property page support gives false; the finally block
                // still releases capi.
                if (capp == null)
                {
                    return false;
                }

                // Get the propertypages from the property bag
                capp.GetPages(out cauuid);
                // Create and display the OlePropertyFrame
                OleCreatePropertyFrame
                    (
                    hwnd, // Owner
                    30, // X (Left)
                    30, // Y (Top)
                    null, // Caption for the dialog box
                    1, // Number of objects (pins)
                    ref capi, // Pointer to the objects array
                    cauuid.cElems, // Count of property pages
                    cauuid.pElems, // Array of property page CLSIDs
                    0, // Locale ID (we want it localized)
                    0, // Reserved #1
                    IntPtr.Zero); // Reserved #2
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                // GetPages allocates the CLSID array with CoTaskMem, and the caller must free it.
                // If an exception comes before GetPages, pElems is still zero from the new
                // DsCAUUID and nothing is freed.
                if (cauuid.pElems != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(cauuid.pElems);
                }
                capp = null;
                if (capi != null)
                {
                    // Releases the wrapper obtained from FindInterface.
                    Marshal.ReleaseComObject(capi);
                }
                capi = null;
            }
        }

        public void StartVideo()
        {
            try
            {
                mediaControl.Run();
            }
            catch (Exception e)
            {
            }
        }

        public void StopVideo()
        {
            try
            {
                mediaControl.Stop();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Places the video window at the control's origin with the control's full width and
        /// height. Errors, such as a null videoWindow before setup, are ignored.
        /// </summary>
        public void Resize_Window(Control Control)
        {
            try
            {
                videoWindow.SetWindowPosition(0, 0, Control.Width, Control.Height);
            }
            catch
            {
            }
        }

        /// <summary>
        /// VideoControl passes FilterCategory.VideoInputDevice here to list capture devices.
        /// </summary>
        public DsDevice[] FindDevices(Guid FilterCatagory_to_find)
        {
            DsDevice[] Available_Devices;
            Available_Devices = DsDevice.GetDevicesOfCat(FilterCatagory_to_find);
            return Available_Devices;
        }

        /// <summary>
        /// Stores the current message drain into msgDrain, routes the video window's mouse and
        /// keyboard messages to Handle, and then enters full screen. VideoControl passes its
        /// ownerHandle as msgDrain, so the old drain replaces the handle it later hands to
        /// From_Full_screen.
        /// </summary>
        public void To_Full_screen(ref IntPtr msgDrain, IntPtr Handle)
        {
            videoWindow.get_MessageDrain(out msgDrain);
            videoWindow.put_MessageDrain(Handle);
            videoWindow.put_FullScreenMode(OABool.True);
        }

        /// <summary>
        /// Because messages are drained to Handle, the form's key handler can call back here to
        /// leave full screen.
        /// </summary>
        public void From_Full_screen(ref IntPtr Handle)
        {
            videoWindow.put_MessageDrain(Handle);
            videoWindow.put_FullScreenMode(OABool.False);
        }
    }

    // Control for video

    public class VideoControl : UserControl
    {

        //Holds devices Available to this pc
        DsDevice[] Available_Devices;
        //holds the video object which is used to intialize the video stream.
        private Video Vid;
        /// <summary>
        /// True between a successful start and the next toggle; it picks StartVideo's branch and
        /// gates full screen.
        /// </summary>
        public bool videoRunning = false;
        /// <summary>
        /// Set through SetOwner and passed by ref to Video as the dialog owner and message drain.
        /// </summary>
        private IntPtr ownerHandle;
        #region Windows Designer generatedcode

        private System.ComponentModel.IContainer components;
        private Button button1;
        public Panel panel1;
        private Button button2;
        private Panel panel2;

        public VideoControl()
        {
            InitializeComponent();
        }

        #endregion

        public void SetOwner(IntPtr Handle)
        {
            ownerHandle = Handle;
        }

        /// <summary>
        /// Creates a fresh Video and lists input devices by name in a modal selection form. List
        /// indexes match array indexes because items are added in array order. Returns false if
        /// nothing is selected; otherwise returns whether the graph was built.
        /// </summary>
        public bool InitializeVideo()
        {
            panel1.Width = this.Width;
            panel1.Left = 0;
            panel1.Top = 0;
            //Find all video devices

            Vid = new Video();
            Available_Devices = Vid.FindDevices(FilterCategory.VideoInputDevice);
            VideoSelectionForm selectionForm = new VideoSelectionForm();
            //loop throug all devices and load them in listbox
            foreach (DsDevice thisDevice in Available_Devices)
            {
                selectionForm.listBox1.Items.Add(thisDevice.Name);
            }
            selectionForm.ShowDialog();

            //ok user has selected a device so load the device

            if (selectionForm.listBox1.SelectedIndex < 0)
            {
                //return false to indicate that the user didnt select video input
                return false;
            }
            else
            {
                // The video is rendered into panel1.
                Vid.InitializeVideo(Available_Devices[selectionForm.listBox1.SelectedIndex], panel1, 0, false, ref ownerHandle);
                return Vid.videoStarted;
            }
        }

        public void StopVideo()
        {
            try
            {
                if ((videoRunning == false) && (Vid != null))
                {
                    Vid.StartVideo();
                    videoRunning = true;
                    button1.Text = "Stop Video";
                    button1.BringToFront();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Works as a toggle. When stopped, it asks for a device, starts the graph and enables the
        /// full-screen button. When running, it stops and releases the graph and resets both
        /// buttons. Exceptions are shown to the user.
        /// </summary>
        public void StartVideo()
        {
            try
            {
                if (videoRunning == false)
                {
                    if (InitializeVideo())
                    {
//if user selected video input then start streaming
                        Vid.StartVideo();
                        videoRunning = true;
                        button1.Text = "Stop Video";
                        button1.BringToFront();
                        button2.Enabled = true;
                    }
                }
                else
                {
                    videoRunning = false;
                    Vid.StopVideo();
                    Vid.releaseVideo();
                    button1.Text = "Start Video";
                    button2.Enabled = false;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, exc.ToString());
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            StartVideo();
        }

        /// <summary>
        /// Stretches panel1 over the whole control and refits the video window to it.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            panel1.Width = this.Width;
            panel1.Height = this.Height;
            panel1.Left = 0;
            panel1.Top = 0;
            Vid.Resize_Window(panel1);
        }

        public void StartFullScreen()
        {
            // Only acts while video is running; the parent form becomes the message drain.
            if ((Vid != null) && (videoRunning))
            {
                Vid.To_Full_screen(ref ownerHandle, this.ParentForm.Handle);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            StartFullScreen();
        }

        public void FromFullScreen()
        {
            if (Vid != null)
            {
                Vid.From_Full_screen(ref ownerHandle);
            }
        }

        /// <summary>
        /// Sizes the video window to the whole VideoControl rather than to panel1.
        /// </summary>
        private void panel1_Resize(object sender, EventArgs e)
        {
            if (Vid != null)
            {
                Vid.Resize_Window(this);
            }
        }

        private void VideoControl_Resize(object sender, EventArgs e)
        {
        }

        private void button3_Click(object sender, EventArgs e)
        {
            InitializeVideo();
        }

        private void panel2_Resize(object sender, EventArgs e)
        {
            // Splits the bar width into thirds after a 12-pixel margin: for a width of 415, (415 -
            // 12) / 3 = 134 using integer division, and button2 starts 5 pixels after button1.
            button1.Width = (panel2.Width - 12)/3;
            button2.Width = button1.Width;
            button2.Left = button1.Right + 5;
        }

        /// <summary>
        /// The graph is released whether or not disposing is true; any error doing so is ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            try
            {
                if (Vid != null)
                {
                    Vid.releaseVideo();
                    Vid = null;
                }
            }
            catch (Exception ex)
            {
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Layout: panel1 fills the top and panel2, anchored to the bottom, holds the two buttons.
        /// </summary>
        private void InitializeComponent()
        {
            button1 = new Button();
            panel1 = new Panel();
            button2 = new Button();
            panel2 = new Panel();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            button1.Location = new Point(0, 0);
            button1.Name = "button1";
            button1.Size = new Size(137, 40);
            button1.TabIndex = 0;
            button1.Text = "Start Video";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // panel1
            // 
            panel1.Anchor =
                ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            panel1.BackColor = SystemColors.Control;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(414, 322);
            panel1.TabIndex = 1;
            panel1.Resize += panel1_Resize;
            // 
            // button2
            // 
            button2.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            button2.Enabled = false;
            button2.Location = new Point(143, 0);
            button2.Name = "button2";
            button2.Size = new Size(132, 40);
            button2.TabIndex = 2;
            button2.Text = "To Full Sceen";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // panel2
            // 
            panel2.Anchor =
                (((AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            panel2.BackColor = Color.Transparent;
            panel2.Controls.Add(button1);
            panel2.Controls.Add(button2);
            panel2.Location = new Point(0, 328);
            panel2.Name = "panel2";
            panel2.Size = new Size(415, 41);
            panel2.TabIndex = 3;
            panel2.Resize += panel2_Resize;
            // 
            // VideoControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            BackgroundImageLayout = ImageLayout.None;
            Controls.Add(panel1);
            Controls.Add(panel2);
            Name = "VideoControl";
            Size = new Size(414, 369);
            Load += VideoControl_Load;
            Resize += VideoControl_Resize;
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void VideoControl_Load(object sender, EventArgs e)
        {
        }
    }
}
