/*
 * Exports the rendered C-scan to image files and draws the scale strips, the Y-axis B-scan strip
 * and the background-coloured masks through the shared Direct3D device. Both texture exports point
 * the shared GridRect and the x/y scroll offsets at an offscreen surface, call DrawGrid(false),
 * then put those fields back so the on-screen view keeps its geometry. TextureToBitmap does this
 * once per square tile and merges the saved tiles into one image. The drawing helpers build a
 * vertex buffer on each call, draw one triangle strip per rectangle, dispose the buffer and report
 * success as a bool. The masking helpers paint colorBackground rectangles over the borders around
 * the plots.
 */
using System;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        /// <summary>
        /// Saves whatever render target 0 of the device currently holds, so the file has that
        /// target's size and contents from the last frame drawn, not a freshly composed export.
        /// </summary>
        public void ScreenToBitmap(String filename, ImageFileFormat IFF)
        {
            // SurfaceLoader writes the surface in the ImageFileFormat chosen by the caller.
            SurfaceLoader.Save(filename, IFF, d3dDevice.GetRenderTarget(0));           
        }

        /// <summary>
        /// Single-pass export into one surface of CScanWidth by CScanLength. It sets DoScan and
        /// RefreshCScan before drawing and clears only DoScan at the end. DoScan is cleared even
        /// when an exception was caught, because that step sits outside the try.
        /// </summary>
        public void TextureToBitmapOLD(String filename, ImageFileFormat IFF)
        {            

            // These shared flags are set before the offscreen draw begins; only DoScan is reset
            // when the method finishes.
            TALTEREX.Common.DoScan = true;
            TALTEREX.Common.RefreshCScan = true;

            // Any exception not caught by the staged blocks below is shown as full text, and the
            // method then still clears DoScan.
            try
            {
                //When saving, this function draws the current grid onto a texture.
                //here we can set the generated bitmap dimensions, and the Y roll required to pass over all the plots                
                try
                {   
                    // The Scratch-pool surface is CScanWidth pixels wide and CScanLength pixels
                    // high, so the export is as long as the whole scan.
                    OffScreenSurface = d3dDevice.CreateOffscreenPlainSurface(TALTEREX.Common.CScanWidth , TALTEREX.Common.CScanLength , Format.A8R8G8B8, Pool.Scratch);
                }
                catch (Exception)
                {
                    // Each setup stage reports a failure with its own numbered message and
                    // execution carries on to the next stage. A later call on a missing object
                    // then falls through to the outer catch.
                    MessageBox.Show("1: ");
                } 
                
                try
                {
                    // RenderToSurface is created at the same size and format as the surface, with
                    // no depth buffer.
                    rts = new RenderToSurface(d3dDevice, TALTEREX.Common.CScanWidth, TALTEREX.Common.CScanLength, Format.A8R8G8B8, false, DepthFormat.Unknown);                
                }
                catch (Exception)
                {
                    // A failure here leaves rts unassigned for this call, so BeginScene below
                    // raises its own error.
                    MessageBox.Show("2: ");
                }

                try
                {
                    // From this call until EndScene, DrawGrid renders into OffScreenSurface
                    // instead of the window.
                    rts.BeginScene(OffScreenSurface);
                }
                catch (Exception)
                {
                    // A failed BeginScene is reported, but the grid fields are still altered and
                    // DrawGrid is still called below.
                    MessageBox.Show("3: ");
                }

                /* Set the grid to reflect the bitmap dimensions */

                OffsetOfRectangle = ((numberOfRectangles * TALTEREX.Common.CScanWidth) - TALTEREX.Common.CScanLength); //this is the amount of pixels by which the data must be rolled (texture x)

                // GridRect is saved before being replaced with a square of CScanWidth on each side
                // at the origin. It must be restored before the next on-screen frame, which reads
                // the same field.
                GridRectTemp = GridRect;
                GridRect.Width = TALTEREX.Common.CScanWidth;
                GridRect.Height = TALTEREX.Common.CScanWidth;
                GridRect.X = 0;
                GridRect.Y = 0;

                // Worked example for forwards travel: with numberOfRectangles 4, CScanWidth 256
                // and CScanLength 900, OffsetOfRectangle is 1024 - 900 = 124, so the grid is
                // scrolled by -124. For any other direction it starts unscrolled.
                yGridOffsetScrollTemp = yGridOffsetScroll;
                if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                {
                    yGridOffsetScroll = -OffsetOfRectangle;
                }
                else
                {
                    yGridOffsetScroll = 0;
                }
                // The horizontal scroll is zeroed for the export and saved so the live view's pan
                // is kept.
                xGridOffsetScrollTemp = xGridOffsetScroll;
                xGridOffsetScroll = 0;

                // Draws the grid with the temporary geometry into the surface bound by
                // rts.BeginScene.
                DrawGrid(false);

                /* Set back the grid rectangles and then plot the CScan with full grid */

                GridRect = GridRectTemp;
                // The saved scroll offsets are restored immediately after drawing; without this
                // the live display would keep the export offsets.
                yGridOffsetScroll  = yGridOffsetScrollTemp;
                xGridOffsetScroll = xGridOffsetScrollTemp;

                // EndScene completes the offscreen scene, so it has to come before the surface is
                // saved.
                rts.EndScene(Filter.None);
                // The saved file is in the caller's ImageFileFormat at the exact filename given.
                SurfaceLoader.Save(filename, IFF, OffScreenSurface);

            }
            catch (Exception Ex)
            {                
                // The full exception text, including the stack trace, is shown to the user.
                MessageBox.Show(Ex.ToString());
            }
            
            TALTEREX.Common.DoScan = false;
        }

        /// <summary>
        /// Exports the scan as square tiles of CScanWidth pixels, one per step along CScanLength.
        /// Each tile is saved as a temporary BMP, the tiles are merged into one image saved in the
        /// requested format, and the temporary files are deleted. A progress dialog is shown for
        /// the duration.
        /// </summary>
        public void TextureToBitmap(String filename, System.Drawing.Imaging.ImageFormat IFF)
        {
            // The dialog and the saved length are created before the try, so the closing steps at
            // the end can run whether the export succeeded or failed.
            TALTEREX.ScanDetailsForm SDF = new TALTEREX.ScanDetailsForm();
            // The original CScanLength is written back at the end whatever happens in between.
            int YTemp = TALTEREX.Common.CScanLength;
            // Any exception from tile sizing, merging or saving is caught below and shown as text;
            // cleanup still follows.
            try
            {
                // IEEERemainder rounds the quotient to the nearest integer, so the result can be
                // negative. For 900 and 256 it gives 900 - 4*256 = -124; for 800 and 256 it gives
                // 800 - 3*256 = 32. If CScanWidth is 0 the result is NaN, and the integer division
                // below then throws.
                double rem = Math.IEEERemainder(TALTEREX.Common.CScanLength, TALTEREX.Common.CScanWidth);                

                // Any non-zero remainder, positive or negative, adds one tile for the partial
                // piece. 900/256 gives 3 + 1 = 4 tiles, 768/256 gives exactly 3, and a length of
                // 100 gives 0 + 1 = 1.
                int AmountOfBitmaps = 0;
                if (rem != 0)
                {
                    AmountOfBitmaps = (TALTEREX.Common.CScanLength / TALTEREX.Common.CScanWidth) + 1;
                }
                else
                {
                    AmountOfBitmaps = (TALTEREX.Common.CScanLength / TALTEREX.Common.CScanWidth);
                }
                // A CScanLength of 0 gives 0 tiles, so at least one tile is always rendered.
                if (AmountOfBitmaps < 1)
                    AmountOfBitmaps = 1;

                // The dialog is configured as a topmost, centred, non-closable status window with
                // its action button hidden.
                SDF.TopMost = true;
                SDF.ShowCloseButton = false;
                SDF.label_Title.Text = "Saving Image";
                SDF.StartPosition = FormStartPosition.CenterScreen;
                SDF.progressBar1.MarqueeAnimationSpeed = 1000;
                SDF.progressBar1.Step = 1;
                SDF.button1.Visible = false;
                SDF.ShowCloseButton = false;
                SDF.ShowMaximizeButton = false;
                SDF.RefreshForm();
                // Show is non-modal, so the export loop runs straight on while the dialog stays
                // up.
                SDF.Show();

                // The bar runs from 0 to 100 and is advanced by hand once per tile rather than by
                // Step.
                SDF.progressBar1.Maximum = 100;
                SDF.progressBar1.Minimum = 0;
                SDF.progressBar1.Value = 0;
                SDF.label1.Text = "Please wait.... Saving to " + filename;

                //When saving, this function draws the current grid onto a texture.
                //here we can set the generated bitmap dimensions, and the Y roll required to pass over all the plots
                String[] Filenames = new String[AmountOfBitmaps];
                // Filenames receives each tile's temporary path in tile order; it is the list
                // handed to the merge step.
                String CurrentFilename = "";

                // One pass of this loop renders and saves one square tile.
                for (int u = 0; u < AmountOfBitmaps; u++)
                {
                    // Errors while updating progress are ignored, so a display problem cannot stop
                    // the export.
                    try
                    {
                        // Integer division sets the step. With 4 tiles the bar shows 0, 25, 50, 75
                        // and then 100 at the end; with more than 100 tiles 100/AmountOfBitmaps is
                        // 0 and the bar stays at 0 until the end.
                        SDF.progressBar1.Value = (SDF.progressBar1.Maximum / AmountOfBitmaps) * u;
                        SDF.progressBar1.Refresh();
                        // Window messages are pumped only while no scan is running, which keeps
                        // the dialog painted during a long save; the short sleep runs on every
                        // tile.
                        if (TALTEREX.Common.DoScan == false) { Application.DoEvents(); }
                        // Sleeps 10 ms per tile whether or not messages were pumped.
                        Thread.Sleep(10);
                    }
                    catch (Exception Ex)
                    {
                    }

                    // A new square Scratch surface and RenderToSurface of CScanWidth on each side
                    // are made for every tile.
                    try
                    {
                        // Each tile gets its own surface, which is disposed again at the end of
                        // the iteration.
                        OffScreenSurface = d3dDevice.CreateOffscreenPlainSurface(TALTEREX.Common.CScanWidth, TALTEREX.Common.CScanWidth, Format.A8R8G8B8, Pool.Scratch);
                        rts = new RenderToSurface(d3dDevice, TALTEREX.Common.CScanWidth, TALTEREX.Common.CScanWidth, Format.A8R8G8B8, false, DepthFormat.Unknown);

                        // Binds this tile's surface so the DrawGrid call below renders into it.
                        rts.BeginScene(OffScreenSurface);
                    }
                    catch (Exception Ex)
                    {
                        // A setup failure is reported, but the loop still goes on to draw and save
                        // this tile.
                        MessageBox.Show("3: ");
                    }

                    /* Set the grid to reflect the bitmap dimensions */

                    OffsetOfRectangle = ((numberOfRectangles * TALTEREX.Common.CScanWidth) - TALTEREX.Common.CScanLength); //this is the amount of pixels by which the data must be rolled (texture x)

                    // As in the single-pass export, the live GridRect is saved and replaced with a
                    // CScanWidth square at the origin for this tile.
                    GridRectTemp = GridRect;                        
                    GridRect.Width = TALTEREX.Common.CScanWidth;                        
                    GridRect.Height = TALTEREX.Common.CScanWidth;
                    GridRect.X = 0;
                    GridRect.Y = 0;

                    // The forwards base offset is -OffsetOfRectangle, then the tile's own shift is
                    // subtracted below.
                    yGridOffsetScrollTemp = yGridOffsetScroll;
                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                    {
                        yGridOffsetScroll = -OffsetOfRectangle;
                    }
                    else
                    {
                        yGridOffsetScroll = 0;
                    }

                    // Worked example for forwards travel with numberOfRectangles 4, width 256 and
                    // length 900: rem is -124, so the else branch runs and gives -124 - (u*256 -
                    // 124) = -256*u, i.e. 0, -256, -512, -768 for tiles 0 to 3.
                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                    {
                        if (rem > 0)
                        {
                            // When rem is positive, the partial-tile amount (CScanWidth - rem) is
                            // added back to the scroll; for length 800 with width 256 that amount
                            // is 224.
                            yGridOffsetScroll -= (u * TALTEREX.Common.CScanWidth) - (TALTEREX.Common.CScanWidth - (int)rem);
                        }
                        else
                        {
                            // A negative or zero rem is added directly to the tile offset, so a
                            // negative remainder cancels part of the base offset as in the example
                            // above.
                            yGridOffsetScroll -= (u * TALTEREX.Common.CScanWidth) + (int)rem;
                        }
                    }
                    else
                    {
                        // For other directions each tile simply starts CScanWidth pixels further
                        // along: 0, -256, -512 for width 256.
                        yGridOffsetScroll -= (u * TALTEREX.Common.CScanWidth);
                    }

                    // Horizontal pan is zeroed for the tile and saved so the live view can be put
                    // back afterwards.
                    xGridOffsetScrollTemp = xGridOffsetScroll;
                    xGridOffsetScroll = 0;

                    // Renders this tile's slice of the grid into the bound surface.
                    DrawGrid(false);

                    /* Set back the grid rectangles and then plot the CScan with full grid */
                    GridRect = GridRectTemp;
                    // Restores the live scroll values before the next tile overrides them again.
                    yGridOffsetScroll = yGridOffsetScrollTemp;
                    xGridOffsetScroll = xGridOffsetScrollTemp;

                    // Ends the scene so the surface holds the finished tile before it is saved.
                    rts.EndScene(Filter.None);
                    
                    // Tiles are always written as BMP next to the target, named filename plus
                    // ".u.bmp"; for "scan.png" tile 0 is "scan.png.0.bmp".
                    CurrentFilename = filename + "." + u.ToString() + ".bmp";
                    SurfaceLoader.Save(CurrentFilename, ImageFileFormat.Bmp, OffScreenSurface);
                    // The path is recorded at index u, so Filenames stays in the same order as the
                    // tiles were rendered.
                    Filenames[u] = CurrentFilename;
                    
                    // Releases the tile surface before the next iteration creates a new one.
                    OffScreenSurface.Dispose();                        
                }

                // The tile paths are handed over in tile order, and the image returned by the
                // merge is what gets saved.
                TALTEREX.Utilities U = new TALTEREX.Utilities();
                // MergeImagesFilename reads the tile files listed in Filenames and returns one
                // combined image.
                Image image1 = U.MergeImagesFilename(Filenames);                
                
                // Errors when setting the bar to full are ignored so they cannot stop the final
                // save.
                try
                {
                    // Sets the bar to 100 once all tiles are done, since the per-tile steps stop
                    // short of it.
                    SDF.progressBar1.Value = SDF.progressBar1.Maximum;
                }
                catch
                { }

                // The merged image is written to the caller's filename in the requested
                // System.Drawing format; GC.Collect follows to release memory held by the large
                // merged image.
                image1.Save(filename, IFF);
                // Forces a collection before the temporary files are deleted.
                System.GC.Collect();
                
                //Remove all temp bitmaps                
                for (int u = 0; u < AmountOfBitmaps; u++)
                {
                    // Each temporary tile is made a normal file first so read-only flags do not
                    // block deletion. Each failure is ignored on its own, so the remaining tiles
                    // are still tried.
                    try
                    {
                        CurrentFilename = filename + "." + u.ToString() + ".bmp";
                        // Clears any attributes so the delete below is not refused on a read-only
                        // file.
                        System.IO.File.SetAttributes(CurrentFilename, FileAttributes.Normal);
                        System.IO.File.Delete(CurrentFilename);
                    }
                    catch (Exception)
                    {
                    }
                }

            }
            catch (Exception Ex)
            {
                // Shows the full exception text; the dialog is still closed and the shared values
                // are reset below.
                MessageBox.Show(Ex.ToString());             
            }

            // Closing errors are ignored so that the reset and Dispose below always run.
            try
            {
                // Closes the progress dialog whether or not the export succeeded.
                SDF.Close();                
            }
            catch
            { }

            // Restores the saved length and clears DoScan on every path, including after an
            // exception.
            TALTEREX.Common.CScanLength = YTemp;
            // DoScan is cleared on every path, including after an exception.
            TALTEREX.Common.DoScan = false;
            // Disposes the progress dialog once it has been closed.
            SDF.Dispose();
        }

        #region Scale Drawing Functions

        /// <summary>
        /// Draws the Y-axis scale as one textured quad per rectangle, positioned by
        /// SetupYScaleVertecies from the current vertical scroll. A Default-pool vertex buffer is
        /// built and disposed on every call. Draw errors inside the loop are ignored and still
        /// return true; failures while building the buffer return false.
        /// </summary>
        private bool DrawYScale()
        {
            try
            {
                // The buffer holds numberOfVerticiesPerRectangle vertices for each of
                // numberOfRectangles, matching the array filled below.
                vBuffer = new VertexBuffer(typeof(CustomVertex.TransformedTextured), numberOfVerticiesPerRectangle * numberOfRectangles, d3dDevice, Usage.None, CustomVertex.TransformedTextured.Format, Pool.Default);
                yScaleSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle * numberOfRectangles];

                // Vertex positions depend on yGridOffsetScroll, so the scale scrolls together with
                // the grid.
                SetupYScaleVertecies(yGridOffsetScroll);

                vBuffer.SetData(yScaleSurface, 0, 0);
                d3dDevice.SetStreamSource(0, vBuffer, 0);

                // Rectangle i is drawn with yScaleTex[i], since the counter starts at 0 and rises
                // by one per strip.
                TextureCounter = 0;

                try
                {
                    // The loop count is the array length divided by VertexPerRectangle, and each
                    // strip starts at i * VertexPerRectangle in the buffer.
                    for (int i = 0; i < yScaleSurface.Length / VertexPerRectangle; i++)
                    {
                        d3dDevice.SetTexture(0, yScaleTex[TextureCounter]);
                        d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, i * VertexPerRectangle, PrimativeCountRectangle);

                        TextureCounter++;
                    }
                }
                catch (Exception)
                {
                }

                
                // The buffer is released every frame and rebuilt on the next call.
                vBuffer.Dispose();
                yScaleSurface = null;

                return true;
            }
            catch (Exception Ex)
            {
                // On failure the buffer is disposed only if it was created, and the vertex array
                // is dropped.
                if(vBuffer != null) vBuffer.Dispose();
                yScaleSurface = null;
                return false;
            }
        }

        /// <summary>
        /// Draws the X-axis scale as one textured quad at xAxisScaleRect, moved horizontally by
        /// xGridOffsetScroll. It also advances the shared LineToDraw2 counter on every call.
        /// </summary>
        private bool DrawXScale()
        {
            try
            {
                // LineToDraw2 counts up and wraps to 0: with s.Height 100 it cycles 0, 1, …, 99,
                // 0.
                if (LineToDraw2 >= s.Height - 1)
                {
                    LineToDraw2 = 0;
                }
                else
                {
                    LineToDraw2++;
                }

                // Only one rectangle's vertices are needed for this single quad.
                vBuffer = new VertexBuffer(typeof(CustomVertex.TransformedTextured), numberOfVerticiesPerRectangle, d3dDevice, Usage.None, CustomVertex.TransformedTextured.Format, Pool.Default);
                xScaleSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle];

                // Moving the rectangle's X by the scroll keeps the scale aligned with the
                // horizontally panned grid.
                xAxisScaleRect.X = xGridOffsetScroll;
                setupSingleSurface(ref xScaleSurface, xAxisScaleRect, 0, 0, 0);

                vBuffer.SetData(xScaleSurface, 0, 0);
                d3dDevice.SetStreamSource(0, vBuffer, 0);
                d3dDevice.SetTexture(0, xScaleTex);
                // Two triangles in a strip make the single quad.
                d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
                xScaleSurface = null;
                vBuffer.Dispose();

                return true;
            }
            catch (Exception Ex)
            {
                xScaleSurface = null;
                vBuffer.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Draws the B-scan strip along the Y axis. It first refreshes each strip texture through
        /// the plot helpers, then sets the colour effect's parameters and draws each rectangle
        /// through every pass of its technique. Forwards travel updates the textures in reverse
        /// index order; other directions update them in index order. Plot and draw errors are
        /// ignored; a failure while building the vertex buffer is shown and returns false.
        /// </summary>
        private bool DrawY_BScan()
        {
            try
            {
                // In rainbow mode nothing is drawn, and true is returned, unless the loaded A-scan
                // data file exists.
                if (TALTEREX.Common.Show_BScan_Rainbow && !System.IO.File.Exists(TALTEREX.Common.SaveAScanData_Loaded))
                {
                    return true;
                }

                d3dDevice.VertexFormat = CustomVertex.TransformedTextured.Format;
                // Vertex format is set on the device before the buffer is created, and again
                // before it is filled.
                vBufferYBScan = new VertexBuffer(typeof(CustomVertex.TransformedTextured), (numberOfVerticiesPerRectangle * numberOfRectangles), d3dDevice, Usage.None, CustomVertex.TransformedTextured.Format, Pool.Default);
                yBScanSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle * numberOfRectangles];

                d3dDevice.VertexFormat = CustomVertex.TransformedTextured.Format;
                SetupYBScanVertecies(yGridOffsetScroll);

                vBufferYBScan.SetData(yBScanSurface, 0, 0);
                d3dDevice.SetStreamSource(0, vBufferYBScan, 0);

                // The counter is reset here and again before each draw loop, where it picks
                // yBScanTex[i] for rectangle i.
                TextureCounter = 0;

                // With no textures allocated the method returns true before any plotting or
                // drawing.
                if (yBScanTex == null)
                {
                    return true;
                }        
                
                try
                {                    
                    // Forwards travel updates the textures in reverse: with 4 rectangles, i = 0
                    // writes yBScanTex[3] and i = 3 writes yBScanTex[0], while i and the count are
                    // passed as given.
                    if (TALTEREX.Common.DirectionOfTravelCScan_DuringScan == TALTEREX.Common.ScanTravelDirection.Forwards)
                    {
                        for (int i = 0; i < yBScanSurface.Length / VertexPerRectangle; i++)
                        {
                            // Textures that have already been disposed are skipped during the
                            // update.
                            if (yBScanTex[(yBScanSurface.Length / VertexPerRectangle - 1) - i].Disposed == false)
                            {
                                if (TALTEREX.Common.Show_BScan_Rainbow == true)
                                {
                                    //plot vertical
                                    int PlotYAxisBscanRainbow_Result = PlotYAxisBscanRainbow(ref yBScanTex[(yBScanSurface.Length / VertexPerRectangle - 1) - i], i, yBScanSurface.Length / VertexPerRectangle);

                                    // A result of 1 from the batched rainbow plot makes the same
                                    // texture be replotted with the non-batched routine.
                                    if (PlotYAxisBscanRainbow_Result == 1)
                                    {
                                        PlotYAxisBscanRainbow_NonBatch(ref yBScanTex[(yBScanSurface.Length / VertexPerRectangle - 1) - i], i, yBScanSurface.Length / VertexPerRectangle);
                                    }
                                }
                                else
                                {                                
                                    //draw single colour bscan
                                    PlotYAxisBscan(ref yBScanTex[(yBScanSurface.Length / VertexPerRectangle - 1) - i], i, yBScanSurface.Length / VertexPerRectangle, TALTEREX.Common.Number_NScan_Lines);
                                }
                            }
                        }                    

                        // The rainbow trigger is cleared only after every texture has been
                        // refreshed.
                        TALTEREX.Common.RainbowAxis_Trigger = false;
                                                                                              
                        // Solid-colour mode sets SingleColourOnly to 1 and passes the colour as a
                        // normalised RGBA vector. For example, ARGB 255,128,64,0 becomes (0.502,
                        // 0.251, 0, 1). Any other mode sets the flag to 0.
                        if (TALTEREX.Common.BScan_ColourType == TALTEREX.Common.BScanType.SolidColour && TALTEREX.Common.Show_BScan_Rainbow == false)
                        {
                            Technique = EffectHandle.FromString("SingleColourOnly");
                            effect_Colour.SetValue(Technique, 1);

                            Technique = EffectHandle.FromString("FillColour");
                            effect_Colour.SetValue(Technique, new Vector4(Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).R / 255f, Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).G / 255f, Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).B / 255f, Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).A / 255f));
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("SingleColourOnly");
                            effect_Colour.SetValue(Technique, 0);
                        }
                        effect_Colour.Technique = "BlockTechnique";


                        // The rainbow default-colour mode uses the B-scan gradient, while every
                        // other mode uses the shared ScaleTex gradient.
                        if (TALTEREX.Common.Show_BScan_Rainbow == true && TALTEREX.Common.BScan_Rainbow_Default_Colours == true)
                        {
                            Technique = EffectHandle.FromString("GradientTexture");
                            effect_Colour.SetValue(Technique, ScaleTex_BScan);
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("GradientTexture");
                            effect_Colour.SetValue(Technique, ScaleTex);
                        }

                        // MaxValue is 128 only for linear rainbow; log rainbow and non-rainbow
                        // modes use 256.
                        if (TALTEREX.Common.Show_BScan_Rainbow == true && TALTEREX.Common.RainbowAxis_LogScale == false)
                        {
                            Technique = EffectHandle.FromString("MaxValue");
                            effect_Colour.SetValue(Technique, 128);
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("MaxValue");
                            effect_Colour.SetValue(Technique, 256);
                        }

                        // UseLog follows the log-scale setting only in rainbow mode and is 0
                        // otherwise.
                        if (TALTEREX.Common.Show_BScan_Rainbow == true)
                        {
                            Technique = EffectHandle.FromString("UseLog");
                            effect_Colour.SetValue(Technique, TALTEREX.Common.RainbowAxis_LogScale == true ? 1f : 0f);
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("UseLog");
                            effect_Colour.SetValue(Technique, 0);
                        }

                        // The draw loop goes in index order even though the forwards update ran in
                        // reverse, so rectangle i always shows yBScanTex[i].
                        TextureCounter = 0;
                        for (int i = 0; i < yBScanSurface.Length / VertexPerRectangle; i++)
                        {
                            // The count check stops indexing past the texture array when there are
                            // more rectangles than textures.
                            if (TextureCounter < yBScanTex.Length)
                            {                                
                                Technique = EffectHandle.FromString("ZENRITIXTexture");
                                effect_Colour.SetValue(Technique, yBScanTex[TextureCounter]);

                                    // Begin returns the number of passes in BlockTechnique, and
                                    // the strip is drawn once inside each pass.
                                    int X = effect_Colour.Begin(FX.None);
                                    for (int pass = 0; pass < X; pass++)
                                    {
                                        effect_Colour.BeginPass(pass);
                                        d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, i * VertexPerRectangle, PrimativeCountRectangle);
                                        effect_Colour.EndPass();
                                    }
                                    effect_Colour.End();
                            }
                            TextureCounter++;
                        }
                    }

                    else
                    {
                        // For other travel directions, texture i is refreshed in step with
                        // rectangle i, with no Disposed check on the update.
                        for (int i = 0; i < yBScanSurface.Length / VertexPerRectangle; i++)
                        {                            
                            if (TALTEREX.Common.Show_BScan_Rainbow == true)
                            {
                                //plot vertical
                                if (PlotYAxisBscanRainbow(ref yBScanTex[i], i, yBScanSurface.Length / VertexPerRectangle) == 1)
                                {
                                    PlotYAxisBscanRainbow_NonBatch(ref yBScanTex[i], i, yBScanSurface.Length / VertexPerRectangle);
                                }
                            }
                            else
                            {
                                //draw single colour bscan
                                PlotYAxisBscan(ref yBScanTex[i], i, yBScanSurface.Length / VertexPerRectangle, TALTEREX.Common.Number_NScan_Lines);
                            }
                        }

                        // After the update the effect is set up exactly as in the forwards branch
                        // before drawing.
                        TALTEREX.Common.RainbowAxis_Trigger = false;

                        if (TALTEREX.Common.BScan_ColourType == TALTEREX.Common.BScanType.SolidColour && TALTEREX.Common.Show_BScan_Rainbow == false)
                        {
                            Technique = EffectHandle.FromString("SingleColourOnly");
                            effect_Colour.SetValue(Technique, 1);

                            Technique = EffectHandle.FromString("FillColour");
                            effect_Colour.SetValue(Technique, new Vector4(Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).R / 255f, Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).G / 255f, Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).B / 255f, Color.FromArgb((int)TALTEREX.Common.BScan_SolidColour).A / 255f));
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("SingleColourOnly");
                            effect_Colour.SetValue(Technique, 0);
                        }
                        effect_Colour.Technique = "BlockTechnique";


                        if (TALTEREX.Common.Show_BScan_Rainbow == true && TALTEREX.Common.BScan_Rainbow_Default_Colours == true)
                        {
                            Technique = EffectHandle.FromString("GradientTexture");
                            effect_Colour.SetValue(Technique, ScaleTex_BScan);
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("GradientTexture");
                            effect_Colour.SetValue(Technique, ScaleTex);
                        }

                        if (TALTEREX.Common.Show_BScan_Rainbow == true && TALTEREX.Common.RainbowAxis_LogScale == false)
                        {
                            Technique = EffectHandle.FromString("MaxValue");
                            effect_Colour.SetValue(Technique, 128);
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("MaxValue");
                            effect_Colour.SetValue(Technique, 256);
                        }

                        if (TALTEREX.Common.Show_BScan_Rainbow == true)
                        {
                            Technique = EffectHandle.FromString("UseLog");
                            effect_Colour.SetValue(Technique, TALTEREX.Common.RainbowAxis_LogScale == true ? 1f : 0f);
                        }
                        else
                        {
                            Technique = EffectHandle.FromString("UseLog");
                            effect_Colour.SetValue(Technique, 0);
                        }

                        TextureCounter = 0;
                        // This draw loop skips textures that have been disposed, as well as
                        // counting past the end of the array.
                        for (int i = 0; i < yBScanSurface.Length / VertexPerRectangle; i++)
                        {
                            if (TextureCounter < yBScanTex.Length && yBScanTex[TextureCounter].Disposed == false)
                            {                                
                                Technique = EffectHandle.FromString("ZENRITIXTexture");
                                effect_Colour.SetValue(Technique, yBScanTex[TextureCounter]);

                                int X = effect_Colour.Begin(FX.None);
                                for (int pass = 0; pass < X; pass++)
                                {
                                    effect_Colour.BeginPass(pass);
                                    d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, i * VertexPerRectangle, PrimativeCountRectangle);
                                    effect_Colour.EndPass();
                                }
                                effect_Colour.End();
                            }                            
                            TextureCounter++;
                        }
                    }
                }
                catch (Exception Ex_BScan_Plot)
                {}
                                
                // The B-scan buffer is released after every draw and rebuilt on the next call.
                vBufferYBScan.Dispose();
                yBScanSurface = null; 

                return true;
                
            }
            catch (Exception Ex)
            {
                // Shows the error, releases the buffer and reports failure to the caller.
                MessageBox.Show(Ex.ToString());
                vBufferYBScan.Dispose();
                yBScanSurface = null;
                return false;
            }
        }
        
        /// <summary>
        /// Paints a background-coloured band from the top-left corner across the whole control
        /// width, as tall as xAxisBScanRect. The copied rectangle supplies only the struct, because
        /// all four fields are overwritten.
        /// </summary>
        private bool Draw_Masking_BScan_Rainbow_X()
        {
            try
            {                                
                //Left
                Rectangle BScanMaskingRect_Temp = xAxisBScanRect;
                BScanMaskingRect_Temp.X = 0; BScanMaskingRect_Temp.Y = 0;
                BScanMaskingRect_Temp.Height = xAxisBScanRect.Height;
                // Width is the full control width, so the band covers the top edge from the left
                // to the right border.
                BScanMaskingRect_Temp.Width = currentControl.Width;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanMaskingRect_Temp, colorBackground);
                
                return true;
            }
            catch (Exception Ex)
            {
                vBuffer.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Masks the right-hand column over the full control height with the width of
        /// yAxisBScanRect. For a control 800 wide and a strip 60 wide the band spans x 740 to 800.
        /// </summary>
        private bool Draw_Masking_BScan_Y()
        {
            try
            {
                Rectangle BScanMaskingRect_Temp = xAxisBScanRect;
                BScanMaskingRect_Temp.X = (currentControl.Width - yAxisBScanRect.Width); BScanMaskingRect_Temp.Y = 0;
                BScanMaskingRect_Temp.Height = currentControl.Height;
                BScanMaskingRect_Temp.Width = yAxisBScanRect.Width;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanMaskingRect_Temp, colorBackground);

                return true;
            }
            catch (Exception Ex)
            {
                vBuffer.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Masks the same right-hand column, but only over the height of the X-axis scale band,
        /// from xAxisScaleRect.Top down.
        /// </summary>
        private bool Draw_Masking_BScan_Rainbow_Y()
        {
            try
            {                               
                //Right
                Rectangle BScanMaskingRect_Temp = xAxisBScanRect;
                BScanMaskingRect_Temp.X = (currentControl.Width - yAxisBScanRect.Width);
                BScanMaskingRect_Temp.Y = xAxisScaleRect.Top;
                BScanMaskingRect_Temp.Height = xAxisScaleRect.Height;
                BScanMaskingRect_Temp.Width = yAxisBScanRect.Width;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanMaskingRect_Temp, colorBackground);
                
                return true;
            }
            catch (Exception Ex)
            {
                vBuffer.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Paints background over the left Y-scale column at full control height and over the
        /// X-scale band at full control width. It also refreshes the shared unsigned copy of
        /// colorBackground; tempRect is a shared field reused between fills.
        /// </summary>
        private bool Draw_Masking_Scales()
        {
            try
            {
                // The colour is converted to its unsigned ARGB value and stored in a shared field.
                colorBackground_uint = (uint)colorBackground.ToArgb();

                // The first fill is the left column, with the width of the Y scale and the full
                // control height.
                tempRect.X = 0; tempRect.Y = 0;
                tempRect.Height = ControlHeight;
                tempRect.Width = yAxisScaleRect.Width;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, tempRect, colorBackground);

                // The second fill is the X-scale band, spanning the whole control width.
                tempRect.X = 0; tempRect.Y = xAxisScaleRect.Y;
                tempRect.Height = xAxisScaleRect.Height;
                tempRect.Width = ControlWidth;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, tempRect, colorBackground);
                
                return true;
            }
            catch (Exception Ex)
            {
                vBuffer.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Covers the corner where the two scales meet. The first fill starts 2 pixels above the
        /// X-scale top and is 3 pixels taller, so with Top 500 and Height 40 it spans 498 to 541.
        /// The second covers exactly 500 to 540 and is one pixel wider than the Y scale.
        /// </summary>
        private bool Draw_Masking_Scales_BottomLeft()
        {
            try
            {
                colorBackground_uint = (uint)colorBackground.ToArgb();
                
                tempRect = xAxisBScanRect;
                tempRect.X = 0; tempRect.Y = xAxisScaleRect.Top - 2;
                tempRect.Height = xAxisScaleRect.Height + 3;
                tempRect.Width = yAxisScaleRect.Width;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, tempRect, colorBackground);

                tempRect = xAxisBScanRect;
                tempRect.X = 0; tempRect.Y = xAxisScaleRect.Top;
                tempRect.Height = xAxisScaleRect.Height;
                tempRect.Width = yAxisScaleRect.Width + 1;
                CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, tempRect, colorBackground);
                
                return true;
            }
            catch (Exception Ex)
            {
                vBuffer.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Paints background over the edges of the B-scan area only while Show_BScan is on. Which
        /// corners are filled depends on the rainbow mode and axis. BScanMaskingRect keeps its size
        /// from elsewhere; only its position is set here, and the final position it is left in
        /// stays in the shared field.
        /// </summary>
        private bool Draw_Masking_BScan()
        {
            try
            {
                if (TALTEREX.Common.Show_BScan == true)
                {
                    //Top
                    if (TALTEREX.Common.Show_BScan_Rainbow == false)
                    {
                        // In non-rainbow mode the mask is placed at the top-left origin.
                        BScanMaskingRect.X = 0; BScanMaskingRect.Y = 0;                        
                        CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanMaskingRect, colorBackground);                        
                    }


                    // In Y-axis rainbow mode the amplitude mask is resized to SideOffset by the
                    // B-scan height and filled at its existing position; BScanMaskingRect is only
                    // moved to the origin here.
                    if (TALTEREX.Common.Show_BScan_Rainbow && TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.Y_Axis)
                    {
                        //top left                        
                        BScanMaskingRect.X = 0; BScanMaskingRect.Y = 0;

                        BScanAmplitudeMaskingRect.Width = SideOffset;
                        BScanAmplitudeMaskingRect.Height = xAxisBScanRect.Height;
                        CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanAmplitudeMaskingRect, colorBackground);                        
                    }

                    //Right
                    if (TALTEREX.Common.Show_BScan_Rainbow == false)
                    {
                        // The right-hand mask is placed SideOffset from the right edge, at the
                        // top.
                        BScanMaskingRect.X = (ControlWidth - SideOffset); BScanMaskingRect.Y = 0;
                        CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanMaskingRect, colorBackground);
                    }

                    //bottom right
                    BScanMaskingRect.X = (ControlWidth - SideOffset); BScanMaskingRect.Y = (ControlHeight - TopBottomOffset);
                    // The bottom-right corner is always masked while the B-scan is shown, whatever
                    // the rainbow mode.
                    CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, BScanMaskingRect, colorBackground);
                }

                    //bottom left
                    BScanMaskingRect.X = 0;
                    BScanMaskingRect.Y = (ControlHeight - TopBottomOffset - 1);
                    BScanMaskingRect.Width += 1;
                    BScanMaskingRect.Width -= 1;

                return true;
            }
            catch (Exception Ex)
            {                
                vBuffer.Dispose();
                return false;
            }
        }

        #endregion
    }
}
