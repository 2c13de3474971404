/*
 * Provides a borderless child window that draws and handles its own frame: four thin edge panels,
 * a bottom-right grip for resizing, a title label and a strip behind it for dragging, a close
 * button and a maximize toggle. The constructor builds these controls in InitializeComponent_base,
 * then loads the button and grip bitmaps from embedded resources. Size and position are kept as
 * WindowRatios, fractions of the parent's width and height. SaveWindowRatios writes them after
 * drags and resizes, and LoadWindowPositionByRatios applies them on Load, so a window keeps its
 * relative place when the parent changes size. Each size change runs UpdateSize to re-lay the edge
 * panels and buttons, and shared flags in Common and CommonWindows block dragging, resizing,
 * closing and maximizing while a layout lock, scan or data fetch is active.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;

namespace TALTEREX
{
    /// <summary>
    /// Form with FormBorderStyle.None whose frame is made of ordinary child controls, so all moving
    /// and sizing goes through their mouse handlers rather than the system frame.
    /// </summary>
    public class BaseChildForm : Form
    {
        /// <summary>
        /// Window bounds as fractions of the parent's Width and Height; for example, a
        /// 400-pixel-wide window in a 1600-pixel parent has WidthRatio 0.25.
        /// </summary>
        public struct WindowRatios
        {
            public double WidthRatio;
            public double HeightRatio;
            /// <summary>
            /// LeftRatio is measured against the parent's width and TopRatio against its height.
            /// </summary>
            public double LeftRatio;
            public double TopRatio;
        }

        #region Fields and Properties

        //Form Resize\Move
        private bool Maximize_Window;
        /// <summary>
        /// Shared by every border panel. Only the bottom-right grip's MouseDown sets it, and only
        /// when windows are unlocked; each border's MouseUp clears it, and every border MouseMove
        /// handler resizes only while it is true.
        /// </summary>
        private bool BorderMouseDown;
        public IntPtr ParentHandle;
        /// <summary>
        /// Passed to CloseFormEvent handlers so they can tell which window was closed.
        /// </summary>
        public int WindowID;
        public int WidthInitial;
        public int HeightInitial;
        /// <summary>
        /// Backing store for the ratio properties. SaveWindowRatios and ResetWindowPositionByRatios
        /// write it, and LoadWindowPositionByRatios reads it.
        /// </summary>
        private WindowRatios windowRatio;

        //Bitmaps
        private Image MaxImage;
        private Image CloseImage;
        private Image MinImage;

        //WM MESSAGES
        private const int WM_NCHITTEST = 0x84;
        private const int HTCAPTION = 2;
        private const int HTCLIENT = 1;
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_SIZING = 0x0214;

        //window attributes
        public CommonWindows.WindowAttributes Attributes;

        //Form Resizing
        private UpdateSizeDelegate d;
        /// <summary>
        /// Scratch values for the grip's new width and height, computed in
        /// BorderBottomRight_MouseMove before the single Size assignment.
        /// </summary>
        private int tempX;
        private int tempY;

        //Graphics
        private Graphics g_Paint_Borders;
        private ImageAttributes attr_Paint_Borders;
        private Stream stream_Paint_Borders;
        private Rectangle rect_Paint_Borders;
        private String[] files_Paint_Borders;
        private Assembly Assembly;
        /// <summary>
        /// Grip bitmap read from the embedded resources; Paint_Borders draws it with black made
        /// transparent.
        /// </summary>
        private Image BorderGripCorner;

        //Inhereting classes access/sets
        public bool LockWindowSizeFlag;

        //Moving window
        private bool dragWindow;
        /// <summary>
        /// Pointer position recorded at MouseDown, in the coordinates of the title label or strip.
        /// Because that control moves with the form, the pointer's offset from this point on each
        /// MouseMove is the distance to move.
        /// </summary>
        private Point PrevMousePosition;
        /// <summary>
        /// Bounds saved by MaximizeWindow before it maximizes; the next toggle restores them.
        /// </summary>
        private Rectangle PreviousWindowPositionAndSize;

        private ImageAttributes attr_Maximize;
        private Stream stream_Maximize;
        private Rectangle rect_Maximize;
        private String[] files_Maximize;

        private Graphics g_Maximize;
        private Graphics g_Close;

        private ImageAttributes attr_Close;
        private Rectangle rect_Close;

        /// <summary>
        /// The close button uses this to save the window's state with its Attributes before hiding
        /// the window.
        /// </summary>
        public SavePreferences ApplicationState = new SavePreferences();

        /// <summary>
        /// Raised on every resize through OnResize, and again when the grip is released.
        /// </summary>
        public event EventHandler ResizeEndEvent;

        object lockSaveRatios = new object();

        /// <summary>
        /// Border colour captured on Activated, so Deactivate can put it back after the red
        /// highlight.
        /// </summary>
        private Color OriginalColour;

        /// <summary>
        /// Forwards to the close button's Visible; BaseChildForm_HideBordersEvent also sets that
        /// flag directly.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return Button_Close_Form.Visible; }
            set { Button_Close_Form.Visible = value; }
        }

        public bool ShowMaximizeButton
        {
            get { return button_maximize.Visible; }
            set { button_maximize.Visible = value; }
        }

        /// <summary>
        /// WindowRatios is a struct, so this getter returns a copy and cannot be used to change one
        /// field. The per-field properties below write into windowRatio itself.
        /// </summary>
        public WindowRatios WindowRatio
        {
            set { windowRatio = value; }
            get { return windowRatio; }
        }

        public double WindowRatio_WidthRatio
        {
            set { windowRatio.WidthRatio = value; }
            get { return windowRatio.WidthRatio; }
        }

        public double WindowRatio_HeightRatio
        {
            set { windowRatio.HeightRatio = value; }
            get { return windowRatio.HeightRatio; }
        }

        public double WindowRatio_LeftRatio
        {
            set { windowRatio.LeftRatio = value; }
            get { return windowRatio.LeftRatio; }
        }

        public double WindowRatio_TopRatio
        {
            set { windowRatio.TopRatio = value; }
            get { return windowRatio.TopRatio; }
        }
        #endregion

        #region Delegates

        public delegate void CloseFormHandler(object sender, int ID);

        /// <summary>
        /// Raised by Button_Close_Form_Click with WindowID after the state is saved and the window
        /// is hidden.
        /// </summary>
        public event CloseFormHandler CloseFormEvent;

        /// <summary>
        /// Base child form class close handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ID"></param>
        public void CloseForm(object sender, int ID)
        {
        }

        //Event that is fired whenever the form is resized
        protected override void OnResize(EventArgs e)
        {
            // Runs the base handling first, then notifies ResizeEndEvent subscribers and re-lays
            // the frame. This fires for every intermediate size during a drag, not only at the
            // end.
            base.OnResize(e);

            if (ResizeEndEvent != null)
            {
                ResizeEndEvent(this, e);
            }

            RefreshForm();
        }
        #endregion

        #region Delegates Code for Button Pressed Events

        public delegate void ButtonPressed(object sender);

        public event ButtonPressed MaximisedButtonPressed;

        #endregion

        /// <summary>
        /// Switches the frame according to CommonWindows.LockWindows. When locked, it disables the
        /// edge panels so their mouse handlers get no input, greys the border and hides the close
        /// button; when unlocked, it reverses all three. The border width is 1 in both cases.
        /// </summary>
        public void BaseChildForm_HideBordersEvent(object sender)
        {
            if ((CommonWindows.LockWindows))
            {
                HideBorders();
                BorderWidth = 1;
                BorderColor = Color.Gray;
                Button_Close_Form.Visible = false;
            }
            else
            {
                ShowBorders();
                BorderWidth = 1;
                BorderColor = Color.Black;
                Button_Close_Form.Visible = true;
            };
        }

        #region DeConstructor
        /// <summary>
        /// Releases the Graphics objects last stored in g_Maximize and g_Close when the form is
        /// finalized.
        /// </summary>
        ~BaseChildForm()
        {
            g_Maximize.Dispose();
            g_Close.Dispose();
        }
        #endregion DeConstructor

        #region Constructor

        public BaseChildForm()
        {
            // The child controls must exist first, because the Graphics objects, image rectangles
            // and border settings below all use them.
            InitializeComponent_base();
            
            //Double buffer to prevent flickering
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.EnableNotifyMessage, false);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            //create button Graphics object
            g_Maximize = button_maximize.CreateGraphics();
            // CreateGraphics gives a drawing surface for the control as it is now. DrawClose and
            // DrawMaximize create fresh surfaces on each paint instead of using these.
            g_Close = Button_Close_Form.CreateGraphics();

            //Set the transparency key
            TransparencyKey = Color.Magenta;

            //Form should not have a standard window style.
            FormBorderStyle = FormBorderStyle.None;

            //Start hidden
            SetVisibleCore(false);

            //set default colours/widths
            BorderWidth = 1;
            BorderColor = Color.Black;

            //Get images for the maximize\minimize button
            MaxImage = LoadImage("TALTEREX.Graphics_Embedded.Maximize3.bmp", ref attr_Maximize, ref rect_Maximize, button_maximize);
            // Both button images share attr_Maximize and rect_Maximize. The second call replaces
            // the first call's objects with equal ones, since both are built for the same control.
            MinImage = LoadImage("TALTEREX.Graphics_Embedded.Minimize.bmp", ref attr_Maximize, ref rect_Maximize, button_maximize);
            CloseImage = LoadImage("TALTEREX.Graphics_Embedded.Close.bmp", ref attr_Close, ref rect_Close, Button_Close_Form);

            // UpdateSize is wrapped in a delegate so the size-change handlers can run it through
            // Control.Invoke.
            d = new UpdateSizeDelegate(UpdateSize);
            // The close image serves as the button's background and is also drawn over it by
            // DrawClose on each paint.
            Button_Close_Form.BackgroundImage = CloseImage;

            //Graphics_Embedded bitmap use for resizing the window
            g_Paint_Borders = BorderBottomRight.CreateGraphics();
            attr_Paint_Borders = new ImageAttributes();
            attr_Paint_Borders.SetColorKey(Color.Black, Color.Black); //Set black to transparent
            Assembly = Assembly.GetExecutingAssembly();
            files_Paint_Borders = Assembly.GetManifestResourceNames();
            stream_Paint_Borders = Assembly.GetManifestResourceStream("TALTEREX.Graphics_Embedded.WindowDrag2.bmp");
            // GDI+ needs the source stream to stay open for the image's lifetime, so the stream is
            // kept in a field and not closed.
            BorderGripCorner = Image.FromStream(stream_Paint_Borders);
            rect_Paint_Borders = new Rectangle();
        }

        #endregion

        #region Form Load

        private void ChildForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Places the window from the stored ratios once the form loads. Any exception is
                // swallowed, which leaves the current bounds in place.
                LoadWindowPositionByRatios();
            }
            catch (Exception en)
            {
            }
        }

        #endregion

        private void label_Title_Click(object sender, EventArgs e)
        {
        }

        public void Button_Close_Form_Click(object sender, EventArgs e)
        {
            // While a scan or data fetch is in progress the click is ignored and the window stays
            // open.
            if ((Common.DoScan) || Common.GetDataFlag) return;

            try
            {
                // The state is saved before hiding, and the event is raised last. Exceptions from
                // any step are swallowed, so the steps after a failing one are skipped.
                ApplicationState.SaveWindowState(this, Attributes);
                Visible = false;

                CloseFormEvent(this, WindowID);
            }
            catch (Exception en)
            {
            }
        }

        public void SaveWindowRatios()
        {
            try
            {
                // Nothing is stored without a parent. The guard passes if either parent dimension
                // is non-zero; because the division is done in double, a zero in the other
                // dimension gives an infinite or NaN ratio instead of throwing.
                if (Parent != null)
                if ((Parent.Width != 0) || (Parent.Height != 0))
                {
                    // With a 1600x900 parent and a 400x450 window at 400,225, the ratios come out
                    // as Width 0.25, Height 0.5, Left 0.25 and Top 0.25.
                    windowRatio.WidthRatio = (double)Width / Parent.Width;
                    windowRatio.HeightRatio = (double)Height / Parent.Height;
                    windowRatio.LeftRatio = (double)Left / Parent.Width;
                    windowRatio.TopRatio = (double)Top / Parent.Height;
                }
            }
            catch (Exception en)
            {
            }
        }

        /// <summary>
        /// Refreshes only the width and height ratios from the current size, and only when a
        /// positive WidthRatio already exists; the left and top ratios are left untouched.
        /// </summary>
        public void ResetWindowPositionByRatios()
        {
            //if we cant load the ratios from file (for example done the first time when installed....) then
            //make sure all the fields are updated and loaded properly so they can then be saved correctly.
            if ((Parent != null) && ((Parent.Width != 0) || (Parent.Height != 0)))
            {
                if (windowRatio.WidthRatio > 0)
                {
                    windowRatio.WidthRatio = (double)Width / Parent.Width;
                    windowRatio.HeightRatio = (double)Height / Parent.Height;
                }
            }
        }

        public void LoadWindowPositionByRatios()
        {
            try
            {
                //if we cant load the ratios from file (for example done the first time when installed....) then
                //make sure all the fields are updated and loaded properly so they can then be saved correctly.
                if ((Parent != null))
                {
                    if ((Parent.Width != 0) || (Parent.Height != 0))
                    {
                        // Size is applied only when WidthRatio is positive, meaning ratios have
                        // been stored. Position is always applied, so zero ratios move the window
                        // to the parent's top-left corner.
                        if (windowRatio.WidthRatio > 0)
                        {
                            // The cast to int truncates: a 1000-pixel parent and a 0.3337 ratio
                            // give 333, not 334.
                            Width = (int)(Parent.Width * (double)windowRatio.WidthRatio);
                            Height = (int)(Parent.Height * (double)windowRatio.HeightRatio);
                        }

                        Top = (int)(Parent.Height * (double)windowRatio.TopRatio);
                        Left = (int)(Parent.Width * (double)windowRatio.LeftRatio);
                    }
                }
            }
            catch (Exception en)
            {
            }
        }

        /// <summary>
        /// Disabled panels receive no mouse input, so this turns off every resize handle while
        /// leaving the panels visible.
        /// </summary>
        public void HideBorders()
        {
            BorderTop.Enabled = false;
            BorderBottom.Enabled = false;
            BorderLeft.Enabled = false;
            BorderRight.Enabled = false;
            BorderBottomRight.Enabled = false;
        }

        public void ShowBorders()
        {
            BorderTop.Enabled = true;
            BorderBottom.Enabled = true;
            BorderLeft.Enabled = true;
            BorderRight.Enabled = true;
            BorderBottomRight.Enabled = true;
        }

        /// <summary>
        /// Reads the top panel's colour and writes all four edges; the bottom-right grip keeps its
        /// own colour.
        /// </summary>
        public Color BorderColor
        {
            get { return BorderTop.BackColor; }
            set
            {
                BorderTop.BackColor = value;
                BorderBottom.BackColor = value;
                BorderLeft.BackColor = value;
                BorderRight.BackColor = value;
            }
        }

        /// <summary>
        /// Thickness is the height of the horizontal edges and the width of the vertical ones. The
        /// getter reports the top panel's height as the width of all four.
        /// </summary>
        public int BorderWidth
        {
            get { return BorderTop.Height; }
            set
            {
                BorderTop.Height = value;
                BorderBottom.Height = value;
                BorderLeft.Width = value;
                BorderRight.Width = value;
            }
        }

        private void BaseChildForm_ClientSizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Skipped while hidden. Otherwise Invoke runs UpdateSize synchronously on the
                // form's thread.
                if (Visible == false) return;

                if (d != null)
                    Invoke(d);
            }
            catch (Exception en)
            {
            }
        }

        /// <summary>
        /// Public entry to the same layout pass that the resize handlers run.
        /// </summary>
        public void RefreshForm()
        {
            UpdateSize();
        }

        /// <summary>
        /// Pins the four edge panels along the form's sides and puts the grip in the bottom-right
        /// corner, then positions both buttons from the right edge.
        /// </summary>
        private void UpdateSize()
        {
            // The top edge starts at BorderWidth rather than 0, leaving the top-left corner to the
            // left panel.
            BorderTop.Left = BorderWidth;
            BorderTop.Top = 0;
            BorderTop.Width = Width;
            BorderTop.Height = BorderWidth;

            BorderBottom.Left = 0;
            BorderBottom.Top = Height - BorderWidth;
            BorderBottom.Width = Width;
            BorderBottom.Height = BorderWidth;

            BorderLeft.Left = 0;
            BorderLeft.Top = 0;
            BorderLeft.Width = BorderWidth;
            BorderLeft.Height = Height;

            BorderRight.Left = Width - BorderWidth;
            BorderRight.Top = 0;
            BorderRight.Width = BorderWidth;
            BorderRight.Height = Height;

            BorderBottomRight.Left = Width - BorderBottomRight.Width;
            BorderBottomRight.Top = Height - BorderBottomRight.Height;

            // The close button sits one and a half widths in from the right edge, and the maximize
            // button goes another half width to its left. With Width 253 and 18-pixel buttons,
            // Close.Left = 253 - 27 = 226 and Maximize.Left = 226 - 18 - 9 = 199.
            Button_Close_Form.Left = (int)(Width - Button_Close_Form.Width * 1.5);
            button_maximize.Left = (int)(Button_Close_Form.Left - button_maximize.Width - (Button_Close_Form.Width * 0.5));
            button_maximize.Top = Button_Close_Form.Top;
        }

        #region Resize Belows

        /// <summary>
        /// Has no effect in either lock state; only the grip's MouseDown starts a resize.
        /// </summary>
        private void BorderBottom_MouseDown(object sender, MouseEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
        }

        private void BorderRight_MouseDown(object sender, MouseEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
        }

        private void BorderRight_MouseUp(object sender, MouseEventArgs e)
        {
            BorderMouseDown = false;
        }

        /// <summary>
        /// e.X is measured from the right panel's left side, so the pointer's offset past that
        /// point is added to the width.
        /// </summary>
        private void BorderRight_MouseMove(object sender, MouseEventArgs e)
        {
            if (BorderMouseDown)
            {
                Size = new Size(Width + e.Location.X, Height);
            }
        }

        private void BorderTop_MouseDown(object sender, MouseEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
        }

        /// <summary>
        /// Moves the top edge while the bottom stays put. With Top 100, Height 300 and e.Y 5, the
        /// form becomes Top 105 and Height 295, with its bottom still at 400. When shrinking, the
        /// size changes before the location; when growing, the location changes first.
        /// </summary>
        private void BorderTop_MouseMove(object sender, MouseEventArgs e)
        {
            if (BorderMouseDown)
            {
                if (e.Y > 0)
                {
                    Size = new Size(Width, Height - e.Y);
                    Location = new Point(Left, Top + e.Y);
                }
                else
                {
                    Location = new Point(Left, Top + e.Y);
                    Size = new Size(Width, Height - e.Y);
                }
            }
        }

        /// <summary>
        /// Releasing the edge ends the resize and stores the new bounds as ratios.
        /// </summary>
        private void BorderTop_MouseUp(object sender, MouseEventArgs e)
        {
            BorderMouseDown = false;
            SaveWindowRatios();
        }

        private void BorderBottom_MouseUp(object sender, MouseEventArgs e)
        {
            BorderMouseDown = false;
            SaveWindowRatios();
        }

        private void BorderBottom_MouseMove(object sender, MouseEventArgs e)
        {
            if (BorderMouseDown)
            {
                Size = new Size(Width, Height + e.Y);
            }
        }

        private void BorderLeft_MouseUp(object sender, MouseEventArgs e)
        {
            BorderMouseDown = false;
            SaveWindowRatios();
        }

        /// <summary>
        /// Mirrors the top edge on the horizontal axis. With Left 100, Width 300 and e.X -4, the
        /// form becomes Left 96 and Width 304, keeping its right side at 400.
        /// </summary>
        private void BorderLeft_MouseMove(object sender, MouseEventArgs e)
        {
            if (BorderMouseDown)
            {
                if (e.X < 0)
                {
                    Location = new Point(Left + e.X, Top);
                    Size = new Size(Width - e.X, Height);
                }
                else
                {
                    Size = new Size(Width - e.X, Height);
                    Location = new Point(Left + e.X, Top);
                }
            }
        }

        private void BorderLeft_MouseDown(object sender, MouseEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
        }

        /// <summary>
        /// This is the only place that sets BorderMouseDown. A scan or data fetch blocks it, and a
        /// locked layout leaves the flag false so later moves do nothing; Invalidate still repaints
        /// in the unlocked and locked cases.
        /// </summary>
        private void BorderBottomRight_MouseDown(object sender, MouseEventArgs e)
        {
            if ((Common.DoScan) || Common.GetDataFlag) return;

            if (!(CommonWindows.LockWindows))
            {
                BorderMouseDown = true;
            }

            Invalidate();
        }

        private void BorderBottomRight_MouseMove(object sender, MouseEventArgs e)
        {
            if (BorderMouseDown)
            {
                // The width is clamped so the right side stops one pixel inside the parent's right
                // margin. With Parent.Width 800, Margin.Right 3, Left 500 and Right 700, a drag of
                // e.X 150 would reach 850, so tempX becomes 800 - 500 - 3 - 1 = 296 and Right ends
                // at 796. Without a parent, nothing is clamped.
                if ((Parent != null) && (Right + e.X) > Parent.Width - Parent.Margin.Right - 1)
                {
                    tempX = Parent.Width - Left - Parent.Margin.Right - 1;
                }
                else
                {
                    tempX = Width + e.X;
                }

                //---------------------------------------

                if ((Parent != null) && (Bottom + e.Y) > Parent.Height - Parent.Margin.Right - 1)
                {
                    // The height is clamped the same way against the parent's height, and it also
                    // subtracts Parent.Margin.Right.
                    tempY = Parent.Height - Top - Parent.Margin.Right - 1;
                }
                else
                {
                    tempY = Height + e.Y;
                }

                // Width and height are set in one assignment, so the form resizes once per move.
                Size = new Size(tempX, tempY);

                Invalidate();
            }
        }

        /// <summary>
        /// Clears the flag and saves the ratios before ResizeEndEvent runs, so subscribers see the
        /// stored ratios. The sender passed on is the grip panel, not the form.
        /// </summary>
        private void BorderBottomRight_MouseUp(object sender, MouseEventArgs e)
        {
            BorderMouseDown = false;
            SaveWindowRatios();

            if (ResizeEndEvent != null)
            {
                ResizeEndEvent(sender, e);
            }
        }

        private void BorderBottomRight_Paint(object sender, PaintEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
        }

        private void Paint_Borders()
        {
            try
            {
                // Draws the grip bitmap scaled to the grip panel's size, with black pixels made
                // transparent by attr_Paint_Borders. Drawing errors are ignored.
                rect_Paint_Borders.Width = BorderBottomRight.Width;
                rect_Paint_Borders.Height = BorderBottomRight.Height;
                rect_Paint_Borders.X = 0;
                rect_Paint_Borders.Y = 0;

                g_Paint_Borders.DrawImage(BorderGripCorner, rect_Paint_Borders, 0, 0, BorderGripCorner.Width, BorderGripCorner.Height, GraphicsUnit.Pixel, attr_Paint_Borders);
            }
            catch (Exception en)
            {
            }
        }

        #endregion

        private void BaseChildForm_Move(object sender, EventArgs e)
        {
        }

        internal void BaseChildForm_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void button_maximize_form_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Ends a drag started on the strip and stores the final position as ratios.
        /// </summary>
        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            dragWindow = false;
            SaveWindowRatios();
        }

        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
            else
            {
                // While unlocked, each move sets the hand cursor, drags if a press is in progress,
                // and saves the ratios even when no button is held.
                Cursor = Cursors.Hand;

                if (dragWindow)
                    DragWindow(e);

                SaveWindowRatios();
            }
        }

        /// <summary>
        /// Starts a drag whatever the LockWindows setting; the lock is checked in MouseMove
        /// instead.
        /// </summary>
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            dragWindow = true;
            PrevMousePosition.X = e.X;
            PrevMousePosition.Y = e.Y;
        }

            private void panel1_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void label_Title_MouseUp(object sender, MouseEventArgs e)
        {
            dragWindow = false;
            SaveWindowRatios();
        }

        /// <summary>
        /// Moves the form by the pointer's offset from the press point. For example, with
        /// PrevMousePosition.X 10, e.X 25 and Left 100, Left becomes 115.
        /// </summary>
        private void DragWindow(MouseEventArgs e)
        {
            if (dragWindow)
            {
                if ((Parent != null))
                {
                    // If the right side would pass the parent's width less Margin.Right and one
                    // pixel, the form is pinned at that limit. A negative left is pinned to 0.
                    if ((Left + e.X - PrevMousePosition.X + Width) > Parent.Width - Parent.Margin.Right - 1)
                    {
                        Left = Parent.Width - Width - Parent.Margin.Right - 1;
                    }
                    else if ((Left + e.X - PrevMousePosition.X) < 0)
                    {
                        Left = 0;
                    }
                    else
                    {
                        Left += e.X - PrevMousePosition.X;
                    }
                    //---------------------------------------

                    if ((Top + e.Y - PrevMousePosition.Y + Height) > Parent.Height - Parent.Margin.Right - 1)
                    {
                        // Vertical clamping mirrors the horizontal one and again uses
                        // Parent.Margin.Right as the margin.
                        Top = Parent.Height - Height - Parent.Margin.Right - 1;
                    }
                    else if ((Top + e.Y - PrevMousePosition.Y) < 0)
                    {
                        Top = 0;
                    }
                    else
                    {
                        Top += e.Y - PrevMousePosition.Y;
                    }
                }
                else
                {
                    // Without a parent, the move is not clamped.
                    Left += e.X - PrevMousePosition.X;
                    Top += e.Y - PrevMousePosition.Y;
                }
            }
        }

        /// <summary>
        /// Unlike the strip, the title label does not save ratios while moving; it saves them on
        /// MouseUp.
        /// </summary>
        private void label_Title_MouseMove(object sender, MouseEventArgs e)
        {
            if ((CommonWindows.LockWindows)) { }
            else
            {
                Cursor = Cursors.Hand;
                DragWindow(e);
            }
        }

        /// <summary>
        /// Uses the same press handling as the strip beneath it, so a drag can start from either
        /// control.
        /// </summary>
        private void label_Title_MouseDown(object sender, MouseEventArgs e)
        {
            dragWindow = true;
            PrevMousePosition.X = e.X;
            PrevMousePosition.Y = e.Y;
        }

        private void label_Title_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void BaseChildForm_DoubleClick(object sender, EventArgs e)
        {
        }

        private void label_Title_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles between filling the parent and the bounds saved before maximizing;
        /// Maximize_Window records which state the form is in. The toggle is ignored while data is
        /// being fetched.
        /// </summary>
        public void MaximizeWindow()
        {
            if (Common.GetDataFlag) return;

            if (Maximize_Window == true)
            {
                Left = PreviousWindowPositionAndSize.X;
                Top = PreviousWindowPositionAndSize.Y;
                Width = PreviousWindowPositionAndSize.Width;
                Height = PreviousWindowPositionAndSize.Height;
                Maximize_Window = false;
            }
            else
            {
                //create a rectangle to store the current window size and position
                PreviousWindowPositionAndSize.X = Left;
                PreviousWindowPositionAndSize.Y = Top;
                // The saved width and height are one pixel less than the current ones, so after a
                // maximize and restore the window is one pixel narrower and shorter than before.
                PreviousWindowPositionAndSize.Width = Width - 1;
                PreviousWindowPositionAndSize.Height = Height - 1;

                //Maximize the window
                Left = 0;
                Top = 0;
                // Needs a parent. The form fills it less 5 pixels in each dimension, for example
                // 795x595 in an 800x600 parent.
                Width = Parent.Width - 5;
                Height = Parent.Height - 5;
                Maximize_Window = true;
            }
        }

        /// <summary>
        /// Load the button image to give form the correct functioning.
        /// </summary>
        /// <param name="ImageString">Name of the embedded image resource.</param>
        /// <param name="imgAtt">Receives the image attributes with black as transparent.</param>
        /// <param name="rect">Receives the drawing rectangle for the control.</param>
        /// <param name="ctrl">Control the image is drawn on.</param>
        public Image LoadImage(string ImageString, ref ImageAttributes imgAtt, ref Rectangle rect, Control ctrl)
        {
            // Each call makes a new ImageAttributes that treats black as transparent and a
            // control-sized rectangle offset to (-2, -1), then returns the named embedded image.
            // The resource stream is left open.
            imgAtt = new ImageAttributes();
            imgAtt.SetColorKey(Color.Black, Color.Black);
            Assembly assembly = Assembly.GetExecutingAssembly();
            files_Maximize = assembly.GetManifestResourceNames();

            stream_Maximize = assembly.GetManifestResourceStream(ImageString);

            rect = new Rectangle();
            rect.Width = ctrl.Width;
            rect.Height = ctrl.Height;
            rect.X = -2;
            rect.Y = -1;

            return Image.FromStream(stream_Maximize);
        }

        public void DrawClose()
        {
            // Draws on a fresh Graphics and disposes it after each call, so the image goes onto
            // the button as it currently is.
            g_Close = Button_Close_Form.CreateGraphics();
            g_Close.DrawImage(CloseImage, rect_Close, 0, 0, CloseImage.Width, CloseImage.Height, GraphicsUnit.Pixel, attr_Close);
            g_Close.Dispose();
        }

        public void DrawMaximize()
        {
            g_Maximize = button_maximize.CreateGraphics();
            g_Maximize.DrawImage(MaxImage, rect_Maximize, 0, 0, MaxImage.Width, MaxImage.Height, GraphicsUnit.Pixel, attr_Maximize);
            g_Maximize.Dispose();
        }

        /// <summary>
        /// Uses the same attributes and rectangle as DrawMaximize, only with the minimize bitmap.
        /// </summary>
        public void DrawMinimize()
        {
            g_Maximize = button_maximize.CreateGraphics();
            g_Maximize.DrawImage(MinImage, rect_Maximize, 0, 0, MinImage.Width, MinImage.Height, GraphicsUnit.Pixel, attr_Maximize);
            g_Maximize.Dispose();
        }

        private void button_maximize_Click(object sender, EventArgs e)
        {
        }

        private void Button_Close_Form_Paint(object sender, PaintEventArgs e)
        {
            DrawClose();
        }

        /// <summary>
        /// Re-lays the frame before drawing, so the button is at its computed position whenever it
        /// paints.
        /// </summary>
        private void button_maximize_Paint(object sender, PaintEventArgs e)
        {
            UpdateSize();
            DrawMaximize();
        }

        private void button_maximize_MouseUp(object sender, MouseEventArgs e)
        {
            
            // Undoes the one-pixel press offset from MouseDown before the scan check, so the
            // button returns to place even when the click is ignored.
            button_maximize.Left -= 1;
            button_maximize.Top -= 1;

            //do not respond if we are scanning
            if (Common.DoScan) return;

            // The DirectX reset flags are raised only while the maximize toggle runs and are
            // cleared afterwards.
            Common.StopResetingDirectXDuringInitialisation = true;
            Common.StopResetingDirectXDuringInitialisation3D = true;
            MaximizeWindow();
            DrawMaximize();
            Common.StopResetingDirectXDuringInitialisation = false;
            Common.StopResetingDirectXDuringInitialisation3D = false;
        }

        private void button_maximize_MouseDown(object sender, MouseEventArgs e)
        {
            // Shifts the button one pixel down and right for a pressed look; MouseUp moves it
            // back.
            button_maximize.Left += 1;
            button_maximize.Top += 1;

            //do not respond if we are scanning
            if (Common.DoScan) return;

            DrawMaximize();
        }

        private void BaseChildForm_Activated(object sender, EventArgs e)
        {
            // Captures the current border colour and highlights the active window in red. This
            // relies on Deactivate running before the next Activated; otherwise red would be
            // captured as the original colour.
            OriginalColour = BorderColor;

            BorderColor = Color.Red;
        }

        private void BaseChildForm_Deactivate(object sender, EventArgs e)
        {
            BorderColor = OriginalColour;
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
        }

        private void BaseChildForm_Enter(object sender, EventArgs e)
        {
        }

        private void BaseChildForm_MouseHover(object sender, EventArgs e)
        {
        }

        private void BaseChildForm_Move_1(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            AccessibleRole = AccessibleRole.None;
            AutoScaleMode = AutoScaleMode.None;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AutoValidate = AutoValidate.EnablePreventFocusChange;
            BackgroundImageLayout = ImageLayout.None;
            CausesValidation = false;
            ClientSize = new Size(280, 260);
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "BaseChildForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.Manual;
            UseWaitCursor = true;
            Load += new EventHandler(BaseChildForm_Load);
            MdiChildActivate += new EventHandler(BaseChildForm_MdiChildActivate);
            ResizeEnd += new EventHandler(BaseChildForm_ResizeEnd);
            SizeChanged += new EventHandler(BaseChildForm_SizeChanged);
            VisibleChanged += new EventHandler(BaseChildForm_VisibleChanged);
            MouseEnter += new EventHandler(BaseChildForm_Enter);
            MouseHover += new EventHandler(BaseChildForm_MouseHover);
            ResumeLayout(true);
        }

        private void BaseChildForm_MdiChildActivate(object sender, EventArgs e)
        {
        }

        private void BaseChildForm_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void BaseChildForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pauses A-scan drawing, turns off C-scan and A-scan rendering and suspends layout for the
        /// length of a resize. BaseChildForm_ResizeEnd restores the flags and resumes layout, so
        /// the two must run as a pair.
        /// </summary>
        private void BaseChildForm_ResizeBegin(object sender, EventArgs e)
        {
            Common.Pause_AScan = true;
            Common.DrawCscan = false;
            Common.DrawAscan = false;
            SuspendLayout();
        }

        private void BaseChildForm_ResizeEnd(object sender, EventArgs e)
        {
            Common.Pause_AScan = false;

            Common.DrawCscan = true;
            Common.DrawAscan = true;

            ResumeLayout(true);
        }

        /// <summary>
        /// Runs UpdateSize through Invoke, which needs the window handle to exist already.
        /// </summary>
        private void BaseChildForm_SizeChanged(object sender, EventArgs e)
        {
            Invoke(d);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Label label_Title;
        private Panel BorderTop;
        private Panel BorderBottom;
        private Panel BorderLeft;
        private Panel BorderRight;
        public Button Button_Close_Form;
        public Panel button_maximize;
        public Panel panel1;
        public Panel BorderBottomRight;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal; the base class then
            // releases the window itself.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the frame controls, sets their designer sizes for a 253x363 form, wires every
        /// mouse and paint handler, and adds the controls to the form. The constructor calls this
        /// before anything else touches the controls.
        /// </summary>
        public void InitializeComponent_base()
        {
            ControlBox = false;
            SuspendLayout();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseChildForm));
            label_Title = new Label();
            Button_Close_Form = new Button();
            BorderTop = new Panel();
            BorderBottom = new Panel();
            BorderLeft = new Panel();
            BorderRight = new Panel();
            BorderBottomRight = new Panel();
            button_maximize = new Panel();
            panel1 = new Panel();

            // The title label is anchored left and right so it stretches with the form. It lies
            // over panel1, so a drag can start from either.
            label_Title.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label_Title.AutoEllipsis = true;
            label_Title.BackColor = Color.Transparent;
            label_Title.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label_Title.ForeColor = Color.Black;
            label_Title.Location = new Point(3, 2);
            label_Title.Name = "label_Title";
            label_Title.Size = new Size(247, 30);
            label_Title.TabIndex = 0;
            label_Title.Text = "TITLE";
            label_Title.TextAlign = ContentAlignment.MiddleLeft;
            label_Title.DoubleClick += new EventHandler(label_Title_DoubleClick);
            label_Title.MouseLeave += new EventHandler(label_Title_MouseLeave);
            label_Title.Click += new EventHandler(label_Title_Click);
            label_Title.MouseDown += new MouseEventHandler(label_Title_MouseDown);
            label_Title.MouseMove += new MouseEventHandler(label_Title_MouseMove);
            label_Title.MouseUp += new MouseEventHandler(label_Title_MouseUp);
            //
            // Button_Close_Form
            //
            Button_Close_Form.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Button_Close_Form.BackColor = SystemColors.Control;
            Button_Close_Form.BackColor = Color.Silver;
            Button_Close_Form.BackgroundImageLayout = ImageLayout.Stretch;
            Button_Close_Form.FlatStyle = FlatStyle.Popup;
            Button_Close_Form.Font = new Font("Microsoft Sans Serif", 6f, FontStyle.Bold, GraphicsUnit.Point, 0);
            Button_Close_Form.ForeColor = Color.Black;
            Button_Close_Form.Location = new Point(226, 9);
            Button_Close_Form.Name = "Button_Close_Form";
            Button_Close_Form.Size = new Size(18, 18);
            Button_Close_Form.TabIndex = 1;
            Button_Close_Form.TabStop = false;
            Button_Close_Form.UseVisualStyleBackColor = true;
            Button_Close_Form.Click += new EventHandler(Button_Close_Form_Click);
            Button_Close_Form.Paint += new PaintEventHandler(Button_Close_Form_Paint);
            //
            // BorderTop
            //
            BorderTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            BorderTop.Location = new Point(0, 0);
            BorderTop.Name = "BorderTop";
            BorderTop.Size = new Size(253, 3);
            BorderTop.TabIndex = 2;
            BorderTop.MouseDown += new MouseEventHandler(BorderTop_MouseDown);
            BorderTop.MouseMove += new MouseEventHandler(BorderTop_MouseMove);
            BorderTop.MouseUp += new MouseEventHandler(BorderTop_MouseUp);
            //
            // BorderBottom
            //
            BorderBottom.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            BorderBottom.Location = new Point(0, 360);
            BorderBottom.Name = "BorderBottom";
            BorderBottom.Size = new Size(253, 3);
            BorderBottom.TabIndex = 3;
            BorderBottom.MouseDown += new MouseEventHandler(BorderBottom_MouseDown);
            BorderBottom.MouseMove += new MouseEventHandler(BorderBottom_MouseMove);
            BorderBottom.MouseUp += new MouseEventHandler(BorderBottom_MouseUp);
            //
            // BorderLeft
            //
            BorderLeft.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            BorderLeft.Location = new Point(0, 0);
            BorderLeft.Name = "BorderLeft";
            BorderLeft.Size = new Size(3, 362);
            BorderLeft.TabIndex = 3;
            BorderLeft.MouseDown += new MouseEventHandler(BorderLeft_MouseDown);
            BorderLeft.MouseMove += new MouseEventHandler(BorderLeft_MouseMove);
            BorderLeft.MouseUp += new MouseEventHandler(BorderLeft_MouseUp);
            //
            // BorderRight
            //
            BorderRight.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            BorderRight.Location = new Point(250, 0);
            BorderRight.Name = "BorderRight";
            BorderRight.Size = new Size(3, 362);
            BorderRight.TabIndex = 4;
            BorderRight.MouseDown += new MouseEventHandler(BorderRight_MouseDown);
            BorderRight.MouseMove += new MouseEventHandler(BorderRight_MouseMove);
            BorderRight.MouseUp += new MouseEventHandler(BorderRight_MouseUp);
            //
            // BorderBottomRight
            //
            BorderBottomRight.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BorderBottomRight.BackColor = SystemColors.Control;
            BorderBottomRight.BackgroundImageLayout = ImageLayout.Stretch;
            // The grip shows the diagonal resize cursor and is the only border panel whose
            // MouseDown starts a resize.
            BorderBottomRight.Cursor = Cursors.SizeNWSE;
            BorderBottomRight.Location = new Point(233, 345);
            BorderBottomRight.Name = "BorderBottomRight";
            BorderBottomRight.Size = new Size(20, 18);
            BorderBottomRight.TabIndex = 4;
            BorderBottomRight.MouseDown += new MouseEventHandler(BorderBottomRight_MouseDown);
            BorderBottomRight.MouseMove += new MouseEventHandler(BorderBottomRight_MouseMove);
            BorderBottomRight.Paint += new PaintEventHandler(BorderBottomRight_Paint);
            BorderBottomRight.MouseUp += new MouseEventHandler(BorderBottomRight_MouseUp);
            //
            // button_maximize
            //
            button_maximize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_maximize.BackColor = SystemColors.Control;
            button_maximize.BackgroundImageLayout = ImageLayout.Stretch;
            // button_maximize is a Panel, not a Button, so its pressed look comes from the
            // one-pixel nudge in its mouse handlers.
            button_maximize.BorderStyle = BorderStyle.FixedSingle;
            button_maximize.Cursor = Cursors.Arrow;
            button_maximize.Location = new Point(200, 9);
            button_maximize.Name = "button_maximize";
            button_maximize.Size = new Size(18, 18);
            button_maximize.TabIndex = 5;
            button_maximize.CausesValidation = true;
            button_maximize.MouseDown += new MouseEventHandler(button_maximize_MouseDown);
            button_maximize.Paint += new PaintEventHandler(button_maximize_Paint);
            button_maximize.MouseUp += new MouseEventHandler(button_maximize_MouseUp);
            //
            // panel1
            //
            panel1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            panel1.Location = new Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(240, 26);
            panel1.TabIndex = 6;
            panel1.MouseLeave += new EventHandler(panel1_MouseLeave);
            panel1.MouseDown += new MouseEventHandler(panel1_MouseDown);
            panel1.MouseMove += new MouseEventHandler(panel1_MouseMove);
            panel1.Paint += new PaintEventHandler(panel1_Paint);
            panel1.MouseUp += new MouseEventHandler(panel1_MouseUp);
            // 
            // BaseChildForm
            // 
            AccessibleRole = AccessibleRole.None;
            AutoScaleMode = AutoScaleMode.None;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AutoValidate = AutoValidate.Disable;
            BackColor = SystemColors.Control;
            BackgroundImageLayout = ImageLayout.Stretch;
            CausesValidation = false;
            ClientSize = new Size(253, 363);
            ControlBox = false;
            // Controls added earlier sit higher in the z-order. The two buttons therefore draw
            // over the borders and title, and panel1, added last, lies beneath label_Title.
            Controls.Add(button_maximize);
            Controls.Add(Button_Close_Form);
            Controls.Add(BorderBottom);
            Controls.Add(BorderTop);
            Controls.Add(BorderRight);
            Controls.Add(BorderLeft);
            Controls.Add(BorderBottomRight);
            Controls.Add(label_Title);
            Controls.Add(panel1);
            ForeColor = Color.Black;
            FormBorderStyle = FormBorderStyle.None;
            // The Form raises any smaller Size assignment to this minimum, which bounds how small
            // the edge drags and the grip can make it.
            MinimumSize = new Size(189, 100);
            Name = "BaseChildForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            // Areas of the form painted magenta are see-through; the constructor sets the same key
            // again.
            TransparencyKey = Color.Magenta;
            Deactivate += new EventHandler(BaseChildForm_Deactivate);
            ClientSizeChanged += new EventHandler(BaseChildForm_ClientSizeChanged);
            Enter += new EventHandler(BaseChildForm_Enter);
            DoubleClick += new EventHandler(BaseChildForm_DoubleClick);
            Activated += new EventHandler(BaseChildForm_Activated);
            MouseUp += new MouseEventHandler(BaseChildForm_MouseUp);
            Move += new EventHandler(BaseChildForm_Move);

            // Load runs ChildForm_Load, which applies the stored ratios.
            Load += new EventHandler(ChildForm_Load);
            ResumeLayout(true);
        }

        #endregion

        //UPDATE FORM
        private delegate void UpdateSizeDelegate();
    }
}
