/*
 * A Windows Forms control hosts a 3D C-scan view that DirectXCscan3D draws, and it turns mouse and
 * keyboard input into changes to that object's camera fields (X, Y, phi, theta, radius, yaw).
 * MouseDown sets one of three static Common drag flags by button, MouseMove reads them to pan,
 * rotate or zoom from the last stored pointer position, and MouseUp clears all three. Painting
 * goes through d3d.RenderOnly rather than GDI. Most repaints are skipped while Common.GetDataFlag
 * is set. Drag-zoom goes through trackBar3 on the C-scan form, whose value then becomes the camera
 * radius.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TALTEREX;


namespace SOLRITRA
{
    public class DrawCscan3D : System.Windows.Forms.UserControl
    {
        public int                      alpha = 128;
        public int gridWidth = 10;
        public int gridHeight = 10;
        public DirectXCscan3D           d3d;
        public byte[] data;
        public Bitmap imageBMP;
        public int mouseX;
        public Rectangle                gridRect;
        public static bool drawing;
        public ReDrawDelegate Invoke_Redraw;
        private int                     setDeviceScanlength = Common.CScanLength;
        public bool                     isDeviceSetup;
        private TALTEREX.CustomCursors.CursorTools CurTools;
        private System.Drawing.Point PrevMousePosition;
        /// <summary>
        /// Scratch Point for a read-modify-write of Common.MousePosition3D and d3d.MousePosition: X
        /// and Y are set on this copy, which is then assigned back.
        /// </summary>
        private System.Drawing.Point TempDrawCscan_MouseMove;
        public int YScrollValue = 0;
        public int XScrollValue = 0;

        /// <summary>
        /// Drops the current renderer, builds a new one bound to this control, and calls its
        /// OnResetDevice handler directly with null event args.
        /// </summary>
        public void ReinitialiseDevice()
        {
            d3d = null;
            d3d = new DirectXCscan3D(this);
            d3d.OnResetDevice(this, null);
        }

        /// <summary>
        /// The flag passes through to ResetDrawing unchanged, and the reset is skipped entirely
        /// while Common.StopResetingDirectXDuringInitialisation is set.
        /// </summary>
        public void Refresh_Full(bool ControlSizeHasChanged)
        {
            if (!Common.StopResetingDirectXDuringInitialisation)
            {   
                d3d.ResetDrawing(ControlSizeHasChanged);                
            }
        }

        /// <summary>
        /// Collapses both selection rectangles to 1x1 at the origin and replaces the area
        /// statistics with a new instance.
        /// </summary>
        public void Reset3DSelectedArea()
        {
            Common.Selected3DAreaRectangleSurroundingObjects = new Rectangle(0,0,1,1);
            Common.Selected3DAreaRectangle = new Rectangle(0, 0, 1, 1);
            Common.AreaStatistics = new Common.Statistics();
        }

        public DrawCscan3D()
        {
            try
            {
                // AllPaintingInWmPaint with UserPaint routes all drawing through the Paint
                // handler. With ResizeRedraw off, a resize alone does not invalidate the control.
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.ResizeRedraw, false);
                SetStyle(ControlStyles.UserPaint, true);
                InitializeComponent();

                CurTools = new TALTEREX.CustomCursors.CursorTools();
                // Exposes RefreshDraw as a delegate instance.
                Invoke_Redraw = new ReDrawDelegate(RefreshDraw);
                d3d = new DirectXCscan3D(this);
                Common.DrawCscan = true;
            }
            catch (Exception)
            {                
                throw;
            }            
        }
        
        public void RefreshDraw()
        {
            InvokePaint();
        }

        public void InvokePaint()
        {
            // Raises this control's Paint event with null PaintEventArgs. DrawCscan_Paint never
            // reads its event args.
            base.InvokePaint(this, null);
        }

        /// <summary>
        /// Skipped in the designer and while Common.DoScan is set. Any exception from rendering is
        /// swallowed so a failed frame does not break the paint loop.
        /// </summary>
        private void DrawCscan_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (DesignMode)
                return;
            try
            {
                if (!Common.DoScan)
                {
                    if (d3d != null)
                        d3d.RenderOnly();
                }                
            }
            catch (Exception) { }
        }

        private void DrawCscan_MouseUp(object sender, MouseEventArgs e)
        {
            Common.MouseDownFor3DMovment_Move = false;
            Common.MouseDownFor3DMovment_Rotate = false;
            Common.MouseDownFor3DMovment_Zoom = false;
        }

        private void DrawCscan_MouseDown(object sender, MouseEventArgs e)
        {
            // While window states load, no drag starts and the pointer is not recorded.
            if (Common.LoadingWindowStates)
                return;

            if (e.Button == MouseButtons.Right)
            {
                Common.MouseDownFor3DMovment_Rotate = true;
                Cursor.Current = CurTools._3DCursor;
            }
            if (e.Button == MouseButtons.Left)
            {
                Common.MouseDownFor3DMovment_Move = true;
                Cursor.Current = Cursors.NoMove2D;
            }
            if (e.Button == MouseButtons.Middle)
            {
                Common.MouseDownFor3DMovment_Zoom = true;
                Cursor.Current = Cursors.SizeNS;
            }
            
            // Make note of where the mouse was clicked	
            if (Common.MouseDownFor3DMovment_Move || Common.MouseDownFor3DMovment_Rotate || Common.MouseDownFor3DMovment_Zoom)
            {
                PrevMousePosition.X = e.X;
                PrevMousePosition.Y = e.Y;
            }
            else
            {
                TempDrawCscan_MouseMove = Common.MousePosition3D;
                TempDrawCscan_MouseMove.X = e.X;
                TempDrawCscan_MouseMove.Y = e.Y;
                Common.MousePosition3D = TempDrawCscan_MouseMove;
            }

            if (!Common.GetDataFlag)
                InvokePaint();
            
        }

        /// <summary>
        /// Ignored during 3D initialisation and window-state loading, and entirely while a C-scan
        /// animation runs.
        /// </summary>
        private void DrawCscan_MouseMove(object sender, MouseEventArgs e)
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
                return;

            if (Common.LoadingWindowStates)
                return;

            if (!Common.CScan_AnimationInProgress)
            {
                if (Common.MouseDownFor3DMovment_Move)
                {
                    // Pan speed scales with camera distance. For example, a 10 px move gives 5
                    // units at radius 400 and 10 units at radius 800.
                    YTemp = (e.Y - PrevMousePosition.Y) * 0.5f * (d3d.radius / 400.0f);
                    XTemp = (e.X - PrevMousePosition.X) * 0.5f * (d3d.radius / 400.0f);
                    // The sign of the horizontal pan flips with the half-turn that phi lies in.
                    if (d3d.phi >= 0 && d3d.phi < Math.PI)
                        d3d.X -= XTemp;
                    else
                        d3d.X += XTemp;
                    d3d.Y -= YTemp;

                    // Moving the anchor after each step keeps the deltas incremental rather than
                    // measured from the press point.
                    PrevMousePosition.X = e.X;
                    PrevMousePosition.Y = e.Y;
                }
                else
                {
                    // Each inactive mode's else branch writes the pointer into
                    // Common.MousePosition3D, so the value is left unchanged only while all three
                    // modes are active.
                    TempDrawCscan_MouseMove = Common.MousePosition3D;
                    TempDrawCscan_MouseMove.X = e.X;
                    TempDrawCscan_MouseMove.Y = e.Y;
                    Common.MousePosition3D = TempDrawCscan_MouseMove;
                }

                if (Common.MouseDownFor3DMovment_Rotate)
                {
                    // About 50 px of drag equals one radian. Theta is neither wrapped nor clamped.
                    d3d.theta -= (e.Y - PrevMousePosition.Y) / 50.0f;
                    d3d.phi -= (e.X - PrevMousePosition.X) / 50.0f;

                    // Phi is wrapped by one step of 2π. For example, 6.4 becomes about 0.117.
                    if (d3d.phi > Math.PI * 2.0)
                        d3d.phi -= (float)(Math.PI * 2.0f);
                    else if (d3d.phi < 0)
                        d3d.phi += (float)(Math.PI * 2.0f);

                    PrevMousePosition.X = e.X;
                    PrevMousePosition.Y = e.Y;
                }
                else
                {
                    TempDrawCscan_MouseMove = Common.MousePosition3D;
                    TempDrawCscan_MouseMove.X = e.X;
                    TempDrawCscan_MouseMove.Y = e.Y;
                    Common.MousePosition3D = TempDrawCscan_MouseMove;
                }

                if (Common.MouseDownFor3DMovment_Zoom)
                {
                    try
                    {
                        // A 15 px downward drag adds 30 to the trackbar. A value outside the
                        // trackbar range makes the setter throw, and the catch leaves the trackbar
                        // unchanged.
                        ZoomTemp = (e.Y - PrevMousePosition.Y) * 2;
                        Program.ParentForm.ChildForm_CScanForm.trackBar3.Value += (int)ZoomTemp;
                    }
                    catch (Exception) { }

                    // The radius is read back from the trackbar even after a failed update, so
                    // drag-zoom keeps it within the trackbar's range.
                    d3d.radius = Program.ParentForm.ChildForm_CScanForm.trackBar3.Value;
                    // In zoom mode, horizontal movement rolls yaw at the same 50 px per radian.
                    d3d.yaw += (e.X - PrevMousePosition.X) / 50.0f;
                    PrevMousePosition.X = e.X;
                    PrevMousePosition.Y = e.Y;
                }
                else
                {
                    TempDrawCscan_MouseMove = Common.MousePosition3D;
                    TempDrawCscan_MouseMove.X = e.X;
                    TempDrawCscan_MouseMove.Y = e.Y;
                    Common.MousePosition3D = TempDrawCscan_MouseMove;
                }

                // The renderer's own pointer position tracks every move regardless of mode.
                TempDrawCscan_MouseMove = d3d.MousePosition;
                TempDrawCscan_MouseMove.X = e.X;
                TempDrawCscan_MouseMove.Y = e.Y;
                d3d.MousePosition = TempDrawCscan_MouseMove;
                
                if (!Common.GetDataFlag)
                    InvokePaint();
            }
        }

        /// <summary>
        /// Scratch values for the MouseMove pan and zoom computations.
        /// </summary>
        float XTemp, YTemp, ZoomTemp;
        
        /// <summary>
        /// Only toggles the position-text flag. The change shows on the next render.
        /// </summary>
        private void DrawCscan_MouseLeave(object sender, EventArgs e)
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
                return;

            d3d.DrawPositionText = false;
        }

        private void DrawCscan_MouseEnter(object sender, EventArgs e)
        {
            if (Common.StopResetingDirectXDuringInitialisation3D)
                return;


            d3d.DrawPositionText = true;
        }

        private void DrawCscan_Load(object sender, EventArgs e)
        {
            if (!Common.GetDataFlag)
                if (d3d != null)
                    d3d.RenderOnly();
        }

        /// <summary>
        /// One wheel notch (±120) changes the radius by 30, and smaller deltas from fine-grained
        /// wheels change nothing. The radius is not clamped here, unlike drag-zoom, and rendering
        /// happens even while Common.GetDataFlag is set.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta >= 120)
            {                
               d3d.radius -= 30;                                
            }
            else if (e.Delta <= -120)
            {
                d3d.radius += 30;
            }

            d3d.RenderOnly();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Marking arrow keys as input keys sends them to OnKeyDown instead of letting them
            // move focus.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                    return true;
                case Keys.Right:
                    return true;
                case Keys.Up:
                    return true;
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // WASD pans by 10 units, Space and Ctrl nudge Y by 0.1, arrows turn by 0.03 rad, and
            // PageUp/PageDown change the radius by 10. Phi is not wrapped here, and RenderOnly
            // runs after any key, handled or not.
            switch (e.KeyCode)
            {
                case Keys.W:
                    d3d.Y += 10;
                    break;
                case Keys.S:
                    d3d.Y -= 10;
                    break;
                case Keys.A:
                    d3d.X -= 10;
                    break;
                case Keys.D:                    
                    d3d.X += 10;
                    break;                
                case Keys.Space:                  
                    d3d.Y += .1f;
                    break;
                case Keys.ControlKey:                  
                    d3d.Y -= .1f;
                    break;
                case Keys.Left:                 
                    d3d.phi += .03f;
                    break;
                case Keys.Right:                 
                    d3d.phi -= .03f;
                    break;
                case Keys.Up:                  
                    d3d.theta -= .03f; 
                    break;
                case Keys.Down:                  
                    d3d.theta += .03f; 
                    break;
                case Keys.PageDown:                 
                    d3d.radius += 10;
                    break;
                case Keys.PageUp:                  
                    d3d.radius -= 10;
                    break;
            }                       
            d3d.RenderOnly();
        }

        private void DrawCscan3D_MouseClick(object sender, MouseEventArgs e)
        {
            // A right drag also starts rotation in MouseDown. This click event fires after release
            // and opens the menu at the click point.
            if (e.Button == MouseButtons.Right)
            {                
                contextMenuStrip1.Show(e.X, e.Y);
            }
        }

        /// <summary>
        /// Releases only the designer container. The menu belongs to it.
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
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Wires the Paint, focus and mouse handlers above to this control's events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);            
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);            
            // 
            // DrawCscan3D
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CausesValidation = false;
            this.Cursor = System.Windows.Forms.Cursors.Cross;
            this.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "DrawCscan3D";
            this.Size = new System.Drawing.Size(422, 278);
            this.Load += new System.EventHandler(this.DrawCscan_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawCscan_Paint);
            this.Enter += new System.EventHandler(this.DrawCscan3D_Enter);
            this.Leave += new System.EventHandler(this.DrawCscan3D_Leave);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DrawCscan3D_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseDown);
            this.MouseEnter += new System.EventHandler(this.DrawCscan_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.DrawCscan_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseUp);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Losing focus hides the position text and re-renders at once, unless data acquisition is
        /// running.
        /// </summary>
        private void DrawCscan3D_Leave(object sender, EventArgs e)
        {            
            d3d.DrawPositionText = false;
            if (!Common.GetDataFlag)
                d3d.RenderOnly();
        }

        /// <summary>
        /// Gaining focus sets the flag without rendering.
        /// </summary>
        private void DrawCscan3D_Enter(object sender, EventArgs e)
        {           
            d3d.DrawPositionText = true;
        }

        #region Nested Data Types
        /// <summary>
        /// Signature of RefreshDraw, used by Invoke_Redraw.
        /// </summary>
        public delegate void ReDrawDelegate();
        #endregion     
       
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip1;     
    }
}
