/*
 * A WinForms user control that hosts a DirectXAccelerometer renderer and turns mouse, wheel and
 * keyboard input into camera changes on it (pan X/Y, angles theta and phi, radius, yaw), then asks
 * it to draw. Drag state lives in static flags on TALTEREX.Common. MouseDown sets the move, rotate
 * or zoom flag and records the start point. MouseMove applies the offset from that point and
 * advances it, and MouseUp clears all three flags. Painting goes through the Paint handler, which
 * renders only when no scan is running. Most handlers use d3d without a null check, so the
 * renderer must exist before input arrives.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRITRA
{
    public class DrawAccelerometer : UserControl
    {
        // d3d object
        public DirectXAccelerometer d3d;

        public int alpha = 128; // tranparency level of color
                
        /// <summary>
        /// Grid width.
        /// </summary>
        public int gridWidth = 10;

        /// <summary>
        /// Grid height.
        /// </summary>
        public int gridHeight = 10;

        /// <summary>
        /// Data byte array.
        /// </summary>
        public byte[] data; // grid data byte array

        /// <summary>
        /// Backbuffer to draw on.
        /// </summary>
        public Bitmap imageBMP;

        /// <summary>
        /// Mouse X position.
        /// </summary>
        public int mouseX;

        /// <summary>
        /// Grid rectangle used to define boundary.
        /// </summary>
        public Rectangle gridRect;

        /// <summary>
        /// True if currently drawing, else false.
        /// </summary>
        public static bool drawing = false;

        /// <summary>
        /// Delegate type with no arguments and no result. The constructor binds Invoke_Redraw to
        /// RefreshDraw, so holders of the delegate can trigger a repaint through it.
        /// </summary>
        public delegate void ReDrawDelegate();

        
        
        /// <summary>
        /// Invoke variable for invoking Redrawing
        /// </summary>
        public ReDrawDelegate Invoke_Redraw;




        /// <summary>
        /// True if Device is setup else false.
        /// </summary>
        public bool isDeviceSetup;


        /// <summary>
        /// Common cursors.
        /// </summary>
        TALTEREX.CustomCursors.CursorTools CurTools;
        /// <summary>
        /// Pointer position at the last applied drag step. Each drag branch in MouseMove moves it
        /// forward, so every event applies only the offset since the previous event, not since the
        /// press.
        /// </summary>
        Point PrevMousePosition;
        /// <summary>
        /// Point is a value type, so X and Y are edited on this copy and the copy is then stored
        /// back into MousePosition3D.
        /// </summary>
        Point TempDrawCscan_MouseMove;

        /// <summary>
        /// Read once when the control is created, so later changes to CScanLength do not reach this
        /// field.
        /// </summary>
        int setDeviceScanlength = TALTEREX.Common.CScanLength;

        /// <summary>
        /// Drops the current renderer and builds a new one bound to this control. It then calls the
        /// renderer's reset handler directly, with this control as sender and null arguments.
        /// </summary>
        public void ReinitialiseDevice()
        {
            d3d = null;
            d3d = new DirectXAccelerometer(this);
            d3d.OnResetDevice(this, null);
        }

        /// <summary>
        /// Whenever internal components change
        /// </summary>
        public void Refresh_Full()
        {            
            // The renderer's drawing is not reset while the initialisation flag is set.
            if (!TALTEREX.Common.StopResetingDirectXDuringInitialisation)
            {
                d3d.ResetDrawing();
            }
        }

        
        public DrawAccelerometer()
        {
            // Exceptions are swallowed, so if construction of the renderer throws, the control
            // still exists with d3d left null. Paint and Load check for null, but the input
            // handlers do not.
            try
            {

                // With UserPaint, background erasing is skipped and all drawing happens in the
                // Paint handler. ResizeRedraw is off, so resizing does not invalidate the control
                // by itself.
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.ResizeRedraw, false);
                SetStyle(ControlStyles.UserPaint, true);

                InitializeComponent();

                CurTools = new TALTEREX.CustomCursors.CursorTools();

                // Initialize the delegate.
                Invoke_Redraw = new ReDrawDelegate(RefreshDraw);
                
                // Created after InitializeComponent, with this control passed in as the renderer's
                // target.
                d3d = new DirectXAccelerometer(this);

                TALTEREX.Common.DrawCscan = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Paint function.
        /// </summary>
        public void RefreshDraw()
        {                                
            // Paints synchronously rather than queueing an invalidate.
            InvokePaint();
        }


        public void InvokePaint()
        {
            // Raises the Paint event on this control with null arguments. DrawAccelerometer_Paint
            // never reads its event arguments, so null is acceptable.
            InvokePaint(this, null);
        }
                
        private void DrawAccelerometer_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Rendering is skipped while a scan is running.
                if(!TALTEREX.Common.DoScan && d3d != null)
                    d3d.RenderOnly();
            }
            catch (Exception)
            {
            }      
        }
        public void Reset3DSelectedArea()
        {
            // Both selection rectangles are reset to 1 by 1 at the origin rather than to an empty
            // rectangle, and the area statistics start over.
            TALTEREX.Common.Selected3DAreaRectangleSurroundingObjects = new Rectangle(0, 0, 1, 1);
            TALTEREX.Common.Selected3DAreaRectangle = new Rectangle(0, 0, 1, 1);

            TALTEREX.Common.AreaStatistics = new TALTEREX.Common.Statistics();
        }
        private void DrawCscan_MouseUp(object sender, MouseEventArgs e)
        {
            // All three drag modes end on any button release, whichever button started them.
            TALTEREX.Common.MouseDownFor3DMovment_Move = false;
            TALTEREX.Common.MouseDownFor3DMovment_Rotate = false;
            TALTEREX.Common.MouseDownFor3DMovment_Zoom = false;
        }

        private void DrawCscan_MouseDown(object sender, MouseEventArgs e)
        {
            if (TALTEREX.Common.LoadingWindowStates)
                return;
            
            // Right starts rotation, left starts panning and middle starts zooming. Each case also
            // sets a cursor for the duration of the drag.
            if (e.Button == MouseButtons.Right)
            {
                TALTEREX.Common.MouseDownFor3DMovment_Rotate = true;
                Cursor.Current = CurTools._3DCursor;
            }
            if (e.Button == MouseButtons.Left)
            {
                TALTEREX.Common.MouseDownFor3DMovment_Move = true;
                Cursor.Current = Cursors.NoMove2D;
            }
            if (e.Button == MouseButtons.Middle)
            {
                TALTEREX.Common.MouseDownFor3DMovment_Zoom = true;
                Cursor.Current = Cursors.SizeNS;
            }

            // Only a drag records a starting point. Any other button just updates the shared
            // pointer position.
            if (TALTEREX.Common.MouseDownFor3DMovment_Move || TALTEREX.Common.MouseDownFor3DMovment_Rotate || TALTEREX.Common.MouseDownFor3DMovment_Zoom)
            {
                PrevMousePosition.X = e.X;
                PrevMousePosition.Y = e.Y;
            }
            else
            {
                TempDrawCscan_MouseMove = TALTEREX.Common.MousePosition3D;
                TempDrawCscan_MouseMove.X = e.X;
                TempDrawCscan_MouseMove.Y = e.Y;
                TALTEREX.Common.MousePosition3D = TempDrawCscan_MouseMove;
            }

            // Repaints at once unless data is being acquired.
            if (!TALTEREX.Common.GetDataFlag)
                InvokePaint(this, null);
        }
        public int YScrollValue = 0;
        public int XScrollValue = 0;

        private void DrawCscan_MouseMove(object sender, MouseEventArgs e)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
                return;

            if (TALTEREX.Common.LoadingWindowStates)
                return;

            // All camera changes are ignored while an animation is in progress.
            if (!TALTEREX.Common.CScan_AnimationInProgress)
            {                
                if (TALTEREX.Common.MouseDownFor3DMovment_Move)
                {
                    // Pan distance scales with the camera radius. For example, a 20 px drag gives
                    // 20 units at radius 400 and 10 units at radius 200.
                    YTemp = ((e.Y - PrevMousePosition.Y)) * (d3d.radius / (400.0f));
                    XTemp = ((e.X - PrevMousePosition.X)) * (d3d.radius / (400.0f));

                    // Horizontal panning reverses direction when phi is in [π, 2π). Vertical
                    // panning always subtracts.
                    if (d3d.phi >= 0 && d3d.phi < Math.PI)
                        d3d.X -= XTemp;
                    else
                        d3d.X += XTemp;

                    d3d.Y -= YTemp;

                    PrevMousePosition.X = e.X;
                    PrevMousePosition.Y = e.Y;
                }
                else
                {
                    // When a mode is not active, its else branch records the pointer in
                    // MousePosition3D, so it can be written up to three times in one event.
                    TempDrawCscan_MouseMove = TALTEREX.Common.MousePosition3D;
                    TempDrawCscan_MouseMove.X = e.X;
                    TempDrawCscan_MouseMove.Y = e.Y;
                    TALTEREX.Common.MousePosition3D = TempDrawCscan_MouseMove;
                }

                if (TALTEREX.Common.MouseDownFor3DMovment_Rotate)
                {
                    // Each pixel of drag turns the camera by 1/50 radian, so a 50 px horizontal
                    // drag changes phi by 1 rad.
                    d3d.theta -= ((e.Y - PrevMousePosition.Y)) / 50.0f;
                    d3d.phi -= ((e.X - PrevMousePosition.X)) / 50.0f;

                    // Phi is wrapped once per event back into [0, 2π]. For example, phi 0.1 and a
                    // 10 px rightward drag give -0.1, which becomes about 6.18. Theta is not
                    // limited.
                    if (d3d.phi > 2 * Math.PI)
                    {
                        d3d.phi -= (float)(2 * Math.PI);
                    }
                    else if (d3d.phi < 0)
                    {
                        d3d.phi += (float)(2 * Math.PI);
                    }

                    PrevMousePosition.X = e.X;
                    PrevMousePosition.Y = e.Y;
                }
                else
                {
                    TempDrawCscan_MouseMove = TALTEREX.Common.MousePosition3D;
                    TempDrawCscan_MouseMove.X = e.X;
                    TempDrawCscan_MouseMove.Y = e.Y;
                    TALTEREX.Common.MousePosition3D = TempDrawCscan_MouseMove;
                }
                if (TALTEREX.Common.MouseDownFor3DMovment_Zoom)
                {

                    try
                    {
                        // A vertical drag moves the zoom trackbar by twice the pixel offset. If
                        // the new value falls outside the trackbar's Minimum to Maximum range,
                        // TrackBar throws, the catch keeps the old value, and the zoom stays in
                        // range.
                        ZoomTemp = ((e.Y - PrevMousePosition.Y)) * 2;

                        TALTEREX.Program.ParentForm.ChildForm_CScanForm.trackBar3.Value += (int)ZoomTemp;
                    }
                    catch (Exception )
                    {
                    }

                    // The radius is read back from the trackbar, so it follows the clamped
                    // trackbar value rather than the raw drag.
                    d3d.radius = TALTEREX.Program.ParentForm.ChildForm_CScanForm.trackBar3.Value;
                    
                    // During a zoom drag, horizontal movement turns yaw at 1/50 radian per pixel.
                    d3d.yaw += (e.X - PrevMousePosition.X) / 50.0f;

                    PrevMousePosition.X = e.X;
                    PrevMousePosition.Y = e.Y;
                }
                else
                {
                    TempDrawCscan_MouseMove = TALTEREX.Common.MousePosition3D;
                    TempDrawCscan_MouseMove.X = e.X;
                    TempDrawCscan_MouseMove.Y = e.Y;
                    TALTEREX.Common.MousePosition3D = TempDrawCscan_MouseMove;
                }
                
                // The renderer receives the raw pointer position on every move, in any mode.
                d3d.MousePosition.X = e.X;
                d3d.MousePosition.Y = e.Y;
                {
                    if (!TALTEREX.Common.GetDataFlag)
                        InvokePaint(this, null);
                }
            }
        }

        private void DrawCscan_MouseLeave(object sender, EventArgs e)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
                return;
            // The position readout is hidden when the pointer leaves and shown again when it
            // enters.
            d3d.DrawPositionText = false;
        }

        private void DrawCscan_MouseEnter(object sender, EventArgs e)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation3D)
                return;
            d3d.DrawPositionText = true;            
        }

        private void DrawCscan_Load(object sender, EventArgs e)
        {

            // Draws one frame when the control loads, unless data is being acquired.
            if (!TALTEREX.Common.GetDataFlag)
            {
                if(d3d != null)
                    d3d.RenderOnly();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // One wheel notch (Delta 120) moves the radius by 30. Partial deltas below 120 in size
            // change nothing but still cause a render. The radius is not limited here.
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
            // Arrow keys are claimed as input keys, so they reach OnKeyDown instead of moving
            // focus. Masking with KeyCode makes modifier keys irrelevant.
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

            // W, S, A and D pan by 10 units. Space and Ctrl pan by 0.1. Arrow keys rotate by 0.03
            // rad, and Page Up and Page Down change the radius by 10. Unlike mouse rotation, phi
            // is not wrapped here.
            switch (e.KeyCode)
            {
                case Keys.W:
                    {
                        d3d.Y += 10;
                        break;
                    }

                case Keys.S:
                    {
                        d3d.Y -= 10;
                        break;
                    }

                case Keys.A:
                    {
                        d3d.X -= 10;
                        break;
                    }

                case Keys.D:
                    {
                        d3d.X += 10;
                        break;
                    }

                case Keys.Space:
                    {
                        d3d.Y += 0.1f;
                        break;
                    }

                case Keys.ControlKey:
                    {
                        d3d.Y -= 0.1f;
                        break;
                    }

                case Keys.Left:
                    {
                        d3d.phi += 0.03f;
                        break;
                    }

                case Keys.Right:
                    {
                        d3d.phi -= 0.03f;
                        break;
                    }

                case Keys.Up:
                    {
                        d3d.theta -= 0.03f;
                        break;
                    }

                case Keys.Down:
                    {
                        d3d.theta += 0.03f;
                        break;
                    }

                case Keys.PageDown:
                    {
                        d3d.radius += 10;
                        break;
                    }

                case Keys.PageUp:
                    {
                        d3d.radius -= 10;
                        break;
                    }
            }

            // Renders after every key press, including keys not handled above.
            d3d.RenderOnly();
        }


        private void DrawCscan3D_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Shows the context menu at the pointer. The same right press has already set the
                // rotate flag in MouseDown.
                contextMenuStrip1.Show(e.X, e.Y);
            }  
        }

        /// <summary>
        /// Scratch values for the current drag event. Each is recomputed before use.
        /// </summary>
        private float XTemp = 0;
        private float YTemp = 0;
        private float ZoomTemp = 0;

        private void DrawCscan3D_Leave(object sender, EventArgs e)
        {
            // Losing focus hides the position readout and redraws, unless data is being acquired.
            // Gaining focus shows it again without a redraw.
            d3d.DrawPositionText = false;
            if (!TALTEREX.Common.GetDataFlag)
                d3d.RenderOnly();

        }

        private void DrawCscan3D_Enter(object sender, EventArgs e)
        {
            d3d.DrawPositionText = true;            
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // contextMenuStrip1 was created inside the components container, so disposing the
            // container also disposes the menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            // DrawCscan
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.Color.Silver;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CausesValidation = false;
            this.Cursor = System.Windows.Forms.Cursors.Cross;
            this.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "DrawCscan3D";
            this.Size = new System.Drawing.Size(422, 278);
            this.Load += new System.EventHandler(this.DrawCscan_Load);
            this.MouseLeave += new System.EventHandler(this.DrawCscan_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawAccelerometer_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseMove);
            this.Leave += new System.EventHandler(this.DrawCscan3D_Leave);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DrawCscan3D_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseDown);
            this.Enter += new System.EventHandler(this.DrawCscan3D_Enter);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawCscan_MouseUp);
            this.MouseEnter += new System.EventHandler(this.DrawCscan_MouseEnter);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
