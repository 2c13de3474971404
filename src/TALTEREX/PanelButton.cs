/*
 * A user control made of one inner panel that draws an embedded image as its face and re-raises
 * the panel's mouse events as its own events. Pressing moves the panel one pixel right and down
 * from a position recorded in the constructor, and releasing moves it back, so the button looks
 * pressed. Each handler catches and discards any exception thrown by its subscribers.
 * ImageLocation selects the image, and an empty value leaves the face unpainted.
 */
using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace TALTEREX
{
    public partial class PanelButton : UserControl
    {
        /// <summary>
        /// The events pass on the sender from the panel's own event, so subscribers receive the
        /// inner panel and not this control.
        /// </summary>
        public event ButtonClick OnButtonClickEvent;
		public event ButtonDown OnButtonDownEvent;
		public event ButtonUp OnButtonUpEvent;
        public event ButtonEnter OnButtonEnter;
        public event ButtonLeave OnButtonLeave;
        public event ButtonHover OnButtonHover;

        private Point PanelOriginalPosition;
        /// <summary>
        /// Full manifest resource name looked up in the executing assembly at every paint.
        /// </summary>
        public string ImageLocation = "";

        public delegate void ButtonClick(object sender, EventArgs e);
		public delegate void ButtonDown(object sender, MouseEventArgs e);
		public delegate void ButtonUp(object sender, MouseEventArgs e);
        public delegate void ButtonEnter(object sender, EventArgs e);
        public delegate void ButtonLeave(object sender, EventArgs e);
        public delegate void ButtonHover(object sender, EventArgs e);

        public PanelButton()
        {
            InitializeComponent();
            // Read after InitializeComponent; MouseDown offsets from this point and MouseUp
            // returns to it.
            PanelOriginalPosition.X = Left;
            PanelOriginalPosition.Y = Top;
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            PaintButton(ImageLocation, panel1);
        }

        private void panel1_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                panel1.Top = PanelOriginalPosition.Y;
                panel1.Left = PanelOriginalPosition.X;
                if (OnButtonUpEvent != null) { OnButtonUpEvent(sender, e); }
            }
            catch (Exception) { }
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // A point of (0,0) becomes (1,1) while the button is held down.
                panel1.Top = PanelOriginalPosition.Y + 1;
                panel1.Left = PanelOriginalPosition.X + 1;
                if (OnButtonDownEvent != null) { OnButtonDownEvent(sender, e); }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates its own Graphics from the control rather than using the paint event's Graphics,
        /// and disposes the graphics and the stream after drawing.
        /// </summary>
        private void PaintButton(string ImageString, System.Windows.Forms.Control control)
        {
            if (ImageString == "") return;
            Graphics g = control.CreateGraphics();
            ImageAttributes ia = new ImageAttributes();
            // With a range of black to black, only pure black pixels are treated as transparent.
            ia.SetColorKey(Color.Black, Color.Black);

            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] s = assembly.GetManifestResourceNames();
            // If no resource has this name the stream is null, and Image.FromStream throws.
            Stream a_stream = assembly.GetManifestResourceStream(ImageString);

            // Covers the whole control, so the image is stretched, for example a 200x400 image
            // drawn into 46x99.
            Rectangle destRect = new Rectangle();
			destRect.Width = control.Width;
			destRect.Height = control.Height;
			destRect.X = 0;
			destRect.Y = 0;
            using (Image img = Image.FromStream(a_stream))
                g.DrawImage(img, destRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);

            g.Dispose();
            a_stream.Dispose();
        }

        private void panel1_Click(object sender, EventArgs e)
        {
            try
            {
                if (OnButtonClickEvent != null) { OnButtonClickEvent(sender, e); }
            }
            catch (Exception) { }
        }

        private void panel1_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                if (OnButtonEnter != null) { OnButtonEnter(sender, e); }
            }
            catch (Exception) { }
        }

        private void panel1_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                if (OnButtonLeave != null) { OnButtonLeave(sender, e); }
            }
            catch (Exception) { }
        }

        private void panel1_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (OnButtonHover != null) { OnButtonHover(sender, e); }
            }
            catch (Exception) { }
        }

    }
}
