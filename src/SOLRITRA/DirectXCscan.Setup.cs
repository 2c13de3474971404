/*
 * Builds and sizes the DirectX geometry and textures that draw a C-scan grid with its scales and
 * two B-scan strips, and fills the B-scan textures from the current C-scan layer buffer.
 * resetSurfaces is the entry point after a resize or zoom: it sizes the back buffer, rebuilds the
 * grid rectangles, recentres the scroll offsets and then recreates textures through setupTextures.
 * The grid is a vertical stack of numberOfRectangles textured quads, each made by
 * setupSingleSurface, and the scale and B-scan quads are stacked to line up with it. Scroll
 * offsets and scan coordinates are converted both ways by the first two methods, and the scan
 * direction flips the sign of every vertical term.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        #region setup
        /// <summary>
        /// Converts the grid's current scroll offsets into the scan coordinate now at the control
        /// centre. The offset between grid centre and control centre is taken as a fraction of the
        /// grid size and scaled to scan units. For example, when the two centres coincide both
        /// fractions are 0, so X = CScanWidth / 2 and Y = CScanWidth * numberOfRectangles / 2. The
        /// fractions are also kept in DifferenceOfGridAndControlCentre, which resetSurfaces uses to
        /// restore the view after a resize.
        /// </summary>
        public void GetXandYCoordinatesFromGridOffsetScroll()
        {
            PositionOfGridCentre.X = XGridOffsetScroll + (int)(GridRect.Width / 2);
            PositionOfGridCentre.Y = YGridOffsetScroll + (int)(GridRect.Height) * NumberOfRectangles / 2;

            Find_PositionOfControlCentre(TALTEREX.Common.CScan_Drawing_OffsetAsARatio);
            // The centre used below is half the control size, written after
            // Find_PositionOfControlCentre has run.
            PositionOfControlCentre.X = ControlWidth / 2;
            PositionOfControlCentre.Y = ControlHeight / 2;

            // Negated so that scrolling the grid left (smaller grid centre X) gives a positive
            // fraction, i.e. a point further right on the scan.
            DifferenceOfGridAndControlCentre.X = -(PositionOfGridCentre.X - PositionOfControlCentre.X) / GridRect.Width;
            DifferenceOfGridAndControlCentre.Y = -(PositionOfGridCentre.Y - PositionOfControlCentre.Y) / (GridRect.Height * NumberOfRectangles);

            // X is the fraction in scan widths, divided by the arc distance ratio, then shifted so
            // 0 means the middle of the scan width.
            XandYfromControlCentre.X = (float)(TALTEREX.Common.CScanWidth * DifferenceOfGridAndControlCentre.X * 1 / TALTEREX.Common.CScanWidth_ARC_distanceRatio + TALTEREX.Common.CScanWidth / 2);

            // Forwards scans count Y down from the middle of the stacked height and backwards
            // scans count it up, so a fraction of +0.1 with a total of 1000 gives 400 forwards and
            // 600 backwards.
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                XandYfromControlCentre.Y = TALTEREX.Common.CScanWidth * numberOfRectangles / 2
                                      - TALTEREX.Common.CScanWidth * numberOfRectangles * DifferenceOfGridAndControlCentre.Y;
            }
            else
            {
                XandYfromControlCentre.Y = TALTEREX.Common.CScanWidth * numberOfRectangles * DifferenceOfGridAndControlCentre.Y
                                          + TALTEREX.Common.CScanWidth * numberOfRectangles / 2;
            }
        }
        /// <summary>
        /// Inverse of GetXandYCoordinatesFromGridOffsetScroll: returns the grid's top-left scroll
        /// offset that places scan point (X, Y) at the control centre. It also stores the result in
        /// OffsetPosition. The control centre comes from Find_PositionOfControlCentre, and the
        /// direction of travel decides both the Y fraction and whether the top edge lies above or
        /// below the centre.
        /// </summary>
        public PointF GetGridOffsetScrollFromXandYCoordinates(float X, float Y)
        {
            Find_PositionOfControlCentre(TALTEREX.Common.CScan_Drawing_OffsetAsARatio);

            // Fraction of the scan width from the middle, e.g. X = 75 with CScanWidth 100 gives
            // 0.25.
            float XpercentOfScale = (X - TALTEREX.Common.CScanWidth / 2f) / TALTEREX.Common.CScanWidth;
            // Pixel left edge: move the grid left by the fraction of its width, then by half a
            // grid width so its centre sits on the control centre. With the fraction 0.25, grid
            // width 400 and centre 300 this gives -100 + 300 - 200 = 0.
            float OffsetXfromCentre = (-1 * XpercentOfScale * GridRect.Width) + PositionOfControlCentre.X - GridRect.Width / 2f;

            float YpercentOfScale;

            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                // Forwards: the top of the stacked scan is fraction 0.5, so Y grows downward from
                // the middle.
                YpercentOfScale = (float)(TALTEREX.Common.CScanWidth * numberOfRectangles / 2 - Y) / (TALTEREX.Common.CScanWidth * numberOfRectangles);
            }
            else
            {
                YpercentOfScale = (float)(Y + TALTEREX.Common.CScanWidth * numberOfRectangles / 2f) / (TALTEREX.Common.CScanWidth * numberOfRectangles);
            }

            // Pixel position of the stack centre relative to the control centre, scaled by the
            // full stacked grid height.
            float OffsetYfromCentre = (-1 * YpercentOfScale) * (GridRect.Height * NumberOfRectangles) + PositionOfControlCentre.Y;
            float OffsetYfromTopLeft;

            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                // Convert the centre position into the top edge; the half-height is subtracted
                // forwards and added backwards to match the sign convention of the Y fraction.
                OffsetYfromTopLeft = OffsetYfromCentre - (GridRect.Height * NumberOfRectangles / 2);
            }
            else
            {
                OffsetYfromTopLeft = OffsetYfromCentre + (GridRect.Height * NumberOfRectangles / 2);
            }

            // Half of one saved position in pixels, so a point lands in the middle of its texel
            // column; e.g. CScan_SaveEveryPosition 2, grid width 400, CScanWidth 100 gives 2 / 2 *
            // 4 = 4 pixels.
            float XScrollSlideCorrection = TALTEREX.Common.CScan_SaveEveryPosition / 2f * (GridRect.Width / TALTEREX.Common.CScanWidth);

            OffsetXfromCentre = OffsetXfromCentre - XScrollSlideCorrection;

            // Same half-step correction vertically, using half of one vertical increment converted
            // to pixels; its sign follows the direction of travel.
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
            {
                float YScrollSlideCorrection = TALTEREX.Common.CScan_VerticalIncrement / 2f * ((GridRect.Height * NumberOfRectangles) / (TALTEREX.Common.CScanWidth * numberOfRectangles));
                OffsetYfromTopLeft = OffsetYfromTopLeft + YScrollSlideCorrection;
            }
            else
            {
                float YScrollSlideCorrection = TALTEREX.Common.CScan_VerticalIncrement / 2f * ((GridRect.Height * NumberOfRectangles) / (TALTEREX.Common.CScanWidth * numberOfRectangles));
                OffsetYfromTopLeft = OffsetYfromTopLeft - YScrollSlideCorrection;

            }
            OffsetPosition = new PointF(OffsetXfromCentre, OffsetYfromTopLeft);

            return OffsetPosition;
        }
        /// <summary>
        /// Rebuilds all geometry for the control's current size and keeps the same scan point in
        /// view. Steps run in a fixed order: back-buffer size, graph layout and rectangle count,
        /// scroll reset, centring, grid vertices, then textures, because each step reads fields set
        /// by the earlier ones. Any exception is swallowed, so a failed reset leaves the previous
        /// state partly replaced.
        /// </summary>
        public void resetSurfaces(Control control, bool ZoomChangePosition, bool TextureOnlyRefresh)
        {
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation)
                return;
            try
            {
                // Re-entry guard: a reset already in progress makes this call return without work.
                if (currently_reseting_Surfaces)
                    return;
                AttemptDeviceRecovery();
                currentControl = control;
                // The control size is clamped to at least three times the side and top/bottom
                // margins, so the layout built from it is never smaller than its margins.
                if (currentControl.Width < 3 * SideOffset) //Else you have a crash:
                    ControlWidth = 3 * SideOffset;
                else
                    ControlWidth = currentControl.Width;
                if (currentControl.Height < 3 * TopBottomOffset)//Else you have a crash.
                    ControlHeight = 3 * TopBottomOffset;
                else
                    ControlHeight = currentControl.Height;

                d3dDevice.PresentationParameters.BackBufferHeight = ControlHeight;
                d3dDevice.PresentationParameters.BackBufferWidth = ControlWidth;

                setupGraphElements();
                numberOfRectangles = howManyRectangles(true);
                // Vertex arrays are dropped here so the set-up methods rebuild them for the new
                // rectangle count and sizes.
                vBuffer = null;

                xScaleSurface = null;
                xBScanSurface = null;
                yBScanSurface = null;
                yScaleSurface = null;

                // The previous offsets are kept before ResetScrollPosition and the centring below
                // overwrite them.
                xGridOffsetScroll_Prev = XGridOffsetScroll;
                yGridOffsetScroll_Prev = YGridOffsetScroll;
                ResetScrollPosition();

                
                Calculate_GridRectDimensionsZoom1x();

                // Centre the grid stack in the control, then shift by the fractions saved in
                // DifferenceOfGridAndControlCentre. For example a fraction of 0.25 with a
                // 400-pixel grid moves it 100 pixels left, keeping the same scan point at the
                // centre at any size.
                XGridOffsetScroll = ControlWidth / 2 - (int)(GridRect.Width / 2);

                YGridOffsetScroll = ControlHeight / 2 - ((int)((GridRect.Height) * numberOfRectangles / 2));

                XGridOffsetScroll -= (int)(DifferenceOfGridAndControlCentre.X * GridRect.Width);
                YGridOffsetScroll -= (int)(DifferenceOfGridAndControlCentre.Y * ((GridRect.Height) * numberOfRectangles));

                SetupGridVertecies(0, SideOffset);

                // Textures are not recreated while the user is dragging to scroll the C-scan.
                if (!TALTEREX.Common.MouseDownForCscanScolling)
                    setupTextures(TextureOnlyRefresh);

                currently_reseting_Surfaces = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Puts the grid at its default position: forwards scans end the stack just above the
        /// X-axis scale, backwards scans start it at the grid rectangle's top.
        /// </summary>
        public void ResetScrollPosition()
        {
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                YGridOffsetScroll = xAxisScaleRect.Y - GridRect.Height * numberOfRectangles;
            else
                YGridOffsetScroll = GridRect.Y;
            XGridOffsetScroll = GridRect.X;
        }
        /// <summary>
        /// Builds one Y-scale quad per grid rectangle, starting at initialYposition. It does
        /// nothing until the grid surface has a positive height, so SetupGridVertecies has to run
        /// first. adjustTexturesAndNumberOfRectangles may change numberOfRectangles, so the vertex
        /// array is sized only after it.
        /// </summary>
        private void SetupYScaleVertecies(int initialYposition)
        {
            if (SurfaceRectsGrid.Height <= 0)
                return;

            adjustTexturesAndNumberOfRectangles();

            yScaleSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle * numberOfRectangles];
            //set scale sizes and positions
            SurfaceRectsYScale = yAxisScaleRect;
            SurfaceRectsYScale.Y = initialYposition;

            for (x_loop = 0; x_loop < numberOfRectangles; x_loop++)
            {
                setupSingleSurface(ref yScaleSurface, (RectangleF)SurfaceRectsYScale, x_loop * numberOfVerticiesPerRectangle, 0, 0);
                // Each step is the rectangle height less one font height, so neighbouring scale
                // quads overlap by one line of text.
                SurfaceRectsYScale.Y += (SurfaceRectsYScale.Height - fontToUseScale.Height);
            }

        }

        /// <summary>
        /// Builds the Y-axis B-scan quads with the same height correction and starting shift as the
        /// grid, and steps each one by the corrected grid height so every strip lines up with its
        /// grid rectangle. Backwards scans get the same upward offset as the grid, from
        /// CalculateBackwardsOffset.
        /// </summary>
        private void SetupYBScanVertecies(int initialYposition)
        {
            if (SurfaceRectsGrid.Height <= 0)
                return;

            adjustTexturesAndNumberOfRectangles();

            yBScanSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle * numberOfRectangles];
            SurfaceRectsBScan = (RectangleF)yAxisBScanRect;
            float InitialHeight = SurfaceRectsBScan.Height;
            // Height scaled by (CScanWidth / CScan_VerticalIncrement) divided by the exact
            // quotient; if the first quotient truncates (whole operands), e.g. 100 and 3 give 33 /
            // 33.33, the height shrinks to 0.99.
            SurfaceRectsBScan.Height = (int)(SurfaceRectsBScan.Height * (TALTEREX.Common.CScanWidth
                                                                / TALTEREX.Common.CScan_VerticalIncrement
                                                                / ((double)TALTEREX.Common.CScanWidth / (double)TALTEREX.Common.CScan_VerticalIncrement)));
            DifferenceInScaleAndSurface = InitialHeight - SurfaceRectsBScan.Height;
            // Start lower by the total height lost, so the last strip ends where the uncorrected
            // stack would.
            SurfaceRectsBScan.Y = initialYposition + (numberOfRectangles * DifferenceInScaleAndSurface);

            float OffsetY = 0;
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                OffsetY = CalculateBackwardsOffset(true);
            for (x_loop = 0; x_loop < numberOfRectangles; x_loop++)
            {
                setupSingleSurface(ref yBScanSurface,
                                   SurfaceRectsBScan,
                                   x_loop * numberOfVerticiesPerRectangle,
                                   0,
                                   (int)OffsetY);
                SurfaceRectsBScan.Y += SurfaceRectsGrid.Height;
            }
        }
        /// <summary>
        /// Height factor (CScanWidth / CScan_VerticalIncrement) * CScan_VerticalIncrement /
        /// CScanWidth. When the first division truncates to whole positions, the factor is the part
        /// of the width covered by whole increments, e.g. 100 and 3 give 33 * 3 / 100 = 0.99;
        /// otherwise it is 1. Also refreshes Unit as a side effect.
        /// </summary>
        public double CScanHeightCorrectionFactor()
        {
            Unit = CalculateUnitScaleX();

            return (double)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_VerticalIncrement)
                           * (double)TALTEREX.Common.CScan_VerticalIncrement
                           / TALTEREX.Common.CScanWidth;
        }
        /// <summary>
        /// Upward shift applied to backwards scans. The shift is set by the fractional part of
        /// CScanWidth / CScan_VerticalIncrement that whole positions leave over, summed across all
        /// rectangles and converted to pixels at one grid height per whole position. Example: 100 /
        /// 3 gives 33 positions and 0.333 left over; with two rectangles that is 0.667, and a
        /// 99-pixel grid height gives -(3 * 0.667) = -2. The Y B-scan variant adds the fractional
        /// count once more.
        /// </summary>
        private float CalculateBackwardsOffset(bool IsYaxisBScan)
        {
            int NumberOfPositionsAcrossTube = (int)(TALTEREX.Common.CScanWidth / (float)(TALTEREX.Common.CScan_VerticalIncrement));
            float FractionalPositions = ((float)(TALTEREX.Common.CScanWidth)
                                         / (float)(TALTEREX.Common.CScan_VerticalIncrement)
                                         - NumberOfPositionsAcrossTube) * numberOfRectangles;
            if (IsYaxisBScan)
                return -(float)((float)SurfaceRectsGrid.Height / (float)(NumberOfPositionsAcrossTube) * FractionalPositions + FractionalPositions);
            else
                return -((float)SurfaceRectsGrid.Height / NumberOfPositionsAcrossTube) * (FractionalPositions);
        }

        /// <summary>
        /// Builds the grid quads and the border rectangle around them. SurfaceRectsGrid_INITIAL
        /// keeps the uncorrected size. Each quad's height is scaled by CScanHeightCorrectionFactor
        /// and the stack starts lower by the height lost, so the stack bottom is unchanged: height
        /// 100, factor 0.99 and three rectangles start at 3 and end at 3 + 3 * 99 = 300.
        /// </summary>
        private void SetupGridVertecies(int initialYposition, int initialXposition)
        {
            if (gridSurface != null)
            {
                gridSurface = null;
            }
            gridSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle * numberOfRectangles];
            //set scale sizes and positions
            SurfaceRectsGrid = (RectangleF)GridRect;
            SurfaceRectsGrid_INITIAL = SurfaceRectsGrid;
            HeightCorrectionFactor = CScanHeightCorrectionFactor();

            PrevSurfaceRectsGridHeight = SurfaceRectsGrid.Height;

            SurfaceRectsGrid.Height = (float)(SurfaceRectsGrid.Height * HeightCorrectionFactor);

            DifferenceInScaleAndSurface = PrevSurfaceRectsGridHeight - SurfaceRectsGrid.Height;
            SurfaceRectsGrid.Y = initialYposition + (numberOfRectangles * DifferenceInScaleAndSurface);
            SurfaceRectsGrid.X = initialXposition;


            float OffsetY = 0;
            if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Backwards)
                OffsetY = CalculateBackwardsOffset(false);
            // After this loop SurfaceRectsGrid.Y is the bottom of the stack, which the border
            // calculation below relies on.
            for (int x_loop = 0; x_loop < numberOfRectangles; x_loop++)
            {
                setupSingleSurface(ref gridSurface, SurfaceRectsGrid, x_loop * numberOfVerticiesPerRectangle, 0, (int)OffsetY);
                SurfaceRectsGrid.Y += SurfaceRectsGrid.Height;
            }

            // The border uses the uncorrected height, so it spans from initialYposition to the
            // stack bottom.
            SurfaceRectsBorder.Width = SurfaceRectsGrid_INITIAL.Width;
            SurfaceRectsBorder.Height = SurfaceRectsGrid_INITIAL.Height * numberOfRectangles;

            SurfaceRectsBorder.X = SurfaceRectsGrid.X;
            SurfaceRectsBorder.Y = SurfaceRectsGrid.Y - SurfaceRectsBorder.Height;

            // Width and height are kept at least 1 pixel.
            if (SurfaceRectsBorder.Height <= 0)
                SurfaceRectsBorder.Height = 1;
            if (SurfaceRectsBorder.Width <= 0)
                SurfaceRectsBorder.Width = 1;
        }

        /// <summary>
        /// Sets the projection and view matrices. Anisotropic filtering is switched on for minify
        /// and magnify separately, each only when the device reports support for it.
        /// </summary>
        private void SetupCamera()
        {
            d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH((float)Math.PI / 4,
                                                                    ControlWidth / ControlHeight, 0.0f, 100.0f);
            d3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(), new Vector3(0.0f, 1.0f, 0.0f));
            if (d3dDevice.DeviceCaps.TextureFilterCaps.SupportsMinifyAnisotropic)
                d3dDevice.SamplerState[0].MinFilter = TextureFilter.Anisotropic;
            if (d3dDevice.DeviceCaps.TextureFilterCaps.SupportsMagnifyAnisotropic)
                d3dDevice.SamplerState[0].MagFilter = TextureFilter.Anisotropic;
        }
        /// <summary>
        /// Writes one textured quad into four consecutive vertices starting at vertexIndexStart, in
        /// the order top-left, top-right, bottom-left, bottom-right. Texture coordinates run 0 to 1
        /// across the quad, so the whole texture fills it. The array must have room for four
        /// vertices from the start index. OffsetX and OffsetY are added to every corner, and Rhw 1
        /// is written because the coordinates are already in screen pixels.
        /// </summary>
        private void setupSingleSurface(ref CustomVertex.TransformedTextured[] vertsSingleSurface, RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY)
        {
            rectangleVectors[0].X = surfaceDescription.X;
            rectangleVectors[0].Y = surfaceDescription.Y;
            textureVectors[0].X = 0.0f;
            textureVectors[0].Y = 0.0f;

            rectangleVectors[1].X = surfaceDescription.Right;
            rectangleVectors[1].Y = surfaceDescription.Y;
            textureVectors[1].X = 1.0f;
            textureVectors[1].Y = 0.0f;

            rectangleVectors[2].X = surfaceDescription.X;
            rectangleVectors[2].Y = surfaceDescription.Y + surfaceDescription.Height;
            textureVectors[2].X = 0.0f;
            textureVectors[2].Y = 1.0f;

            rectangleVectors[3].X = surfaceDescription.Right;
            rectangleVectors[3].Y = surfaceDescription.Y + surfaceDescription.Height;
            textureVectors[3].X = 1.0f;
            textureVectors[3].Y = 1.0f;

            for (vertexLoop = vertexIndexStart; vertexLoop < vertexIndexStart + 4; vertexLoop++)
            {
                vertsSingleSurface[vertexLoop].X = rectangleVectors[vertexLoop - vertexIndexStart].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors[vertexLoop - vertexIndexStart].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = zPlaneCoordinate;
                vertsSingleSurface[vertexLoop].Tv = textureVectors[vertexLoop - vertexIndexStart].Y;
                vertsSingleSurface[vertexLoop].Tu = textureVectors[vertexLoop - vertexIndexStart].X;
                vertsSingleSurface[vertexLoop].Rhw = 1;
            }
        }
        /// <summary>
        /// Coloured-quad form of the method above: same corner order and offsets, with one ARGB
        /// colour on all four vertices instead of texture coordinates.
        /// </summary>
        private void setupSingleSurface(ref CustomVertex.TransformedColored[] vertsSingleSurface, Rectangle surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY, uint Colour)
        {
            rectangleVectors[0].X = surfaceDescription.X;
            rectangleVectors[0].Y = surfaceDescription.Y;

            rectangleVectors[1].X = surfaceDescription.Right;
            rectangleVectors[1].Y = surfaceDescription.Y;

            rectangleVectors[2].X = surfaceDescription.X;
            rectangleVectors[2].Y = surfaceDescription.Y + surfaceDescription.Height;

            rectangleVectors[3].X = surfaceDescription.Right;
            rectangleVectors[3].Y = surfaceDescription.Y + surfaceDescription.Height;

            for (vertexLoop = vertexIndexStart; vertexLoop < vertexIndexStart + 4; vertexLoop++)
            {
                vertsSingleSurface[vertexLoop].X = rectangleVectors[vertexLoop - vertexIndexStart].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors[vertexLoop - vertexIndexStart].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = zPlaneCoordinate;
                vertsSingleSurface[vertexLoop].Color = (int)Colour;
            }
        }

        /// <summary>
        /// Recreates one R32F grid texture per rectangle. It also recreates the B-scan textures
        /// unless TextureOnlyRefresh is set. Returns false when there are no rectangles or when
        /// setup throws.
        /// </summary>
        public bool setupTextures(bool TextureOnlyRefresh)
        {
            try
            {
                if (numberOfRectangles <= 0)
                    return false;

                Texture_Dispose(ref gridTex);

                // Texture width is one texel per saved position and height one per vertical
                // increment, e.g. CScanWidth 100 with a 0.5 save step gives 200 columns.
                TextureWidth = (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_SaveEveryPosition);
                TextureHeight = (int)(TALTEREX.Common.CScanWidth / TALTEREX.Common.CScan_VerticalIncrement);


                gridTex = new Texture[numberOfRectangles];
                for (setupTextures_loop = 0; setupTextures_loop < numberOfRectangles; setupTextures_loop++)
                {
                    try
                    {
                        // A texture that fails to create leaves a null entry, and the remaining
                        // rectangles are still attempted.
                        gridTex[setupTextures_loop] = new Texture(d3dDevice, TextureWidth, TextureHeight, 1, 0, Format.R32F, DataPool);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!TextureOnlyRefresh)
                {
                    #region dispose
                    try
                    {
                        if (xScaleTex != null)
                            xScaleTex.Dispose();

                        if (XBScanBitmap != null)
                            XBScanBitmap.Dispose();
                        if (xBScanTex != null)
                            xBScanTex.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    #endregion
                    Setup_X_BScanTexture();
                    Setup_Y_BScanTexture();
                }
                GC.Collect();

                return true;
            }

            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Creates the X-axis B-scan bitmap and texture, TextureWidth columns wide and
        /// Resolution_Display / BScanWindowScalar rows high, so setupTextures must have set
        /// TextureWidth first.
        /// </summary>
        private void Setup_X_BScanTexture()
        {
            //Create B-Scan Textures:
            int Num_B_Scan_Positions;

            Num_B_Scan_Positions = (int)((ulong)(UT.UT.Resolution_Display / BScanWindowScalar));
            Bitmap_Dispose(ref XBScanBitmap);

            XBScanBitmap = new Bitmap(TextureWidth, Num_B_Scan_Positions);
            xBScanTex = new Texture(d3dDevice, TextureWidth, Num_B_Scan_Positions, 1, 0, Format.R32F, DataPool);
        }
        /// <summary>
        /// Creates one Y-axis B-scan texture per grid rectangle, Resolution_Display /
        /// BScanWindowScalar columns wide and TextureHeight rows high, disposing the previous
        /// arrays first.
        /// </summary>
        private void Setup_Y_BScanTexture()
        {
            int Number_Of_B_Scan_Positions = (int)((ulong)(UT.UT.Resolution_Display / BScanWindowScalar));

            Bitmap_Dispose(ref YBScanBitmap);
            Texture_Dispose(ref yBScanTex);
            YBScanBitmap = new Bitmap[numberOfRectangles];
            yBScanTex = new Texture[numberOfRectangles];


            for (int TexLoop = 0; TexLoop < numberOfRectangles; TexLoop++)
            {
                yBScanTex[TexLoop] = new Texture(d3dDevice, Number_Of_B_Scan_Positions, TextureHeight, 1, 0, Format.R32F, DataPool);
            }
        }
        /// <summary>
        /// Disposes one texture if present; the caller's reference is left as it is.
        /// </summary>
        private void Texture_Dispose(ref Texture tex)
        {
            if (tex != null)
                tex.Dispose();
        }
        /// <summary>
        /// Disposes each live texture in the array, skipping nulls and ones already disposed, and
        /// ignoring errors from any one texture. Then it clears the caller's array reference
        /// through ref and forces a collection.
        /// </summary>
        private void Texture_Dispose(ref Texture[] tex)
        {
            if (tex != null)
            {
                for (TexLoop = 0; TexLoop < tex.Length; TexLoop++)
                {
                    try
                    {
                        if (tex[TexLoop] != null && !tex[TexLoop].Disposed)
                            tex[TexLoop].Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
                tex = null;
                GC.Collect();
            }
        }
        private void Bitmap_Dispose(ref Bitmap bmp)
        {
            try
            {
                if (bmp != null)
                    bmp.Dispose();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Disposes every non-null bitmap in the array; the array itself and the caller's reference
        /// are left unchanged.
        /// </summary>
        private void Bitmap_Dispose(ref Bitmap[] bmp)
        {
            try
            {
                if (bmp != null)
                    for (BmpLoop = 0; BmpLoop < bmp.Length; BmpLoop++)
                    {
                        if (bmp[BmpLoop] != null)
                            bmp[BmpLoop].Dispose();
                    }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Picks the scale step for the current display unit; any unit other than inches uses the
        /// millimetre steps.
        /// </summary>
        public void SetScaleIncrement()
        {
            switch (TALTEREX.Common.MeasurmentDisplayType)
            {
                case TALTEREX.Common.Measurment.Millimeters:
                    SetScaleMM();
                    break;
                case TALTEREX.Common.Measurment.Inches:
                    SetScaleImperial();
                    break;
                default:
                    SetScaleMM();
                    break;
            }
        }
        /// <summary>
        /// Later checks override earlier ones, so zoom 0.3 matches both the 0.5 and 0.4 tests and
        /// ends at ten times the default. Zoom from 8 up to (not including) 10 matches no branch
        /// and keeps the previous increment.
        /// </summary>
        public void SetScaleImperial()
        {
            if (zoomFactor >= 10)
                Increment_Inches = Increment_Inches_Default * 0.125m;
            if (zoomFactor >= 4 && zoomFactor < 8)
                Increment_Inches = Increment_Inches_Default * 0.25m;
            if (zoomFactor >= 2 && zoomFactor < 4)
                Increment_Inches = Increment_Inches_Default * 0.5m;
            if (zoomFactor > 0.5 && zoomFactor < 2)
                Increment_Inches = Increment_Inches_Default * 1;
            if (zoomFactor <= 0.5)
                Increment_Inches = Increment_Inches_Default * 2;
            if (zoomFactor <= 0.4)
                Increment_Inches = Increment_Inches_Default * 10;
        }
        /// <summary>
        /// Ranges resolve by the last matching test: zoom 5 first gets 0.1, then 0.2; zoom 6 and
        /// above keep 0.1; zoom 0.1 ends at five times the default.
        /// </summary>
        public void SetScaleMM()
        {
            if (zoomFactor >= 4)
                Increment = Increment_Default * 0.1m;
            if (zoomFactor >= 4 && zoomFactor < 6)
                Increment = Increment_Default * 0.2m;
            if (zoomFactor >= 2 && zoomFactor < 4)
                Increment = Increment_Default * 0.2m;
            if (zoomFactor > 0.5 && zoomFactor < 2)
                Increment = Increment_Default * 1;
            if (zoomFactor <= 0.5)
                Increment = Increment_Default * 2;
            if (zoomFactor <= 0.2)
                Increment = Increment_Default * 5;
        }
        /// <summary>
        /// Maps a measured value to a 0..1 colour-scale position for the current layer, using the
        /// gate one index after the layer. Amplitude gates are divided by the maximum only. Other
        /// gates are normalised between min and max, e.g. min 2, max 12, value 7 gives 0.5. When
        /// min equals max, the previous ColourTemp is returned unchanged. With
        /// SetColourAboveMaxToWhite, values at or above the max map to 0.000001. Without a gate at
        /// that index, the value is divided by the maximum.
        /// </summary>
        private float CalculateColour(float ValueInMM, bool SetColourAboveMaxToWhite)
        {

            if (TALTEREX.Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)
            {
                if (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_2D + 1].GateType == TALTEREX.GateType.Amplitude)
                {
                    ColourTemp = (float)ValueInMM / (float)TALTEREX.Common.MeasurmentColourMax;
                    return ColourTemp;
                }
                if (TALTEREX.Common.MeasurmentColourMax - TALTEREX.Common.MeasurmentColourMin != 0)
                {
                    ColourTemp = (float)(ValueInMM - TALTEREX.Common.MeasurmentColourMin) / (float)(TALTEREX.Common.MeasurmentColourMax - TALTEREX.Common.MeasurmentColourMin);
                    if (SetColourAboveMaxToWhite && ColourTemp >= 1)
                        ColourTemp = 0.000001f;
                }
                return ColourTemp;
            }
            else
                return ValueInMM / (float)TALTEREX.Common.MeasurmentColourMax;
        }

        /// <summary>
        /// Fills the X-axis B-scan texture as a bar graph: each column is one buffer position
        /// starting at the mouse's linear Y position, drawn with its colour from the bottom up to
        /// colour * height. For example, a height of 100 and a colour of 0.3 fill rows 0 to 30. The
        /// texture is unlocked on both the normal and the failure path.
        /// </summary>
        private unsafe void getAndPlotXAxisBscanData(ref Texture tex)
        {
            try
            {
                bool colourScaleFixed = true;
                // Amplitude gates are passed false, so values above the max are not remapped by
                // CalculateColour.
                if ((TALTEREX.Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)
                    && (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_2D + 1].GateType == TALTEREX.GateType.Amplitude))
                {
                    colourScaleFixed = false;
                }

                colorBackgroundBscan_uint = (uint)colorBackgroundAlternative.ToArgb();

                s_BScan = tex.GetLevelDescription(0);
                GraphicsStream gs = tex.LockRectangle(0, 0, out pitchBscan);
                ptrDataBScan = (uint*)(gs.InternalData).ToPointer();
                ptrDataBScanHead = ptrDataBScan;


                for (BScanTex_loop_x = 0; BScanTex_loop_x < s_BScan.Width; BScanTex_loop_x++)
                {
                    BScanPtrPosition = TALTEREX.Common.CScanMousePosition_Linear_Y + BScanTex_loop_x;

                    // Filling stops at the first position outside the layer buffer, leaving the
                    // remaining columns as they were.
                    if (BScanPtrPosition >= AnalyseData.cScanBuffer[TALTEREX.Common.CurrentCScanLayer_2D - 0].Length || BScanPtrPosition < 0)
                        break;

                    colour = CalculateColour(AnalyseData.cScanBuffer[TALTEREX.Common.CurrentCScanLayer_2D][BScanPtrPosition], colourScaleFixed);
                    if (double.IsNaN(colour))
                        colour = 0;
                    BScan_X_Colour = TALTEREX.CommonDevices.ColourClass.getColourValue(colour);

                    for (BScanTex_loop_y = 0; BScanTex_loop_y < s_BScan.Height; BScanTex_loop_y++)
                    {
                        // Row stride is pitch / 4 because pitch is in bytes and each texel is
                        // written as one 32-bit value.
                        if (BScanTex_loop_y > colour * s_BScan.Height)
                            ptrDataBScan[BScanTex_loop_y * (pitchBscan / 4)] = colorBackground_uint;
                        else
                            ptrDataBScan[BScanTex_loop_y * (pitchBscan / 4)] = (uint)BScan_X_Colour.ToArgb();
                    }
                    // Move one texel right to the next column.
                    ptrDataBScan += 1;
                }
                tex.UnlockRectangle(0);
            }
            catch (Exception)
            {
                try
                {
                    tex.UnlockRectangle(0);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Fills one Y-axis B-scan texture for one grid rectangle as horizontal bars. Texture rows
        /// are written from the bottom up, so the first buffer row lands on the last texture row.
        /// Column 0 of every row gets the line colour. Each bar grows leftward from the right edge
        /// to colour * width, and rows past the buffer end are all background.
        /// </summary>
        private unsafe void getAndPlotYAxisBscanData(ref Texture tex, int SurfaceRectangleNumber, int NumberOfSurfaces)
        {
            try
            {
                bool colourScaleFixed = true;

                if ((TALTEREX.Common.CurrentCScanLayer_2D + 1 < TALTEREX.Common.GateList.Length)
                    && (TALTEREX.Common.GateList[TALTEREX.Common.CurrentCScanLayer_2D + 1].GateType == TALTEREX.GateType.Amplitude))
                {
                    colourScaleFixed = false;
                }

                s = tex.GetLevelDescription(0);
                GraphicsStream gs = tex.LockRectangle(0, 0, out pitch);
                ptrData = (uint*)(gs.InternalData).ToPointer();
                ptrDataHead = ptrData;
                RectangleOffset = SurfaceRectangleNumber * textureHeight * textureWidth;
                // Each surface rectangle owns a block of textureHeight buffer rows, so rectangle n
                // starts n * textureHeight * textureWidth positions into the layer buffer.
                ptrData += (pitch / 4) * (s.Height - 1);

                for (tex_loop_y = 0; tex_loop_y < s.Height; tex_loop_y++)
                {
                    // Buffer index = rectangle offset + selected X column + one texture width per
                    // row. For example, with textureWidth 200, column 15 and rectangle 1 of height
                    // 50: 10000 + 15 + 200 * 3 = 10615 for row 3.
                    BScanPtrPositionY = RectangleOffset + TALTEREX.Common.CScanMousePosition_Linear_X + textureWidth * tex_loop_y;

                    if (BScanPtrPositionY >= AnalyseData.cScanBuffer[TALTEREX.Common.CurrentCScanLayer_2D - 0].Length)
                    {
                        ptrData[0] = colorLine_uint;
                        for (tex_loop_x = 1; tex_loop_x < s.Width; tex_loop_x++)
                        {
                            ptrData[s.Width - tex_loop_x] = colorBackground_uint;
                        }
                    }


                    else
                    {

                        colour = CalculateColour(AnalyseData.cScanBuffer[TALTEREX.Common.CurrentCScanLayer_2D][BScanPtrPositionY], colourScaleFixed);
                        if (double.IsNaN(colour))
                            colour = 0;
                        BScan_Y_Colour = TALTEREX.CommonDevices.ColourClass.getColourValue(colour);

                        ptrData[0] = colorLine_uint;

                        for (tex_loop_x = 1; tex_loop_x < s.Width; tex_loop_x++)
                        {
                            // Columns are written at Width - x, so bars extend leftward from the
                            // right edge, e.g. a width of 50 and a colour of 0.4 colour columns 30
                            // to 49.
                            if (tex_loop_x > colour * s.Width)
                            {
                                ptrData[s.Width - tex_loop_x] = colorBackground_uint;
                            }
                            else
                            {
                                ptrData[s.Width - tex_loop_x] = (uint)BScan_Y_Colour.ToArgb();
                            }
                        }
                    }
                    // Step up one row, converting the byte pitch to 32-bit texels.
                    ptrData -= pitch / 4;
                }

                tex.UnlockRectangle(0);
            }
            catch (Exception)
            {
                try
                {
                    tex.UnlockRectangle(0);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
    }
}
