/*
 * Draws an editable vertical colour scale for a C-scan display and keeps the shared colour
 * settings in Common and CommonDevices.ColourClass in step with it. The zone list in
 * CommonDevices.ColourClass.ColourZones holds each zone's start and end ratio (0 at the top, 1 at
 * the bottom) and its start and end colour. paintColours renders these zones into the off-screen
 * bitmap img, adds the threshold overlay, scale text and edge lines, then copies img to panel1.
 * Mouse handlers drag inner zone edges, pick edge colours and place the threshold, while numeric
 * controls set min, max and step. After most changes ColourScaleBitmapRefresh rebuilds the
 * 1-pixel-wide, 1024-row Common.ColourScale strip and asks the C-scan or 3D view to redraw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Threading;



namespace TALTEREX
{
	/// <summary>
	/// Most working values are fields rather than locals, so methods share them. For example,
	/// ColorBarRatio is written by the mouse and threshold paths and read by getColourThread and
	/// SetThreshold.
	/// </summary>
	public class ColourPanel : UserControl
	{
		/// <summary>
		/// Called through Control.Invoke by checkBox1_CheckedChanged and SetNewScale so that
		/// ChangeThresholdStatus runs on the control's thread. The constructor binds it.
		/// </summary>
		public delegate void ChangeThresholdDelegate(bool Enable);
		public ChangeThresholdDelegate ChangeThreshold;

        /// <summary>
        /// The constructor binds this to ResetViewThreshold, which moves the threshold back to the
        /// current colour maximum.
        /// </summary>
        public delegate void ResetViewThresholdDelegate();
        public ResetViewThresholdDelegate ResetViewThresholdDel;

        /// <summary>
        /// Colour under the pointer as last looked up by getColourThread. It only changes while a
        /// mouse button is held over panel1.
        /// </summary>
        public Color CurrentColour
        {
            get { return HoverOverColour; }
        }
            
            /// <summary>
            /// Height in pixels of the hit band around each zone edge. Integer halving gives 3, so
            /// a band runs from 3 pixels above an edge to 4 below it.
            /// </summary>
            private int regionEdgeWidth = 7;
			/// <summary>
			/// Width of the left strip that holds the threshold triangle and takes threshold drags.
			/// The colour bars start at this x.
			/// </summary>
			private int LeftSideColourBarWidth = 10;
            
			

            Font fontToUseScale = new Font("Arial", 8, FontStyle.Regular);

            /// <summary>
            /// Default colours for InitializeZones2. Zone k (0-based from the top) runs from entry
            /// k to entry k+1, so 21 entries cover the track bar's maximum of 20 divisions.
            /// changeColour writes picked colours back here, so a later rebuild keeps them at the
            /// same edge indices.
            /// </summary>
            public Color[] abstractColors = new Color[] { Color.Red, Color.Yellow, Color.Green, Color.Blue, Color.White, Color.Black, Color.Brown, Color.CadetBlue, Color.DarkMagenta, Color.DarkOrange, Color.Pink, Color.Red, Color.Yellow, Color.Green, Color.Blue, Color.White, Color.Black, Color.Brown, Color.CadetBlue, Color.DarkMagenta, Color.DarkOrange };
			
			/// <summary>
			/// Fraction of the panel width used for the colour bars and the scale line; labels use
			/// the rest. A 146-pixel panel gives 102.2 pixels.
			/// </summary>
			float ColorEdgeRatio = 0.7f;

			/// <summary>
			/// Reused by findZoneEdge for each hit band. colourSelectorGraphicsPath may point at
			/// this same object, so resetting it also clears the highlight.
			/// </summary>
			GraphicsPath gpFindZoneEdge = new GraphicsPath();

			
			/// <summary>
			/// Last pointer position on panel1. ApplyNewColourThreshold also sets it, and
			/// SetThreshold copies it to the threshold marker.
			/// </summary>
			Point CurrentMousePosition;

			
			Object panelColour_lock = new Object();
			Color HoverOverColour;

			/// <summary>
			/// Screen graphics for panel1, recreated on resize. paintColours copies img through it.
			/// </summary>
			Graphics gControl;
			/// <summary>
			/// Draws into img. Every paint goes here first, so the panel is updated with one
			/// DrawImage.
			/// </summary>
			Graphics g;

			Bitmap img;

			/// <summary>
			/// Pointer or threshold position as a fraction of the panel height. The mouse paths
			/// clamp it to 0..1; for example, Y 138 on a 277-pixel panel gives about 0.498.
			/// </summary>
			float ColorBarRatio;

		/// <summary>
		/// Worker for getColourThread, created on each hover move and joined before the zone list
		/// is edited.
		/// </summary>
		Thread t;

			HatchBrush MouseOverColourSelectionHatchBrush = new HatchBrush(HatchStyle.Wave, Color.Silver, Color.White);

			Pen MouseOverColourSelectionPen = new Pen(Color.Black);

			GraphicsPath gpCalcHandles = new GraphicsPath();
			GraphicsPath gpOuterScale = new GraphicsPath();
		/// <summary>
		/// Hit band that CalcHandles hatches. Null or empty means no edge highlight and the default
		/// cursor.
		/// </summary>
		GraphicsPath colourSelectorGraphicsPath;
			Pen ThresholdLinePen = new Pen(Color.Black, 2);
			Pen ThresholdLinePenHighlight = new Pen(Color.White, 1);

		/// <summary>
		/// Right end of the edge lines and the x at which scale labels are drawn.
		/// </summary>
		float measuringScaleWidth;
		float ColorBarWidth;

		/// <summary>
		/// Threshold marker: its tip is at the strip's right edge and its base on the panel's left
		/// edge.
		/// </summary>
		Point[] ThresholdTrianglePoints = new Point[3];


		LinearGradientBrush lgb;

		ColourGradient.ColorZone cz_InitializeZones2;
		ColourGradient.ColorZone cz2;
		RectangleF currentZoneRect;
		ColourGradient.ColorZone czStart;
		ColourGradient.ColorZone czEnd;

        
		RectangleF ThresholdIconZone;
		GraphicsPath gp_ThresholdIconZone;

		/// <summary>
		/// Index of the zone edge under the pointer, as returned by findZoneEdge. 0 is the top
		/// edge, k is the edge between zone k-1 and zone k, NumberOfColourDivisions is the bottom
		/// edge, and -1 means none.
		/// </summary>
		int currentEdge;
			
			/// <summary>
			/// Value at the pointer or threshold, which SetThreshold copies into
			/// Common.MeasurmentShowThreshold.
			/// </summary>
			decimal meaurmentTemp;
			decimal meaurmentTempAmplitude;

		ColourGradient.ColorZone czTemp;
		ColourGradient.ColorZone czTemp_minus_1;
		float czTempNewPos;
		string ColourARGBString;

		/// <summary>
		/// Latched when a left drag starts in the threshold strip, so the drag keeps moving the
		/// threshold after the pointer leaves the strip. Cleared on mouse up.
		/// </summary>
		bool WithinThresholdSelectionArea = false;

		ColourGradient.ColorZone cz1;

		/// <summary>
		/// Pixels per displayed unit of the scale range, set by drawOuterScale.
		/// </summary>
		float ScaleTextGap;
		RectangleF colZone;
		int numberLoop;
		int rectHeight;
		ColourGradient.ColorZone ColZone;
		int ColourBarHeight;
		private object ColourPaintLock = new object();
		object ChangeColour_Lock = new object();
		object thresholdLock = new object();

		GraphicsPath ThresholdTriangle;

		/// <summary>
		/// Y of the threshold triangle tip, copied from CurrentMousePosition in SetThreshold.
		/// </summary>
		Point ThresholdPositionOnPanel;

		ToolTip ToolTip_CurrentThreshold = new ToolTip();

		/// <summary>
		/// panel1 height computed in ColourPanel_Resize, never below 1.
		/// </summary>
		int HeightColourBox = 1;
        public bool ShowMeasure = true;

		/// <summary>
		/// Decimal places for measurement text: 2 for millimetres, 3 otherwise. Several methods set
		/// it before formatting.
		/// </summary>
		int dp = 2;

		private IContainer components;

		#region UserControlDesigner
		private Panel panel1;
		private Panel panel2;
		private ContextMenuStrip contextColourMenu;
		private ToolStripMenuItem changeColourToolStripMenuItem;
		private ToolStripMenuItem toolStripMenuItem1;
		private Label label6;
		public TextBoxApply textBoxApply1;
		public Label label9;
		private ToolTip toolTip1;
		public Label label1;

		public TextBoxApply textBoxApply3;
		private Panel panel4;
		private Label label13;
		private Label label15;
		private Label label12;
		private Label label7;

		public TextBoxApply textBoxApply4;
		public TextBoxApply textBoxApply5;

        public CheckBox checkBox1;
        public Panel panel3;
        public Label label5;
        private Label label3;
        private TextBoxApply textBoxApply2;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        public Label label4;
        private Label label10;
        private Label label2;
        public Label label16;
        public TrackBar trackBar1;
        private Button button1;
        private NumericUpDown numericUpDown1;
        private NumericUpDown numericUpDown2;
        private NumericUpDown numericUpDown3;
        private ToolStripMenuItem inverseColoursToolStripMenuItem;
        private Label label8;

		#endregion

		/// <summary>
		/// While Common.DoScan is true, this only raises Common.RefreshCScan. Otherwise the C-scan
		/// form, if open, gets the new range maximum and redraws, with FullRefresh passed to
		/// ReDraw_Only. Any exception is swallowed.
		/// </summary>
		public void Invoke_CScan_Redraw(bool FullRefresh)
		{

			try
			{
				if (Common.DoScan == true)
				{
					Common.RefreshCScan = true;
				}
				else
				{

					if (Program.ParentForm.ChildForm_CScanForm != null)
					{
						if (Program.ParentForm.ChildForm_CScanForm.drawCscan1 != null)
						{
							Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.SetRangeMax = Common.MeasurmentColourMax;
							Program.ParentForm.ChildForm_CScanForm.drawCscan1.ReDraw_Only(FullRefresh);

						}
					}
				}
			}
			catch (Exception e)
			{ }
		}

		/// <summary>
		/// Calls ResetDrawing(false) on the 3D view, but only when no scan is running and the 3D
		/// view exists. Errors are swallowed.
		/// </summary>
		public void Invoke_3D_Redraw()
		{
			try
			{
				if (Common.DoScan == false)
				{
					if (Program.ParentForm.ChildForm_CScanForm != null)
					{
						if (Program.ParentForm.ChildForm_CScanForm.drawCscan3D1 != null)
						{
							Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.ResetDrawing(false);
						}
					}
				}
			}
			catch (Exception e)
			{ }
		}

		/// <summary>
		/// Order matters here. InitializeComponent creates panel1, whose size sets img, and the
		/// ChangeThreshold delegate must exist before anything invokes it. InitializeZones2 with
		/// true replaces the shared ColourClass zone list with evenly spaced defaults, so building
		/// a panel resets any zones already stored there. The threshold ends at the colour maximum,
		/// ratio 1.
		/// </summary>
		public ColourPanel()
		{
			InitializeComponent();
			
			if (img != null)
				img.Dispose();

			
			img = new Bitmap(panel1.Width, panel1.Height);

			g = Graphics.FromImage(img);

			gControl = panel1.CreateGraphics();

			SizeF suggestedSize = g.MeasureString("00000", fontToUseScale);

			ColorBarWidth = panel1.Width * (panel1.Width - suggestedSize.Width);
			measuringScaleWidth = panel1.Width * (panel1.Width - suggestedSize.Width);

			ChangeThreshold = new ChangeThresholdDelegate(ChangeThresholdStatus);
            ResetViewThresholdDel = new ResetViewThresholdDelegate(ResetViewThreshold);
			
			Common.MeasurmentShowThreshold_Enabled = checkBox1.Checked;

			InitializeZones2(panel1, true);
			paintColours(panel1);
			label1.Text = "";

            UpdateMinMaxStep();
			
			 textBoxApply2.Text = Common.MeasurmentShowThreshold.ToString();
			 PreviousTextTextbox2 = textBoxApply2.Text;
             ResetViewThreshold();
		}

        /// <summary>
        /// Copies the stored colour max and min into numericUpDown2 and numericUpDown3, using 30
        /// when max is not positive. Values are clamped to each control's Minimum..Maximum before
        /// DisplayMesurment converts them, because setting Value out of range throws. Setting these
        /// values raises the ValueChanged handlers, which return at once when the converted value
        /// equals the stored one.
        /// </summary>
        public void UpdateMinMaxStep()
        {
            if (Common.MeasurmentColourMax <= 0)
            {
                Common.MeasurmentColourMax = 30;
            }

            decimal value = (decimal)Common.MeasurmentColourMax;
            if (value > numericUpDown2.Maximum) { value = numericUpDown2.Maximum; }
            if (value < numericUpDown2.Minimum) { value = numericUpDown2.Minimum; }
            numericUpDown2.Value = Utilities.DisplayMesurment(Convert.ToDecimal(value), true);

            value = (decimal)Common.MeasurmentColourMin;
            if (value > numericUpDown3.Maximum) { value = numericUpDown3.Maximum; }
            if (value < numericUpDown3.Minimum) { value = numericUpDown3.Minimum; }
            // The step box is refreshed between the two updates, and that refresh also repaints
            // the panel.
            ColourScaleDivisorUpdate();
            numericUpDown3.Value = Utilities.DisplayMesurment(Convert.ToDecimal(value), true);
        }

		/// <summary>
		/// Releases the three reusable paths and ignores any error while doing so.
		/// </summary>
		~ColourPanel()
		{
			try
			{
				gpOuterScale.Dispose();
				gpFindZoneEdge.Dispose();
				gpCalcHandles.Dispose();
			}
			catch (Exception e)
			{ }
		}


		/// <summary>
		/// With Initialize true, rebuilds the zone list from abstractColors as
		/// NumberOfColourDivisions equal bands, creating ColourClass if needed. Zones are built
		/// bottom-up and each is inserted at index 0, so the list ends top-to-bottom. With
		/// Initialize false, ratios and colours are kept and only each zone's pixel Height is
		/// recomputed for the control. Both paths update trackBar1, and any exception is swallowed.
		/// </summary>
		private void InitializeZones2(Control control, bool Initialize)
		{
			try
			{
				int i = 0;
				if (Initialize == true)
				{
					if (CommonDevices.ColourClass == null)
					{
						CommonDevices.ColourClass = new ColourGradient();
					}
					CommonDevices.ColourClass.ColourZones = new System.Collections.ArrayList();
					i = CommonDevices.ColourClass.NumberOfColourDivisions;

					while (i > 0)
					{
						if (Initialize == true)
						{
							cz_InitializeZones2.ColourStart = abstractColors[i - 1];
							cz_InitializeZones2.ColourEnd = abstractColors[i];
							cz_InitializeZones2.Height = CalcUnitPerDivision((float)CommonDevices.ColourClass.NumberOfColourDivisions, (float)control.Height);
						}
						// Example with 4 divisions on a 277-pixel control: Height is 69.25, so
						// zone i-1 starts at (i-1) × 0.25. The bands are 0–0.25, 0.25–0.5,
						// 0.5–0.75 and 0.75–1.
						cz_InitializeZones2.startRatio = (i - 1) * (cz_InitializeZones2.Height / (float)control.Height);
						if (i == CommonDevices.ColourClass.NumberOfColourDivisions)
						{
							cz_InitializeZones2.endRatio = 1;
						}
						else
						{
							ColourGradient.ColorZone cTemp = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[0];
							cz_InitializeZones2.endRatio = cTemp.startRatio;
						}


						if (Initialize == true)
						{
							CommonDevices.ColourClass.ColourZones.Insert(0, cz_InitializeZones2);
						}
						else
						{

							cz_InitializeZones2 = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[(i - 1)];
							cz_InitializeZones2 = calcZoneRegion(cz_InitializeZones2, control);
							CommonDevices.ColourClass.ColourZones.Insert((i - 1), cz_InitializeZones2);
							CommonDevices.ColourClass.ColourZones.RemoveAt(i);
						}




						i--;
					}
				}
				else
				{
					i = CommonDevices.ColourClass.NumberOfColourDivisions;
					while (i > 0)
					{

						cz_InitializeZones2.Height = CalcUnitPerDivision((float)CommonDevices.ColourClass.NumberOfColourDivisions, (float)control.Height);

						if (i == CommonDevices.ColourClass.NumberOfColourDivisions)
						{
							cz_InitializeZones2.endRatio = 1;
						}
						else
						{
							ColourGradient.ColorZone cTemp = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[0];
							cz_InitializeZones2.endRatio = cTemp.startRatio;
						}

						cz_InitializeZones2 = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[(i - 1)];
						cz_InitializeZones2 = calcZoneRegion(cz_InitializeZones2, control);

						// Replaces the stored zone in place: the updated copy is inserted at its
						// index, then the old entry, now one place later, is removed.
						CommonDevices.ColourClass.ColourZones.Insert((i - 1), cz_InitializeZones2);
						CommonDevices.ColourClass.ColourZones.RemoveAt(i);

						i--;
					}

				}
				trackBar1.Value = CommonDevices.ColourClass.NumberOfColourDivisions;
			}
			catch (Exception e)
			{ }

		}

		/// <summary>
		/// Hit-tests point e against a 7-pixel band at each zone's top edge, then at the bottom of
		/// the control, and returns the edge index or -1. Bands span x from 10 to 0.7 of the
		/// control width. Example: for a 277-pixel control with an edge at ratio 0.5, the band Y is
		/// 138.5 − 3 = 135.5, so pointer Y 136..142 hits it. On a hit the shared path becomes
		/// colourSelectorGraphicsPath for highlighting.
		/// </summary>
		int findZoneEdge(Point e, Control control)
		{
			int i = 0;
			currentZoneRect = new RectangleF();
					currentZoneRect.X = LeftSideColourBarWidth;
					currentZoneRect.Height = regionEdgeWidth;
					currentZoneRect.Width = ((float)(control.Width) * ColorEdgeRatio) - LeftSideColourBarWidth;
			gpFindZoneEdge.Reset();
			for (i = 0; i < CommonDevices.ColourClass.NumberOfColourDivisions; i++)
			{
				cz2 = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[i];
				cz2 = calcZoneRegion(cz2, control);


				currentZoneRect.Y = (cz2.startRatio * control.Height) - (regionEdgeWidth / 2);
				gpFindZoneEdge.AddRectangle(currentZoneRect);


				if (gpFindZoneEdge.IsVisible(e.X, e.Y) == true)
				{
					colourSelectorGraphicsPath = gpFindZoneEdge;
					return i;
				}
				gpFindZoneEdge.Reset();

			}

			currentZoneRect.Y = (control.Height) - (regionEdgeWidth / 2);
			gpFindZoneEdge.AddRectangle(currentZoneRect);
			if (gpFindZoneEdge.IsVisible(e.X, e.Y) == true)
			{
				colourSelectorGraphicsPath = gpFindZoneEdge;
				return CommonDevices.ColourClass.NumberOfColourDivisions;
			}

			// No edge was hit, so any highlight path left from an earlier hit is emptied.
			try
			{
				if (this.colourSelectorGraphicsPath != null)
				{
					if (this.colourSelectorGraphicsPath.PointCount > 0)
					{
						this.colourSelectorGraphicsPath.Reset();
					}
				}
			}
			catch (Exception e1)
			{ }

			return -1;
		}

		/// <summary>
		/// Sets the colour at one edge. Edge 0 changes only the top zone's start colour, and the
		/// last edge changes only the bottom zone's end colour. An inner edge changes the end of
		/// the zone above and the start of the zone below, so the gradient stays continuous across
		/// it. The colour is also stored in abstractColors at the same index.
		/// </summary>
		void changeColour(int currentEdge, Color newColour)
		{
			if (currentEdge == 0)
			{
				czStart = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge];
				czStart.ColourStart = newColour;
				// Writes the edited zone back: it is inserted at its index, then the old entry,
				// now one place later, is removed.
				CommonDevices.ColourClass.ColourZones.Insert(currentEdge, czStart);
				CommonDevices.ColourClass.ColourZones.RemoveAt(currentEdge + 1);
			}
			else if ((currentEdge > 0) && (currentEdge < CommonDevices.ColourClass.NumberOfColourDivisions))
			{

				czEnd = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge - 1];
				czStart = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge];
				czEnd.ColourEnd = newColour;
				czStart.ColourStart = newColour;
				// This order keeps indices valid. The lower zone is replaced first, then the upper
				// one, and each RemoveAt targets the old entry that its own Insert pushed down.
				CommonDevices.ColourClass.ColourZones.Insert(currentEdge, czStart);
				CommonDevices.ColourClass.ColourZones.RemoveAt(currentEdge + 1);
				CommonDevices.ColourClass.ColourZones.Insert(currentEdge - 1, czEnd);
				CommonDevices.ColourClass.ColourZones.RemoveAt(currentEdge);

			}
			else
			{
				czEnd = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge - 1];
				czEnd.ColourEnd = newColour;
				CommonDevices.ColourClass.ColourZones.Insert(currentEdge - 1, czEnd);
				CommonDevices.ColourClass.ColourZones.RemoveAt(currentEdge);

			}
			abstractColors[currentEdge] = newColour;
		}


/// <summary>
/// Returns the colour at an edge, using the same numbering as changeColour. An inner edge reports
/// the end colour of the zone above it.
/// </summary>
Color currentColour(int currentEdge)
		{
			if (currentEdge == 0)
			{
				czStart = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge];
				return (czStart.ColourStart);
			}
			else if ((currentEdge > 0) && (currentEdge < CommonDevices.ColourClass.NumberOfColourDivisions))
			{

				czEnd = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge - 1];
				czStart = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge];

				return (czEnd.ColourEnd);

			}
			else
			{
				czEnd = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge - 1];
				return (czEnd.ColourEnd);

			}
		}

        private void panel1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// Complements red, green and blue and makes the colour opaque. For example, (200, 30, 0)
        /// becomes (55, 225, 255).
        /// </summary>
        private Color Invert(Color aColor)
        {
            int r = 255 - aColor.R;
            int g = 255 - aColor.G;
            int b = 255 - aColor.B;
            return Color.FromArgb(r, g, b);
        }
	
		/// <summary>
		/// Text colour for label1 that contrasts with the hovered colour, which panel2 shows behind
		/// it.
		/// </summary>
		private Color ChangeBackground(Color aColor)
		{
			return (Invert(aColor));
		}



		/// <summary>
		/// Shows the threshold value in a tooltip while CurrentMousePosition is inside the left
		/// strip (full height, 10 pixels wide), and hides it otherwise. The value is
		/// MeasurmentShowThresholdRatio × MeasurmentColourMax, rounded to 2 places for millimetres
		/// and 3 otherwise. For example, 0.4 × 30 shows 12.
		/// </summary>
		void ShowToolTipThreshold()
		{

			ThresholdIconZone = new RectangleF();
			ThresholdIconZone.Height = panel1.Height;
			ThresholdIconZone.X = 0;
			ThresholdIconZone.Y = 0;
			ThresholdIconZone.Width = LeftSideColourBarWidth;

			gp_ThresholdIconZone = new GraphicsPath();
			gp_ThresholdIconZone.AddRectangle(ThresholdIconZone);
			gp_ThresholdIconZone.CloseAllFigures();

			if (gp_ThresholdIconZone.IsVisible(CurrentMousePosition) == true)
			{
				ToolTip_CurrentThreshold.InitialDelay = 0;
				ToolTip_CurrentThreshold.ReshowDelay = 0;
				ToolTip_CurrentThreshold.UseAnimation = true;
				ToolTip_CurrentThreshold.UseFading = true;

                if (Common.MeasurmentDisplayType == Common.Measurment.Millimeters)
                {
                    dp = 2;
                }
                else
                {
                    dp = 3;
                }

				ToolTip_CurrentThreshold.Show("Current threshold = " + System.Math.Round((decimal)(Common.MeasurmentShowThresholdRatio * Common.MeasurmentColourMax), dp).ToString() + " " + Common.MeasurmentCurrentString, this, CurrentMousePosition);

			}
			else
			{
				ToolTip_CurrentThreshold.Hide(this);
				
			}
		}

		/// <summary>
		/// Pushes the stored min and max into the C-scan range control, both as range limits and,
		/// after ConvertMesurmentToMM, as the selected minimum and maximum. It then resizes the
		/// control and recomputes its statistics. Does nothing when the C-scan form is not open.
		/// </summary>
		public void UpdateCScanStatistics()
		{
			if (Program.ParentForm.ChildForm_CScanForm != null)
			{

				Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.SetRangeMin = Common.MeasurmentColourMin;
				Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.SetRangeMax = Common.MeasurmentColourMax;

				Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.SetNewMinimum((float)Utilities.ConvertMesurmentToMM(Common.MeasurmentColourMin, false));
				Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.SetNewMaximum((float)Utilities.ConvertMesurmentToMM(Common.MeasurmentColourMax, false));

				Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.ResizeControl();

				Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.UpdateStatistics();
			}
		}



		/// <summary>
		/// Handles two modes. A left drag that starts in the threshold strip moves the threshold.
		/// Otherwise, when not capturing, the pointer either drags an inner zone edge (if MouseDown
		/// latched OverEdge) or is hit-tested for edge highlighting. In both cases label1 shows
		/// either the value and percentage at the pointer or the hovered colour's ARGB. Exceptions
		/// are swallowed.
		/// </summary>
		private void panel1_MouseMove(object sender, MouseEventArgs e)
		{

			try
			{

				if (e.Button == MouseButtons.Left)
				{
					if ((e.X <= LeftSideColourBarWidth) || WithinThresholdSelectionArea == true)
					{
						CurrentMousePosition.X = e.X;
						CurrentMousePosition.Y = e.Y;

						WithinThresholdSelectionArea = true;

						// The ratio comes from pointer Y and is clamped because a drag can leave
						// the panel. For example, Y −20 gives 0, and Y 300 on a 277-pixel panel
						// gives 1.
						ColorBarRatio = (float)e.Y / (float)panel1.Height;
						if (ColorBarRatio < 0)
						{
							ColorBarRatio = 0;
						}
						if (ColorBarRatio > 1)
						{
							ColorBarRatio = 1;
						}
						// This threshold value ignores the colour minimum: ratio 0.5 with max 30
						// gives 15.00.
						meaurmentTemp = Math.Round((decimal)ColorBarRatio * (decimal)Common.MeasurmentColourMax, 2);
						SetThreshold(false);
						
						return;
					}
				}


				if (Common.Capturing == false)
				{

					CurrentMousePosition.X = e.X;
					CurrentMousePosition.Y = e.Y;
					ColorBarRatio = (float)e.Y / (float)panel1.Height;
					if (ColorBarRatio < 0)
					{
						ColorBarRatio = 0;
					}
					if (ColorBarRatio > 1)
					{
						ColorBarRatio = 1;
					}

					// The colour lookup runs on a separate thread that is only started when a
					// button is down. It is joined straight away, so the zone list is not
					// changed below while the lookup reads it.
					t = new System.Threading.Thread(new System.Threading.ThreadStart(getColourThread));
					t.Name = "getColourThread";
					t.Priority = ThreadPriority.Lowest;
					if (e.Button != MouseButtons.None)
					{
						t.Start();
						t.Join();
					}
					colourSelectorGraphicsPath = null;
					// Only inner edges move. The outer edges 0 and NumberOfColourDivisions stay at
					// 0 and 1, though the panel is still refreshed.
					if ((OverEdge == true) && (currentEdge != -1))
					{
						if ((currentEdge > 0) && (currentEdge < CommonDevices.ColourClass.NumberOfColourDivisions))
						{
							czTempNewPos = (float)CurrentMousePosition.Y / (float)panel1.Height;
							czTemp = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge];
							czTemp_minus_1 = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[currentEdge - 1];
							// The new position is clamped between the top of the zone above and
							// the bottom of the zone below, so neither zone gets a negative span.
							// For example, zones 0.25–0.5 and 0.5–0.75 let the shared edge move
							// within 0.25..0.75.
							if (czTempNewPos <= czTemp_minus_1.startRatio)
							{
								czTempNewPos = czTemp_minus_1.startRatio;
							} if (czTempNewPos >= czTemp.endRatio)
							{
								czTempNewPos = czTemp.endRatio;
							}
							// Both zones sharing the edge are updated, so the list stays
							// contiguous.
							czTemp.startRatio = czTempNewPos;
							CommonDevices.ColourClass.ColourZones[currentEdge] = czTemp;

							czTemp_minus_1.endRatio = czTempNewPos;
							CommonDevices.ColourClass.ColourZones[currentEdge - 1] = czTemp_minus_1;

						}

						// Recomputes pixel heights from the new ratios, then rebuilds the lookup
						// strip and asks the C-scan to redraw.
						InitializeZones2(panel1, false);
                        ColourScaleBitmapRefresh(true);
					}
					else
					{
						// Not dragging, so the edge under the pointer is hit-tested for
						// highlighting.
						currentEdge = findZoneEdge(CurrentMousePosition, panel1);
					}

					paintColours(panel1);

					// Waits at most 1 ms more for the lookup thread started above.
					if (e.Button != MouseButtons.None)
					{
						t.Join(1);
					}

					

					panel2.BackColor = HoverOverColour;

					label1.ForeColor = ChangeBackground(HoverOverColour);

					// Value at the pointer across the min..max range. For example, ratio 0.5 with
					// min 0 and max 30 gives 15 if the converted minimum is 0. The percentage is
					// ratio × 100 to one place, 50.0 here.
					meaurmentTemp = (decimal)Math.Round(((decimal)ColorBarRatio * ((decimal)Common.MeasurmentColourMax - (decimal)Common.MeasurmentColourMin)) + Utilities.ConvertMesurmentToMM((object)(decimal)Common.MeasurmentColourMin, false), 2);
					meaurmentTempAmplitude = Math.Round((decimal)(ColorBarRatio * 100), 1);
					ColourARGBString = "A:" + (HoverOverColour.A).ToString() + " R:" + (HoverOverColour.R).ToString() + " G:" + (HoverOverColour.G).ToString() + " B:" + (HoverOverColour.B).ToString();
                    if (ShowMeasure == true)
                    {
                        if (Common.MeasurmentDisplayType == Common.Measurment.Millimeters)
                        {
                            dp = 2;
                        }
                        else
                        {
                            dp = 3;
                        }
                        label1.Text = Utilities.DisplayMesurment(meaurmentTemp, true) + " " + Common.MeasurmentCurrentString + " | " + meaurmentTempAmplitude + " %";
                    }
                    else
                    {
                        label1.Text = ColourARGBString;
                    }

					
				}



			}
			catch (Exception ee)
			{ }

		}

		/// <summary>
		/// Rebuilds Common.ColourScale as a 1-pixel-wide, 1024-row strip of the current zones and
		/// threshold. ChangeColour_Lock keeps two rebuilds from overlapping. The C-scan redraw
		/// request is skipped while a scan is drawing the C-scan, when ReDrawCScan is false, or
		/// while Common.GetDataFlag is set.
		/// </summary>
		public void ColourScaleBitmapRefresh(bool ReDrawCScan)
		{
			lock (ChangeColour_Lock)
			{
				Common.ColourScale = DrawScaleBitmap(1024, 1);
				if (Common.DoScan == true)
				{
					if (Common.Currently_DrawCscan)
					{
						return;
					}
				}

				if (ReDrawCScan == true)
				{
					if(Common.GetDataFlag== false)
						Invoke_CScan_Redraw(false);

				}
			}
		}

		/// <summary>
		/// Runs on the worker thread from panel1_MouseMove and reads ColorBarRatio as it was set
		/// before the thread started.
		/// </summary>
		private void getColourThread()
		{
			HoverOverColour = CommonDevices.ColourClass.getColourValue(ColorBarRatio);
		}

		/// <summary>
		/// Draws a black line across the bars at every zone's top edge, skipping indices past the
		/// list's count. If colourSelectorGraphicsPath is set, it is hatched and the cursor
		/// switches to up-down. Unlike the other drawing paths, an exception here is shown in a
		/// message box.
		/// </summary>
		void CalcHandles(Control control)
		{
			try
			{

				int i = 0;
			
				for (i = 0; i < CommonDevices.ColourClass.NumberOfColourDivisions; i++)
				{
					if (i < CommonDevices.ColourClass.ColourZones.Count)
					{
						cz1 = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[i];
						gpCalcHandles.AddLine(LeftSideColourBarWidth, cz1.startRatio * control.Height, measuringScaleWidth, cz1.startRatio * control.Height);
						g.DrawPath(Pens.Black, gpCalcHandles);
						gpCalcHandles.Reset();
					}
				}

				if(colourSelectorGraphicsPath != null)
				{
					g.FillPath(this.MouseOverColourSelectionHatchBrush,colourSelectorGraphicsPath);
					g.DrawPath(this.MouseOverColourSelectionPen,colourSelectorGraphicsPath);
					Cursor.Current = Cursors.SizeNS;
				}
				else
				{
					Cursor.Current = Cursors.Default;
				}
			}
			catch (Exception e) { MessageBox.Show(e.ToString()); }




		}


		/// <summary>
		/// Draws the scale bracket: top line, right side at measuringScaleWidth, and bottom line.
		/// It also draws the minimum and maximum labels with the unit, intermediate labels every
		/// Common.ColourScaleDivisor, and 0% and 100% at the right edge. ScaleTextGap turns a
		/// displayed value into pixels from the top. Exceptions are swallowed.
		/// </summary>
		void drawOuterScale(Control control)
		{
			try
			{
				int x = 0;
				int y = 0;
				int x2 = (int)measuringScaleWidth;
				int y2 = control.Height;

				gpOuterScale.AddLine(x, y, x2, y);
				gpOuterScale.AddLine(x2, y, x2, y2);
				gpOuterScale.AddLine(x2, y2, x, y2);
				g.DrawPath(Pens.Black, gpOuterScale);
				gpOuterScale.Reset();


				// Example: a height of 277 with a displayed range of 30 gives about 9.23 pixels
				// per unit.
				ScaleTextGap = (float)control.Height / (float)Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMax - Common.MeasurmentColourMin),false);

				string text = Common.MeasurmentColourMin.ToString();

                if (Common.MeasurmentDisplayType == Common.Measurment.Millimeters)
                {
                    dp = 2;
                }
                else
                {
                    dp = 3;
                }
				float f = (float)Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMin), false);
                g.DrawString(Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMin), true).ToString() + " " + Common.MeasurmentCurrentString, fontToUseScale, Brushes.Black, x2, y);
                g.DrawString("0%", fontToUseScale, Brushes.Black, this.Width - g.MeasureString("0%", fontToUseScale).Width, y + fontToUseScale.Height);


                //Draw increment points
				float step = (float)Utilities.DisplayMesurment(Convert.ToDecimal(Common.ColourScaleDivisor), false);
				float trueMax = (float)Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMax), false);
				string passStr;

				// In millimetre mode the loop skips values within 0.4 of the maximum. For example,
				// range 0–30 with step 10 labels 10 and 20, and 30 comes from the maximum label
				// drawn after the loop.
				float custHeightGap = 0;
                if (Common.MeasurmentDisplayType == Common.Measurment.Millimeters)
                {
                    custHeightGap = (float)0.4;
                }
                else
                {
                    custHeightGap = (float)0.0;
                }
				for (float i = f + step; i <= trueMax - custHeightGap; i += step)
				{
					if (i != 0.0f)
					{
						passStr = string.Format("{0:0.###}", i);

						// Each label is centred on its value: (i − f) × ScaleTextGap from the top,
						// minus half the font height.
						g.DrawString(passStr, fontToUseScale, Brushes.Black, x2, y + (i - f) * ScaleTextGap - (fontToUseScale.Height / 2));
					}
				}

				// The maximum label sits one font height above the bottom line, and 100% sits one
				// font height higher again.
				g.DrawString(Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMax), true).ToString(), fontToUseScale, Brushes.Black, x2, y + (trueMax - f) * ScaleTextGap - fontToUseScale.Height);
                g.DrawString("100%", fontToUseScale, Brushes.Black, this.Width - g.MeasureString("100%", fontToUseScale).Width, y + (trueMax - f) * ScaleTextGap - (2*fontToUseScale.Height));


			}
			catch
			{
			}
		}


		/// <summary>
		/// Builds a lookup strip of the given size. Each zone's gradient is drawn from the last
		/// zone up to the first. Each zone overruns its end by about two rows, and because it is
		/// drawn after the zone below, it covers that zone's first rows. The threshold whitening is
		/// applied last. An exception returns the bitmap as drawn so far.
		/// </summary>
		private Bitmap DrawScaleBitmap(int Height, int Width)
		{
			Bitmap bmp = new Bitmap(Width, Height);
			try
			{

				Graphics g2;

				g2 = Graphics.FromImage(bmp);

				ColourBarHeight = Height;

				rectHeight = CalcUnitPerDivision(CommonDevices.ColourClass.NumberOfColourDivisions, ColourBarHeight);
				colZone.Width = Width;
				colZone.X = 0;

				for (numberLoop = CommonDevices.ColourClass.NumberOfColourDivisions - 1; numberLoop >= 0; numberLoop--)
				{
					ColZone = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[numberLoop];
					// Y is rounded to a whole row using midpoint-to-even rounding. A zone starting
					// at ratio 0.25 of 1024 rows gives 255.5, which rounds to 256, and its height
					// is 257 rounded plus 1, or 258 rows.
					colZone.Y = ((ColZone.startRatio * ColourBarHeight)) + ((float)Height - (float)ColourBarHeight) / 2.0f - 0.5f;
                    colZone.Y = (float)Math.Round(colZone.Y, 0);

                    decimal value = (decimal)(((ColZone.endRatio - ColZone.startRatio) * ColourBarHeight) + 1);
                    colZone.Height = (float)Math.Round(value, 0);

                    colZone.Height += 1;


					// An angle of 90 runs the gradient downward, from ColourStart at the top to
					// ColourEnd at the bottom.
					lgb = new LinearGradientBrush(colZone, ColZone.ColourStart, ColZone.ColourEnd, 90F);
					g2.FillRectangle(lgb, colZone);

					lgb.Dispose();

				}

                AddColourThreshold(g2, Width, Height);

				g2.Dispose();
			}
			catch (Exception e)
			{ }


			return (bmp);
		}

        /// <summary>
        /// When the threshold is on, whitens everything from the threshold row down, plus 2 extra
        /// rows. For example, ratio 0.6 on 277 rows starts at row 166 and is 112 rows tall. At
        /// ratio 1 the fill starts at the bottom, so nothing visible changes.
        /// </summary>
        void AddColourThreshold(Graphics g, int width, int height)
        {
            if (Common.MeasurmentShowThreshold_Enabled == true)
            {
                g.FillRectangle(Brushes.White, new Rectangle(0, (int)(Common.MeasurmentShowThresholdRatio * height), width, (int)((1 - Common.MeasurmentShowThresholdRatio) * height+2)));
            }
        }

		/// <summary>
		/// Full redraw into img, then one copy to the screen. Steps: clear, draw each zone's
		/// gradient between x 10 and ColorBarWidth, apply the threshold whitening, draw scale text
		/// and edge lines, add the threshold triangle, then copy. Each rectangle starts one pixel
		/// above its zone and is two pixels taller, so neighbouring gradients meet without gaps. g,
		/// img and gControl must already match panel1's size.
		/// </summary>
		private void paintColours(Control control)
		{
			g.Clear(panel1.BackColor);
			colZone = new RectangleF();
			numberLoop = 0;

			ColourBarHeight = control.Height;
			rectHeight = CalcUnitPerDivision(CommonDevices.ColourClass.NumberOfColourDivisions, ColourBarHeight);
			colZone.Width = ColorBarWidth - LeftSideColourBarWidth;
			colZone.X = LeftSideColourBarWidth;


			for (numberLoop = CommonDevices.ColourClass.NumberOfColourDivisions - 1; numberLoop >= 0; numberLoop--)
			{

				try
				{
					ColZone = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[numberLoop];

					colZone.Y = ((ColZone.startRatio * ColourBarHeight) - 1) + (control.Height - ((ColourBarHeight))) / 2.0f;
					colZone.Height = ((ColZone.endRatio - ColZone.startRatio) * ColourBarHeight) +2;

					lgb = new LinearGradientBrush(colZone, ColZone.ColourStart, ColZone.ColourEnd, 90F);
					g.FillRectangle(lgb, colZone);

					lgb.Dispose();
					
				}
				catch (Exception e)
				{ }
			}


			AddColourThreshold(g, (int)ColorBarWidth, ColourBarHeight);

			drawOuterScale(control);
			CalcHandles(control);

			try
			{
				if (Common.MeasurmentShowThreshold_Enabled == true)
				{
					ThresholdTrianglePoints[0].X = LeftSideColourBarWidth;
					ThresholdTrianglePoints[0].Y = ThresholdPositionOnPanel.Y;
					ThresholdTrianglePoints[1].X = 0;
					// The triangle's half-height is LeftSideColourBarWidth / 2 = 5, so the marker
					// is 10 pixels tall.
					ThresholdTrianglePoints[1].Y = ThresholdPositionOnPanel.Y - LeftSideColourBarWidth / 2;
					ThresholdTrianglePoints[2].X = 0;
					ThresholdTrianglePoints[2].Y = ThresholdPositionOnPanel.Y + LeftSideColourBarWidth / 2;

					ThresholdTriangle = new GraphicsPath();
					ThresholdTriangle.AddPolygon(ThresholdTrianglePoints);
					ThresholdTriangle.CloseFigure();
					g.FillPath(Brushes.Black, ThresholdTriangle);
					ThresholdTriangle.Dispose();
				}
			}
			catch { }
			try
			{
				gControl.DrawImage(img, 0, 0);

			}
			catch { }
		}

		/// <summary>
		/// Saves the last painted img, the scale as drawn on screen, in the given format.
		/// Exceptions from Save reach the caller.
		/// </summary>
		public void ScreenToBitmap(String filename, ImageFormat IFF)
		{
			img.Save(filename, IFF);

		}

		 /// <summary>
		 /// Returns the zone with Height set to its span in pixels; for example, 0.25–0.5 on 277
		 /// pixels gives 69.25. The caller must store the returned value.
		 /// </summary>
		 ColourGradient.ColorZone calcZoneRegion(ColourGradient.ColorZone cz, Control control)
		{
			cz.Height = (cz.endRatio - cz.startRatio) * control.Height;
			return cz;
		}

		/// <summary>
		/// The integer variant truncates: 1024 rows over 3 divisions gives 341.
		/// </summary>
		int CalcUnitPerDivision(int NumberDivisions, int Height)
		{
			return ((int)((float)Height / (float)NumberDivisions));
		}

		float CalcUnitPerDivision(float NumberDivisions, float Height)
		{
			return Height / NumberDivisions;
		}

		#region UserControl Events


		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				paintColours(panel1);
			}
			catch (Exception ee)
			{ }
		}

		/// <summary>
		/// Keeps the off-screen bitmap and graphics matching panel1. The panel is forced to at
		/// least 1×1 because a Bitmap cannot have a zero size. Bar and scale widths end up at 0.7
		/// of the width, and the threshold marker is moved for the new height before repainting.
		/// </summary>
		private void panel1_Resize(object sender, EventArgs e)
		{
			try
			{

				SizeF suggestedSize = g.MeasureString("00000", fontToUseScale);
				ColorBarWidth = panel1.Width * (panel1.Width - suggestedSize.Width);
				measuringScaleWidth = panel1.Width * (panel1.Width - suggestedSize.Width);
				if (panel1.Width <= 0)
				{
					panel1.Width = 1;
				}
				if (panel1.Height <= 0)
				{
					panel1.Height = 1;
				}


				ColorBarWidth = panel1.Width * (ColorEdgeRatio);
				measuringScaleWidth = panel1.Width * (ColorEdgeRatio);

				ApplyNewColourThreshold(false);

				// The old bitmap is disposed before a new one of the new size replaces it, and g
				// and gControl are recreated to match.
				if (img != null)
					img.Dispose();


				img = new Bitmap(panel1.Width, panel1.Height);
				gControl = panel1.CreateGraphics();
				g = Graphics.FromImage(img);

				InitializeZones2(panel1, false);
				paintColours(panel1);

			}
			catch (Exception ee1)
			{ }
		}

		/// <summary>
		/// Rebuilds evenly spaced zones for the slider's division count and marks the colour preset
		/// selector as Default. It then redraws the panel, the lookup strip and both views.
		/// </summary>
		private void trackBar1_Scroll(object sender, EventArgs e)
		{
			Program.ParentForm.ChildForm_ColourForm.comboBox_colourSelect.Text = "Default";
			CommonDevices.ColourClass.NumberOfColourDivisions = trackBar1.Value;
			InitializeZones2(panel1, true);
			paintColours(panel1);
			ColourScaleBitmapRefresh(true);

			Invoke_CScan_Redraw(false);
			Invoke_3D_Redraw();
			Cursor.Current = Cursors.Default;
		}

		

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void textBox1_KeyUp(object sender, KeyEventArgs e)
		{

		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{

		}

		public String PreviousTextTextbox1;
		double colourRangeTemp;

		/// <summary>
		/// Applies a new colour range to the controls and drawings. For a non-amplitude gate, the
		/// entry after CurrentCScanLayer_2D in Common.GateList, min, max and step get 1 place and
		/// 0.1 increments in millimetres, or 3 places and 0.01 in inches. For an amplitude gate,
		/// the C-scan range control is capped at 100 and the step maximum is raised to 400. The
		/// panel and lookup strip are then redrawn and ChangeThreshold is invoked. On any
		/// exception, textBoxApply1 is restored from PreviousTextTextbox1.
		/// </summary>
		public void SetNewScale()
		{
			try
			{
                if (Common.GateList[Common.CurrentCScanLayer_2D+1].GateType != GateType.Amplitude)
                {
                    switch (Common.MeasurmentDisplayType)
                    {
                        case Common.Measurment.Millimeters:
                            numericUpDown1.DecimalPlaces = 1;
                            numericUpDown2.DecimalPlaces = 1;
                            numericUpDown3.DecimalPlaces = 1;
                            numericUpDown1.Increment = new decimal(1, 0, 0, false, 1);
                            numericUpDown2.Increment = new decimal(1, 0, 0, false, 1);
                            numericUpDown3.Increment = new decimal(1, 0, 0, false, 1);
                            break;


                        case Common.Measurment.Inches:
                            numericUpDown1.DecimalPlaces = 3;
                            numericUpDown2.DecimalPlaces = 3;
                            numericUpDown3.DecimalPlaces = 3;
                            numericUpDown1.Increment = new decimal(1, 0, 0, false, 2);
                            numericUpDown2.Increment = new decimal(1, 0, 0, false, 2);
                            numericUpDown3.Increment = new decimal(1, 0, 0, false, 2);
                            break;


                        default:
                            break;
                    }
                    numericUpDown3.Text = Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMin), true).ToString();
                    numericUpDown2.Text = Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentColourMax), true).ToString();
                }
                else
                {
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.SetRangeMax = 100;
                        Program.ParentForm.ChildForm_CScanForm.minMaxThresholdControl1.ResizeControl();
                    }
                    numericUpDown1.Maximum = 400;
                }

				PreviousTextTextbox1 = textBoxApply1.Text;
				paintColours(panel1);
				ColourScaleBitmapRefresh(false);

				IntPtr h;

				// Reading Handle creates the window handle if needed, which Control.Invoke
				// requires.
				h = this.Handle;

				this.Invoke(ChangeThreshold, checkBox1.Checked);
			}
			catch (Exception ee) { textBoxApply1.Text = Utilities.DisplayMesurment(Convert.ToDecimal(PreviousTextTextbox1), true).ToString(); }
		}

		/// <summary>
		/// On Enter, takes textBoxApply1 as the new colour maximum, with a floor of 1, and
		/// rescales.
		/// </summary>
		private void textBoxApply1_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				colourRangeTemp = (double)Utilities.ConvertMesurmentToMM(Convert.ToDouble(textBoxApply1.Text), false);
				if (colourRangeTemp <= 0)
				{
					colourRangeTemp = 1;
				}
				Common.MeasurmentColourMax = colourRangeTemp;
				SetNewScale();
			}
		}

        /// <summary>
        /// Moves the threshold to the colour maximum, which gives ratio 1, and redraws.
        /// </summary>
        void ResetViewThreshold()
        {
            Common.MeasurmentShowThreshold = Common.MeasurmentColourMax;
                   PreviousTextTextbox2 = Common.MeasurmentShowThreshold.ToString();
                   ApplyNewColourThreshold(true);
        }

		String PreviousTextTextbox2;
		/// <summary>
		/// On Enter, parses the threshold, converts it with ConvertMesurmentToMM, raises negatives
		/// to 0 and applies it. Parse errors are swallowed and leave the stored threshold
		/// unchanged.
		/// </summary>
		private void textBoxApply2_KeyUp(object sender, KeyEventArgs e)
		{
           

			if (e.KeyCode == Keys.Return)
			{
				try
				{
					Common.MeasurmentShowThreshold = (double)Utilities.ConvertMesurmentToMM(Convert.ToDouble(textBoxApply2.Text), true);
					if (Common.MeasurmentShowThreshold < 0)
					{
						Common.MeasurmentShowThreshold = 0;
					}

					ApplyNewColourThreshold(true);

					PreviousTextTextbox2 = Common.MeasurmentShowThreshold.ToString();

					Cursor.Current = Cursors.Default;
				}
				catch (Exception e1)
				{ }
			}
		}

		/// <summary>
		/// Turns the stored threshold into a ratio of |max|, capped at 1, and into the matching
		/// pixel row, then places the marker through SetThreshold. Example: threshold 12 and max 30
		/// on a 277-pixel panel give 0.4 and row 110. A threshold above max is drawn at the bottom
		/// and stored back as max.
		/// </summary>
		public void ApplyNewColourThreshold(bool Redraw)
		{
			try
			{
				ColorBarRatio = (float)(Common.MeasurmentShowThreshold / System.Math.Abs(Common.MeasurmentColourMax));
				if (ColorBarRatio > 1)
				{
					ColorBarRatio = 1;
				}

				meaurmentTemp = Math.Round((decimal)(ColorBarRatio * (float)System.Math.Abs(Common.MeasurmentColourMax)), 2);
				CurrentMousePosition.Y = (int)(panel1.Height * ColorBarRatio);

				SetThreshold(Redraw);
			}
			catch (Exception e1)
			{ }
		}

		/// <summary>
		/// Enables or disables the threshold settings and the shared flag. It then redraws the
		/// views for the current mode (both views for an unknown mode) and repaints the panel.
		/// </summary>
		void ChangeThresholdStatus(bool Enable)
		{
			if (Enable == true)
			{
				panel3.Enabled = true;
				Common.MeasurmentShowThreshold_Enabled = true;
			}
			else
			{
				panel3.Enabled = false;
				Common.MeasurmentShowThreshold_Enabled = false;
			}

			switch (Common.CscanViewModeCurrent)
			{
				case Common.CScanViewMode._2D:
					Invoke_CScan_Redraw(true);
					break;

				case Common.CScanViewMode._3D:
					Invoke_3D_Redraw();
					break;

				case Common.CScanViewMode._2D_and_3D:
					Invoke_CScan_Redraw(true);
					Invoke_3D_Redraw();
					break;

				default:
					Invoke_CScan_Redraw(true);
					Invoke_3D_Redraw();
					break;
			}

			paintColours(panel1);
		}

		double colourRangeTempMax;
		double colourRangeTempMin;

		private void textBoxApply2_TextChanged(object sender, EventArgs e)
		{

		}

		private void label2_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// On slider release, the 3D view is refreshed unless only the 2D view is shown. Dragging
		/// refreshes only the panel, the lookup strip and the 2D C-scan.
		/// </summary>
		private void trackBar1_MouseUp(object sender, MouseEventArgs e)
		{
			if (Common.CscanViewModeCurrent != Common.CScanViewMode._2D)
			{
				Invoke_3D_Redraw();
			}
			Cursor.Current = Cursors.Default;
		}


		#endregion

		private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
		{

		}

		/// <summary>
		/// Fits panel1 between its own top and the tab control; for example, tabs at 296 and the
		/// panel at 21 give 275. The floor of 1 keeps the bitmap size valid.
		/// </summary>
		private void ColourPanel_Resize(object sender, EventArgs e)
		{
			HeightColourBox = tabControl1.Top - panel1.Top;
			if (HeightColourBox < 1)
			{
				HeightColourBox = 1;
			}
			panel1.Height = HeightColourBox;

		}

		/// <summary>
		/// Toggles label1 between the value at the pointer and the hovered colour's ARGB. The value
		/// text here omits the percentage that MouseMove shows.
		/// </summary>
		private void label1_Click(object sender, EventArgs e)
		{
			try
			{
				if (ShowMeasure == true)
				{
					ShowMeasure = false;
					label1.Text = ColourARGBString;
				}
				else
				{
					ShowMeasure = true;
                    if (Common.MeasurmentDisplayType == Common.Measurment.Millimeters)
                    {
                        dp = 2;
                    }
                    else
                    {
                        dp = 3;
                    }
                    label1.Text = Utilities.DisplayMesurment(meaurmentTemp, true) + " " + Common.MeasurmentCurrentString;
				}

			}
			catch (Exception ee)
			{ }
		}

		/// <summary>
		/// Switching Active off and on restarts the tooltip before the hint is shown.
		/// </summary>
		private void label1_MouseEnter(object sender, EventArgs e)
		{
			try
			{
				toolTip1.Active = false;
				toolTip1.Active = true;
				toolTip1.Show("Click to change between measurement and ARGB colour value", Program.ParentForm.ChildForm_ColourForm.colourPanel1.label1);
			}
			catch (Exception ee)
			{

			}
		}

		/// <summary>
		/// Enter or an arrow key in the max box pushes the new range to the C-scan range control.
		/// </summary>
		private void numericUpDown2_KeyUp(object sender, KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
			{

				UpdateCScanStatistics();
			}
		}

		/// <summary>
		/// Takes numericUpDown2, converted with ConvertMesurmentToMM, as the new colour maximum. It
		/// returns at once when this equals the stored max, so values written from stored settings
		/// do not re-run SetNewScale. The max is kept at least 1 above the min (min 5 with 5.5
		/// entered becomes 6, and the box text is corrected) and not below 0.
		/// </summary>
		private void numericUpDown2_ValueChanged(object sender, EventArgs e)
		{
			colourRangeTemp = (double)Utilities.ConvertMesurmentToMM(Convert.ToDouble(numericUpDown2.Value), false);

			if (colourRangeTemp == Common.MeasurmentColourMax)
			{
				return;
			}

			colourRangeTempMin = (double)Utilities.ConvertMesurmentToMM(Convert.ToDouble(numericUpDown3.Value), false);
			if (colourRangeTemp <= colourRangeTempMin + 1)
			{
				colourRangeTemp = colourRangeTempMin + 1;
				numericUpDown2.Text = Utilities.DisplayMesurment(Convert.ToDecimal(colourRangeTemp), true).ToString();
			}

			if (colourRangeTemp < 0)
			{
				colourRangeTemp = 0;
			}
			Common.MeasurmentColourMax = colourRangeTemp;
			SetNewScale();
			numericUpDown2.Update();
		}

        /// <summary>
        /// The step box's maximum follows the colour max when that is at least 1, and the step
        /// value is clamped to it. The colour max is raised to 1 if lower. The step, converted to
        /// millimetres, is at least 1 in millimetre mode. ColourScaleDivisorUpdate writes the
        /// clamped step back, and SetNewScale redraws.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (Common.MeasurmentColourMax >= 1)
                {
                    numericUpDown1.Maximum = (decimal)Common.MeasurmentColourMax;
                }
                if (numericUpDown1.Value > numericUpDown1.Maximum)
                {
                    numericUpDown1.Value = (decimal)Common.MeasurmentColourMax;
                }
                if (Common.MeasurmentColourMax <= 1)
                {
					Common.MeasurmentColourMax = 1;
                }


                Common.ColourScaleDivisor = (float)Utilities.ConvertMesurmentToMM((object)(double)numericUpDown1.Value, false);
                if ((Common.MeasurmentDisplayType == Common.Measurment.Millimeters) && (Common.ColourScaleDivisor <= 1))
                {
                    Common.ColourScaleDivisor = 1;
                }
                ColourScaleDivisorUpdate();
                SetNewScale();

				numericUpDown1.Update();
            }
            catch (Exception ee)
            {
            }
        }

        /// <summary>
        /// Shows Common.ColourScaleDivisor in the step box, clamped to the box's range because an
        /// out-of-range Value throws, then repaints.
        /// </summary>
        public void ColourScaleDivisorUpdate()
        {

            decimal value = Utilities.DisplayMesurment(Convert.ToDecimal(Common.ColourScaleDivisor), true);

            if (value > numericUpDown1.Maximum)
            {
                value = numericUpDown1.Maximum;
            }
            if (value < numericUpDown1.Minimum)
            {
                value = numericUpDown1.Minimum;
            }
            numericUpDown1.Value = value;
            paintColours(panel1);
        }


        /// <summary>
        /// Only the max and min boxes get the new decimal places; the step box keeps its own.
        /// </summary>
        public void SetDP(int decimalPlace)
        {
            numericUpDown2.DecimalPlaces = decimalPlace;
            numericUpDown3.DecimalPlaces = decimalPlace;



        }

		private void panel1_Enter(object sender, EventArgs e)
		{
		 
			
		}

		private void panel1_MouseEnter(object sender, EventArgs e)
		{
			trackBar1.Focus();
		}

		private void numericUpDown3_MouseUp(object sender, MouseEventArgs e)
		{
			UpdateCScanStatistics();
		}

		private void numericUpDown2_MouseUp(object sender, MouseEventArgs e)
		{
			UpdateCScanStatistics();
		}

		private void numericUpDown3_KeyUp(object sender, KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
			{
				UpdateCScanStatistics();
			}
		}

		/// <summary>
		/// Mirror of numericUpDown2_ValueChanged for the minimum. The min is kept at least 1 below
		/// the max (max 30 with 29.5 entered becomes 29) and not below 0.
		/// </summary>
		private void numericUpDown3_ValueChanged(object sender, EventArgs e)
		{
			colourRangeTemp = (double)Utilities.ConvertMesurmentToMM(Convert.ToDouble(numericUpDown3.Value), false);

			if (colourRangeTemp == Common.MeasurmentColourMin)
			{
				return;
			}

			colourRangeTempMax = (double)Utilities.ConvertMesurmentToMM(Convert.ToDouble(numericUpDown2.Value), false);
			if (colourRangeTemp >= colourRangeTempMax - 1)
			{
				colourRangeTemp = colourRangeTempMax - 1;
				numericUpDown3.Text = Utilities.DisplayMesurment(Convert.ToDecimal(colourRangeTemp), true).ToString();
			}

			if (colourRangeTemp < 0)
			{
				colourRangeTemp = 0;
			}
			Common.MeasurmentColourMin = colourRangeTemp;
			SetNewScale();
			numericUpDown3.Update();
		}

        private void label9_Click(object sender, EventArgs e)
        {

        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            SaveColours();
        }

        public void SaveColours()
        {
            SaveColourSettings scs = new SaveColourSettings();
            scs.SaveDialogSettings();
        }

        public void LoadColours()
        {
            SaveColourSettings scs = new SaveColourSettings();
            scs.LoadDialogSettings();
        }

        /// <summary>
        /// Loads colour settings from the file, passing false to Load, then optionally refreshes
        /// the min, max and step boxes.
        /// </summary>
        public void LoadColours(string filename, bool UpdateMinMax)
        {
            SaveColourSettings scs = new SaveColourSettings();
            scs.Load(filename, false);


            if (UpdateMinMax == true)
            {
                UpdateMinMaxStep();
            }
        }

        /// <summary>
        /// Recomputes zone heights and repaints; for use after ColourClass has been replaced.
        /// </summary>
        public void RefreshDrawing()
        {
            InitializeZones2(panel1, false);
            paintColours(panel1);
        }

        /// <summary>
        /// Runs ChangeThresholdStatus through Invoke so the views redraw on the control's thread.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {            
            this.Invoke(ChangeThreshold, checkBox1.Checked);
        }

        private void textBoxApply1_TextChanged(object sender, EventArgs e)
        {

        }

		private void changeColourToolStripMenuItem_Click(object sender, EventArgs e)
		{
           
			ChangeColorDialog();

		}

		/// <summary>
		/// Places the threshold at the right-click point, using the ratio and value last computed
		/// in panel1_MouseMove.
		/// </summary>
		private void toolStripMenuItem1_Click(object sender, EventArgs e)
		{
			SetThreshold(true);
		}

		/// <summary>
		/// Opens a full colour dialog on the colour at currentEdgeToChangeColour, writes the result
		/// to that edge, and redraws the panel and lookup strip. After Cancel, Color still holds
		/// the value set here, so the edge is rewritten with its existing colour.
		/// </summary>
		void ChangeColorDialog()
		{
			if (currentEdge != -1)
			{
				System.Windows.Forms.ColorDialog colorOpt = new System.Windows.Forms.ColorDialog();
				colorOpt.Color = currentColour(currentEdgeToChangeColour);
				colorOpt.AllowFullOpen = true;
				colorOpt.AnyColor = true;
				colorOpt.FullOpen = true;

                colorOpt.ShowDialog(this.Parent);

				Color newColourNoAlpha;
				newColourNoAlpha = colorOpt.Color;

				changeColour(currentEdgeToChangeColour, newColourNoAlpha);
				paintColours(panel1);
				ColourScaleBitmapRefresh(true);

				colorOpt.Dispose();
			}
		}

		/// <summary>
		/// Commits the threshold. The marker goes to CurrentMousePosition, meaurmentTemp and
		/// ColorBarRatio go into Common, and the text box is updated. The panel and lookup strip
		/// are redrawn with a C-scan redraw request. When no scan is running, Application.DoEvents
		/// lets pending paint messages through during a drag.
		/// </summary>
		void SetThreshold(bool Redraw)
		{
			ThresholdPositionOnPanel.X = CurrentMousePosition.X;
			ThresholdPositionOnPanel.Y = CurrentMousePosition.Y;


			Common.MeasurmentShowThreshold = (double)meaurmentTemp;
			Common.MeasurmentShowThresholdRatio = ColorBarRatio;

			textBoxApply2.Text = Utilities.DisplayMesurment(Convert.ToDecimal(Common.MeasurmentShowThreshold), true).ToString();
			textBoxApply2.Refresh();
			
			paintColours(panel1);

			ColourScaleBitmapRefresh(true);

            if (Common.DoScan == false)
            {
                Application.DoEvents();
            }

		}

		private void panel1_MouseClick(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// Ends any threshold or edge drag and rebuilds the lookup strip. When not capturing, a
		/// left click in the threshold strip sets the threshold there. A right click records the
		/// edge under the pointer in currentEdgeToChangeColour and opens the context menu at that
		/// point, with Change Colour shown according to currentEdge. The views for the current mode
		/// are then redrawn.
		/// </summary>
		private void panel1_MouseUp(object sender, MouseEventArgs e)
		{
			WithinThresholdSelectionArea = false;

			ColourScaleBitmapRefresh(true);
			if (Common.Capturing == false)
			{
				OverEdge = false;
				CurrentMousePosition.X = e.X;
				CurrentMousePosition.Y = e.Y;


				if ((e.Button == MouseButtons.Left) && (e.X <= LeftSideColourBarWidth))
				{
					ColorBarRatio = (float)e.Y / (float)panel1.Height;
					if (ColorBarRatio < 0)
					{
						ColorBarRatio = 0;
					}
					if (ColorBarRatio > 1)
					{
						ColorBarRatio = 1;
					}

					meaurmentTemp = Math.Round((decimal)ColorBarRatio * (decimal)Common.MeasurmentColourMax, 2);

					SetThreshold(false);
				}
				else if (e.Button == MouseButtons.Right)
				{
					currentEdgeToChangeColour = findZoneEdge(CurrentMousePosition, panel1);
					if (currentEdge != -1)
					{
						contextColourMenu.Items[0].Visible = true;
					}
					else
					{
						contextColourMenu.Items[0].Visible = false;
					}
					PointInScreen = this.PointToScreen(CurrentMousePosition);
					contextColourMenu.Show(PointInScreen);
				}
				
				
				
				
				switch (Common.CscanViewModeCurrent)
				{
					case Common.CScanViewMode._2D:

						Invoke_CScan_Redraw(false);
						break;

					case Common.CScanViewMode._3D:
						Invoke_3D_Redraw();
						break;

					case Common.CScanViewMode._2D_and_3D:

						Invoke_CScan_Redraw(false);
						Invoke_3D_Redraw();
						break;

					default:

						Invoke_CScan_Redraw(false);
						Invoke_3D_Redraw();
						break;
				}
			}
		}

		/// <summary>
		/// Latches OverEdge when a left press lands on a zone edge. It hit-tests
		/// CurrentMousePosition as stored by the last MouseMove, not e.
		/// </summary>
		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			if (Common.Capturing == false)
			{
				currentEdge = findZoneEdge(CurrentMousePosition, panel1);

				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (currentEdge != -1)
					{
						OverEdge = true;
					}
					else
					{
						OverEdge = false;
					}
				}
			}
		}

		private void panel1_MouseLeave(object sender, EventArgs e)
		{

		}

		private void contextColourMenu_Opening(object sender, CancelEventArgs e)
		{

		}

		private void changeColourLowertoolStripMenuItem_Click(object sender, EventArgs e)
		{
      
			ChangeColorDialog();

		}

		private void trackBar1_KeyUp(object sender, KeyEventArgs e)
		{
			if (Common.CscanViewModeCurrent != Common.CScanViewMode._2D)
			{
				Invoke_3D_Redraw();
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Wired to trackBar1.Scroll. Rebuilds evenly spaced zones for the new count from
		/// abstractColors, so dragged edge positions are lost but colours picked at those edge
		/// indices return. Then redraws the panel and the lookup strip.
		/// </summary>
		private void trackBar2_Scroll(object sender, EventArgs e)
		{
			CommonDevices.ColourClass.NumberOfColourDivisions = trackBar1.Value;
			InitializeZones2(panel1, true);
			paintColours(panel1);
			ColourScaleBitmapRefresh(true);

        }

        private void numericUpDown1_Scroll(object sender, ScrollEventArgs e)
        {

        }

        private void panel4_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Flips the scale end for end. Zone i of the result is zone N−1−i of the original with its
        /// colours swapped and its ratios mirrored, so red→yellow over 0–0.25 becomes yellow→red
        /// over 0.75–1. Reading from one clone while overwriting the other keeps the source intact.
        /// The new zones carry no Height, which InitializeZones2 with false fills in before
        /// repainting.
        /// </summary>
        public void InverseColours()
        {
            ColourGradient original = new ColourGradient();
            original = Gates.DeepClone<ColourGradient>(CommonDevices.ColourClass);

            ColourGradient inverted = new ColourGradient();
            inverted = Gates.DeepClone<ColourGradient>(CommonDevices.ColourClass);

            for (int i = 0; i < original.ColourZones.Count; i++)
            {
                ColourGradient.ColorZone originalZone = (ColourGradient.ColorZone)original.ColourZones[original.ColourZones.Count - 1 - i];
                ColourGradient.ColorZone invertedZone;
                invertedZone = new ColourGradient.ColorZone();
                invertedZone.ColourEnd = originalZone.ColourStart;
                invertedZone.ColourStart = originalZone.ColourEnd;
                invertedZone.startRatio = 1-originalZone.endRatio;
                invertedZone.endRatio = 1 - originalZone.startRatio;

                inverted.ColourZones[i] = invertedZone;
            }

            CommonDevices.ColourClass = Gates.DeepClone<ColourGradient>(inverted);
            InitializeZones2(panel1, false);
            paintColours(panel1);
            ColourScaleBitmapRefresh(true);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            InverseColours();
        }

        private void inverseColoursToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InverseColours();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: scale panel1 sits under the value strip panel2, with one tab for scale
        /// settings (divisions slider, min, max, step) and one for threshold settings.
        /// trackBar1.Scroll is wired to trackBar2_Scroll, and textBoxApply1/3/4/5 and button1 are
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.panel4 = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.label13 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.button1 = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxApply2 = new TALTEREX.TextBoxApply();
			this.label8 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.contextColourMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.changeColourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.inverseColoursToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.textBoxApply5 = new TALTEREX.TextBoxApply();
			this.textBoxApply3 = new TALTEREX.TextBoxApply();
			this.textBoxApply4 = new TALTEREX.TextBoxApply();
			this.textBoxApply1 = new TALTEREX.TextBoxApply();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.contextColourMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(-2, -1);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(149, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label1.Click += new System.EventHandler(this.label1_Click);
			this.label1.MouseEnter += new System.EventHandler(this.label1_MouseEnter);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Location = new System.Drawing.Point(0, 21);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(146, 277);
			this.panel1.TabIndex = 1;
			this.panel1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDoubleClick);
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
			this.panel1.MouseLeave += new System.EventHandler(this.panel1_MouseLeave);
			this.panel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseClick);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
			this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
			this.panel1.Enter += new System.EventHandler(this.panel1_Enter);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(-5, 296);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(161, 175);
			this.tabControl1.TabIndex = 16;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.panel4);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(153, 149);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Scale ";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// panel4
			// 
			this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel4.BackColor = System.Drawing.Color.White;
			this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel4.Controls.Add(this.label6);
			this.panel4.Controls.Add(this.label7);
			this.panel4.Controls.Add(this.trackBar1);
			this.panel4.Controls.Add(this.numericUpDown2);
			this.panel4.Controls.Add(this.label13);
			this.panel4.Controls.Add(this.label4);
			this.panel4.Controls.Add(this.label9);
			this.panel4.Controls.Add(this.numericUpDown1);
			this.panel4.Controls.Add(this.numericUpDown3);
			this.panel4.Controls.Add(this.label10);
			this.panel4.Controls.Add(this.label15);
			this.panel4.Controls.Add(this.label2);
			this.panel4.Controls.Add(this.label12);
			this.panel4.Controls.Add(this.label16);
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(150, 149);
			this.panel4.TabIndex = 25;
			this.panel4.Paint += new System.Windows.Forms.PaintEventHandler(this.panel4_Paint);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(3, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(117, 13);
			this.label6.TabIndex = 14;
			this.label6.Text = "Colour Divisions";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(3, 120);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(29, 13);
			this.label7.TabIndex = 17;
			this.label7.Text = "Step";
			// 
			// trackBar1
			// 
			this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.trackBar1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.trackBar1.LargeChange = 1;
			this.trackBar1.Location = new System.Drawing.Point(3, 16);
			this.trackBar1.Maximum = 20;
			this.trackBar1.Minimum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(137, 45);
			this.trackBar1.TabIndex = 16;
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.trackBar1.Value = 1;
			this.trackBar1.Scroll += new System.EventHandler(this.trackBar2_Scroll);
			this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
			this.trackBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBar1_KeyUp);
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numericUpDown2.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.numericUpDown2.DecimalPlaces = 2;
			this.numericUpDown2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numericUpDown2.Location = new System.Drawing.Point(34, 90);
			this.numericUpDown2.Maximum = new decimal(new int[] {
            400,
            0,
            0,
            0});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(57, 20);
			this.numericUpDown2.TabIndex = 23;
			this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
			this.numericUpDown2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericUpDown2_KeyUp);
			this.numericUpDown2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDown2_MouseUp);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(3, 121);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(29, 13);
			this.label13.TabIndex = 17;
			this.label13.Text = "Step";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(93, 95);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(23, 13);
			this.label4.TabIndex = 15;
			this.label4.Text = "mm";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(93, 120);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(23, 13);
			this.label9.TabIndex = 19;
			this.label9.Text = "mm";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numericUpDown1.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.numericUpDown1.DecimalPlaces = 2;
			this.numericUpDown1.Location = new System.Drawing.Point(34, 118);
			this.numericUpDown1.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDown1.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(57, 20);
			this.numericUpDown1.TabIndex = 18;
			this.numericUpDown1.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
			this.numericUpDown1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.numericUpDown1_Scroll);
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numericUpDown3.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.numericUpDown3.DecimalPlaces = 2;
			this.numericUpDown3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numericUpDown3.Location = new System.Drawing.Point(34, 62);
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new System.Drawing.Size(57, 20);
			this.numericUpDown3.TabIndex = 24;
			this.numericUpDown3.ValueChanged += new System.EventHandler(this.numericUpDown3_ValueChanged);
			this.numericUpDown3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericUpDown3_KeyUp);
			this.numericUpDown3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDown3_MouseUp);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(4, 64);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(78, 31);
			this.label10.TabIndex = 20;
			this.label10.Text = "Min";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(3, 64);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(78, 31);
			this.label15.TabIndex = 20;
			this.label15.Text = "Min";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 92);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(78, 39);
			this.label2.TabIndex = 8;
			this.label2.Text = "Max";
			this.label2.Click += new System.EventHandler(this.label2_Click);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(3, 95);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(78, 39);
			this.label12.TabIndex = 8;
			this.label12.Text = "Max";
			this.label12.Click += new System.EventHandler(this.label2_Click);
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(93, 64);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(23, 13);
			this.label16.TabIndex = 22;
			this.label16.Text = "mm";
			this.label16.Click += new System.EventHandler(this.label9_Click);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.button1);
			this.tabPage2.Controls.Add(this.checkBox1);
			this.tabPage2.Controls.Add(this.panel3);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(153, 149);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Threshold ";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(6, 109);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(97, 34);
			this.button1.TabIndex = 17;
			this.button1.Text = "Invert Colours";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Visible = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// panel3
			// 
			this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel3.Controls.Add(this.label5);
			this.panel3.Controls.Add(this.label3);
			this.panel3.Controls.Add(this.textBoxApply2);
			this.panel3.Controls.Add(this.label8);
			this.panel3.Location = new System.Drawing.Point(6, 9);
			this.panel3.Margin = new System.Windows.Forms.Padding(0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(144, 97);
			this.panel3.TabIndex = 16;
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(104, 67);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(23, 13);
			this.label5.TabIndex = 15;
			this.label5.Text = "mm";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(-3, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(54, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Threshold";
			// 
			// textBoxApply2
			// 
			this.textBoxApply2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxApply2.InitialString = "15";
			this.textBoxApply2.Location = new System.Drawing.Point(0, 64);
			this.textBoxApply2.Name = "textBoxApply2";
			this.textBoxApply2.ShowRedBeforeEnter = true;
			this.textBoxApply2.Size = new System.Drawing.Size(98, 20);
			this.textBoxApply2.TabIndex = 11;
			this.textBoxApply2.Text = "0";
			this.textBoxApply2.TextChanged += new System.EventHandler(this.textBoxApply2_TextChanged);
			this.textBoxApply2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply2_KeyUp);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(1, 37);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(109, 39);
			this.label8.TabIndex = 16;
			this.label8.Text = "Show all values less than:";
			// 
			// checkBox1
			// 
			this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBox1.AutoEllipsis = true;
			this.checkBox1.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBox1.Location = new System.Drawing.Point(0, 1);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(107, 35);
			this.checkBox1.TabIndex = 12;
			this.checkBox1.Text = "Use Threshold";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.label1);
			this.panel2.Location = new System.Drawing.Point(0, 1);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(146, 21);
			this.panel2.TabIndex = 2;
			// 
			// contextColourMenu
			// 
			this.contextColourMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeColourToolStripMenuItem,
            this.toolStripMenuItem1,
            this.inverseColoursToolStripMenuItem});
			this.contextColourMenu.Name = "contextColourMenu";
			this.contextColourMenu.ShowImageMargin = false;
			this.contextColourMenu.Size = new System.Drawing.Size(131, 70);
			this.contextColourMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextColourMenu_Opening);
			// 
			// changeColourToolStripMenuItem
			// 
			this.changeColourToolStripMenuItem.Name = "changeColourToolStripMenuItem";
			this.changeColourToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
			this.changeColourToolStripMenuItem.Text = "Change Colour";
			this.changeColourToolStripMenuItem.ToolTipText = "Change the colour of the current zone";
			this.changeColourToolStripMenuItem.Click += new System.EventHandler(this.changeColourToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(130, 22);
			this.toolStripMenuItem1.Text = "Set Threshold";
			this.toolStripMenuItem1.ToolTipText = "Change Threshold of C-scan defect display";
			this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
			// 
			// inverseColoursToolStripMenuItem
			// 
			this.inverseColoursToolStripMenuItem.Name = "inverseColoursToolStripMenuItem";
			this.inverseColoursToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
			this.inverseColoursToolStripMenuItem.Text = "Inverse Colours";
			this.inverseColoursToolStripMenuItem.Click += new System.EventHandler(this.inverseColoursToolStripMenuItem_Click);
			// 
			// textBoxApply5
			// 
			this.textBoxApply5.InitialString = "15";
			this.textBoxApply5.Location = new System.Drawing.Point(87, 445);
			this.textBoxApply5.Name = "textBoxApply5";
			this.textBoxApply5.ShowRedBeforeEnter = true;
			this.textBoxApply5.Size = new System.Drawing.Size(44, 20);
			this.textBoxApply5.TabIndex = 21;
			this.textBoxApply5.Text = "0";
			this.textBoxApply5.Visible = false;
			// 
			// textBoxApply3
			// 
			this.textBoxApply3.InitialString = "15";
			this.textBoxApply3.Location = new System.Drawing.Point(87, 445);
			this.textBoxApply3.Name = "textBoxApply3";
			this.textBoxApply3.ShowRedBeforeEnter = true;
			this.textBoxApply3.Size = new System.Drawing.Size(44, 20);
			this.textBoxApply3.TabIndex = 21;
			this.textBoxApply3.Text = "0";
			this.textBoxApply3.Visible = false;
			// 
			// textBoxApply4
			// 
			this.textBoxApply4.InitialString = "15";
			this.textBoxApply4.Location = new System.Drawing.Point(56, 450);
			this.textBoxApply4.Name = "textBoxApply4";
			this.textBoxApply4.ShowRedBeforeEnter = true;
			this.textBoxApply4.Size = new System.Drawing.Size(47, 20);
			this.textBoxApply4.TabIndex = 9;
			this.textBoxApply4.Text = "0";
			this.textBoxApply4.Visible = false;
			this.textBoxApply4.TextChanged += new System.EventHandler(this.textBoxApply1_TextChanged);
			this.textBoxApply4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply1_KeyUp);
			// 
			// textBoxApply1
			// 
			this.textBoxApply1.InitialString = "15";
			this.textBoxApply1.Location = new System.Drawing.Point(56, 450);
			this.textBoxApply1.Name = "textBoxApply1";
			this.textBoxApply1.ShowRedBeforeEnter = true;
			this.textBoxApply1.Size = new System.Drawing.Size(47, 20);
			this.textBoxApply1.TabIndex = 9;
			this.textBoxApply1.Text = "0";
			this.textBoxApply1.Visible = false;
			this.textBoxApply1.TextChanged += new System.EventHandler(this.textBoxApply1_TextChanged);
			this.textBoxApply1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxApply1_KeyUp);
			// 
			// ColourPanel
			// 
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.textBoxApply5);
			this.Controls.Add(this.textBoxApply3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.textBoxApply4);
			this.Controls.Add(this.textBoxApply1);
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size(111, 111);
			this.Name = "ColourPanel";
			this.Size = new System.Drawing.Size(146, 465);
			this.Resize += new System.EventHandler(this.ColourPanel_Resize);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.contextColourMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        /// <summary>
        /// Set by panel1_MouseDown when a left press lands on an edge. While it is true, MouseMove
        /// drags that edge. Cleared in panel1_MouseUp.
        /// </summary>
        bool OverEdge = false;
        /// <summary>
        /// Edge chosen by the last right-click; the colour dialog reads and writes this edge.
        /// </summary>
        int currentEdgeToChangeColour;
        /// <summary>
        /// Screen position at which the context menu opens.
        /// </summary>
        Point PointInScreen;

		


        
    }
}
