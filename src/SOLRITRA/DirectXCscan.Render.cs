/*
 * Draws one frame of the 2D C-scan view with Direct3D and, after presenting it, refreshes the
 * A-scan for the point under the cursor or on the rainbow B-scan strip. Render is the entry point.
 * It checks several guard flags, then takes Render_lock and builds two colour-scale textures for
 * the frame. Between BeginScene and EndScene it draws the grid, the selections, the scales, the
 * B-scans, the crosshairs and the setting-changed warning. Most of the decisions read and write
 * shared state in TALTEREX.Common. If an exception occurs, Render disposes and nulls the device,
 * so the next call takes the recovery branch. Draw_B_Scan_Border, Draw_AScanSettingChanged_Message
 * and DrawSurroundingBoarder are helpers called from inside the scene.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TALTEREX;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        /// <summary>
        /// Returns false when no frame is produced: during the initialisation guard, when the
        /// device is null or disposed, on a re-entrant call, or when DrawGrid or a B-scan step
        /// fails. Returns true after a finished frame. It also returns true when DeviceLostFlag is
        /// set and nothing is drawn, and after an exception that disposed the device.
        /// </summary>
        public bool Render()
        {
            // While this shared flag is set, nothing is drawn and no device recovery is attempted;
            // CurrentlyDrawing is cleared so the next call is not treated as re-entrant.
            if (TALTEREX.Common.StopResetingDirectXDuringInitialisation == true)
            {
                CurrentlyDrawing = false;
                return false;
            }
            // With no device, Render tries recovery and raises the refresh flags so the C-scan,
            // the rainbow axis (only when it is shown) and the A-scan font are rebuilt; it then
            // rebuilds the textures and skips this frame.
            if (d3dDevice == null)
            {
                CurrentlyDrawing = false;
                AttemptDeviceRecovery();
                TALTEREX.Common.RefreshCScan = true;
                if (TALTEREX.Common.Show_BScan_Rainbow == true)
                {
                    TALTEREX.Common.RainbowAxis_Trigger = true;
                }
                setupTextures(false);
                TALTEREX.Common.resetAScanFont = true;
                return false;
            }
            // A disposed but non-null device is not recovered here; the frame is just skipped.
            if (d3dDevice.Disposed == true)
            {
                CurrentlyDrawing = false;
                return false;
            }
            // A call that finds CurrentlyDrawing already set clears the flag and skips the frame,
            // so the following call can draw again.
            if (CurrentlyDrawing == true)
            {
                CurrentlyDrawing = false;
                return false;
            }

            // Render_lock serialises frames; CurrentlyDrawing is set only once inside the lock, so
            // the check above sees it for the whole frame.
            lock (Render_lock)
            {
                CurrentlyDrawing = true;
                // Set before the textures are constructed, so the finally block also cleans up
                // when a Texture constructor throws partway.
                bool frameTexturesCreated = false;
                try
                {
                  // When DeviceLostFlag is set, the whole body is skipped, and the method still
                  // falls through to return true below.
                  if (!CommonDirectX.DeviceLostFlag)  // Check for Lost Device or attempt to recover
                  {
                    // The device is checked again inside the lock because the catch block below
                    // can null d3dDevice between the first check and here.
                    if (d3dDevice == null)
                    {
                        CurrentlyDrawing = false;
                        return false;
                    }
                    // Two textures are built every frame from the current shared colour scales,
                    // and both are disposed at the end of the frame.
                    ColorTemp_BScan = Common.ColourScale_BScan;
                    frameTexturesCreated = true;
                    ScaleTex_BScan = new Texture(d3dDevice, ColorTemp_BScan, Usage.None, DataPool);
                    ColorTemp = TALTEREX.Common.ColourScale;
                    ScaleTex = new Texture(d3dDevice, ColorTemp, Usage.None, DataPool);
                    // Lighting is turned off because the vertex format set below is
                    // pre-transformed and textured, so the vertices carry no normals for lighting.
                    d3dDevice.RenderState.ZBufferEnable = true;
                    d3dDevice.RenderState.Lighting = false;

                    Common.DrawingMode = Common.DrawType.Solid;  /* Viewing Parameters */
                    // Maps Common.DrawingMode onto the Direct3D fill mode; any value not listed
                    // falls back to Solid.
                    switch (TALTEREX.Common.DrawingMode)
                    {
                        default:
                            d3dDevice.RenderState.FillMode = FillMode.Solid;                     /* Viewing Parameters */
                            break;
                        case TALTEREX.Common.DrawType.Point:
                            d3dDevice.RenderState.FillMode = FillMode.Point;                     /* Viewing Parameters */
                            break;
                        case TALTEREX.Common.DrawType.Wireframe:
                            d3dDevice.RenderState.FillMode = FillMode.WireFrame;                   /* Viewing Parameters */
                            break;
                        case TALTEREX.Common.DrawType.Solid:
                            d3dDevice.RenderState.FillMode = FillMode.Solid;                     /* Viewing Parameters */
                            break;
                    }
                    d3dDevice.RenderState.AlphaBlendEnable = false;
                    d3dDevice.SetRenderState(RenderStates.CullMode, 1);
                    // Only the colour target is cleared, to the shared 2D background colour.
                    d3dDevice.Clear(ClearFlags.Target, TALTEREX.Common.colorBackground_2D, 1.0f, 0);
                    // TransformedTextured vertices are already in screen coordinates, so the
                    // drawing calls below need no world, view or projection matrices.
                    d3dDevice.VertexFormat = CustomVertex.TransformedTextured.Format;
                    // The filter counter is reset and both filters run before any drawing, so
                    // every draw call in the scene sees freshly filtered data.
                    datafiltered = 0;
                    FilterData();
                    FilterDataLowPass();
                    // Forces DrawGrid to set up its grid vertices again on every frame.
                    AlreadySetupGridVerticies = false;
                    /**************************************************************************************************************************/
                    // All Drawing code goes here within BeginScene()/EndScene()
                    d3dDevice.BeginScene();
                    // On a grid failure, the scene is ended without Present, so nothing from this
                    // frame reaches the screen.
                    if (!DrawGrid(AlreadySetupGridVerticies))
                        {
                         CurrentlyDrawing = false;
                         d3dDevice.EndScene();
                         return false;
                    }

                    DrawAreaSelection();
                    DrawLineSelection();

                    // The border rectangle is widened by one pixel so that its right edge is
                    // drawn.
                    CommonDirectX.DrawRectangle(ref d3dDevice, new RectangleF(SurfaceRectsBorder.X, SurfaceRectsBorder.Y, SurfaceRectsBorder.Width + 1, SurfaceRectsBorder.Height),
                      Color.Black, 1, DirectXCommon.LineType.Dashed);

                    if ((TALTEREX.Common.CScan_Show_Scale))
                    {
                        Draw_Masking_Scales();
                        SetScaleIncrement();

                        // Works on a copy of yAxisScaleRect, so the field keeps its own Y and
                        // Height; its Y follows the vertical scroll offset and its height matches
                        // the surface border.
                        Rectangle localyAxisScaleRect = yAxisScaleRect;
                        localyAxisScaleRect.Y = yGridOffsetScroll;
                        localyAxisScaleRect.Height = (int)SurfaceRectsBorder.Height;
                        // Unlike the y-axis rectangle, the xAxisScaleRect field itself is changed,
                        // so the scrolled X stays in it after this frame.
                        xAxisScaleRect.X = xGridOffsetScroll;

                        // Inches use Increment_Inches, and millimetres or any other value use
                        // Increment. The x scale is passed 1 where the y scale is passed
                        // numberOfRectangles.
                        switch (TALTEREX.Common.MeasurmentDisplayType)
                        {
                            case Common.Measurment.Millimeters:
                                DrawScale_NoBitmap(xAxisScaleRect, true, 0, Increment, 0, 1, TALTEREX.Common.MeasurmentDisplayType);
                                DrawScale_NoBitmap(localyAxisScaleRect, false, 0, Increment, 0, numberOfRectangles, TALTEREX.Common.MeasurmentDisplayType);
                                break;
                            case Common.Measurment.Inches:
                                DrawScale_NoBitmap(xAxisScaleRect, true, 0, Increment_Inches, 0, 1, TALTEREX.Common.MeasurmentDisplayType);
                                DrawScale_NoBitmap(localyAxisScaleRect, false, 0, Increment_Inches, 0, numberOfRectangles, TALTEREX.Common.MeasurmentDisplayType);
                                break;
                            default:
                                DrawScale_NoBitmap(xAxisScaleRect, true, 0, Increment, 0, 1, TALTEREX.Common.MeasurmentDisplayType);
                                DrawScale_NoBitmap(localyAxisScaleRect, false, 0, Increment, 0, numberOfRectangles, TALTEREX.Common.MeasurmentDisplayType);
                                break;
                        }
                    }
                    // The outline around the C-scan is skipped while a zoom drag is in progress.
                    if ((TALTEREX.Common.MouseDownForCscanZooming == false) && (TALTEREX.Common.CScan_Show_Scale))
                    {
                        DrawSurroundingBoarder();
                    }

                    if (TALTEREX.Common.CScan_Show_Scale)
                    {
                        Draw_Masking_Scales_BottomLeft();
                    }

                    // Only when not new scanning must we draw the bscan
                    if (!(TALTEREX.Common.GetDataFlag) && !TALTEREX.Common.LoadingWindowStates && TALTEREX.Common.Show_BScan)
                    {
                        // This block runs only when no data is being acquired and window states
                        // are not loading. In rainbow mode, the two switches draw the X strip for
                        // X_Axis and the Y strip for Y_Axis. X_and_Y_Axis matches neither, so
                        // neither strip is drawn for it.
                        if (TALTEREX.Common.Show_BScan_Rainbow)
                        {	// Only draw crosshairs if mouse is outside bscan area
                            DrawCrossHair_Rainbow();
                            switch (TALTEREX.Common.RainbowAxis)
                            {
                                case Common.RainbowBScan_Axis.X_Axis:
                                    // Each failure in the B-scan steps ends the scene and presents
                                    // what was drawn so far before returning false, unlike the
                                    // DrawGrid failure above.
                                    if (!Draw_Masking_BScan_Rainbow_X())
                                    {
                                        d3dDevice.EndScene();
                                        d3dDevice.Present();
                                        CurrentlyDrawing = false;
                                        return false;
                                    }
                                    if (!DrawX_BScan())
                                    {
                                        d3dDevice.EndScene();
                                        d3dDevice.Present();
                                        CurrentlyDrawing = false;
                                        return false;
                                    }
                                    break;
                            }
                            switch (TALTEREX.Common.RainbowAxis)
                            {
                                case Common.RainbowBScan_Axis.Y_Axis:
                                    // For the Y axis, the order is the Y mask, then the Y B-scan,
                                    // then the rainbow Y mask.
                                    if (!Draw_Masking_BScan_Y())
                                    {
                                        d3dDevice.EndScene();
                                        d3dDevice.Present();
                                        CurrentlyDrawing = false;
                                        return false;
                                    }
                                    if (!DrawY_BScan())
                                    {
                                        d3dDevice.EndScene();
                                        d3dDevice.Present();
                                        CurrentlyDrawing = false;
                                        return false;
                                    }
                                    if (!Draw_Masking_BScan_Rainbow_Y())
                                    {
                                        d3dDevice.EndScene();
                                        d3dDevice.Present();
                                        CurrentlyDrawing = false;
                                        return false;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // In the standard layout, both B-scans are drawn. The X pair comes
                            // first, then the Y mask (only when scales are shown), the rainbow Y
                            // mask and finally the Y B-scan.
                            if (!Draw_Masking_BScan_Rainbow_X())
                            {
                                d3dDevice.EndScene();
                                d3dDevice.Present();
                                CurrentlyDrawing = false;
                                return false;
                            }
                            if (!DrawX_BScan())
                            {
                                d3dDevice.EndScene();
                                d3dDevice.Present();
                                CurrentlyDrawing = false;
                                return false;
                            }
                            if ((TALTEREX.Common.CScan_Show_Scale))
                            {
                                if (!Draw_Masking_BScan_Y())
                                {
                                    d3dDevice.EndScene();
                                    d3dDevice.Present();
                                    CurrentlyDrawing = false;
                                    return false;
                                }
                            }
                            if (!Draw_Masking_BScan_Rainbow_Y())
                            {
                                d3dDevice.EndScene();
                                d3dDevice.Present();
                                CurrentlyDrawing = false;
                                return false;
                            }
                            if (!DrawY_BScan())
                            {
                                d3dDevice.EndScene();
                                d3dDevice.Present();
                                CurrentlyDrawing = false;
                                return false;
                            }
                        }
                        // Reached only when every B-scan step above succeeded.
                        Draw_B_Scan_Border();
                    }

                    // The flag starts true. It is cleared only in rainbow mode, when the mouse is
                    // over the control, the scan is idle or paused, and the cursor lies on the
                    // rainbow strip. For X_Axis that means above xAxisBScanRect.Bottom; for Y_Axis
                    // it means right of yAxisBScanRect.Left.
                    bool DrawCrossHair_flag = true;
                    if (TALTEREX.Common.MouseOver2DControl)
                    {
                        if ((!TALTEREX.Common.DoScan) || (TALTEREX.Common.PauseScan))
                        {
                            if ((TALTEREX.Common.Show_BScan && !TALTEREX.Common.Show_BScan_Rainbow))
                            {
                                if ((TALTEREX.Common.CScanMousePosition.Y < xAxisBScanRect.Bottom) || (TALTEREX.Common.CScanMousePosition.X > yAxisBScanRect.Left))
                                {
                                    DrawCrossHair_flag = true;
                                }
                            }
                            if (TALTEREX.Common.Show_BScan_Rainbow && TALTEREX.Common.Show_BScan)
                            {
                                switch (TALTEREX.Common.RainbowAxis)
                                {
                                    case Common.RainbowBScan_Axis.X_Axis:
                                        if (TALTEREX.Common.CScanMousePosition.Y < xAxisBScanRect.Bottom)
                                        {
                                            DrawCrossHair_flag = false;
                                        }
                                        break;
                                    case Common.RainbowBScan_Axis.Y_Axis:
                                        if (TALTEREX.Common.CScanMousePosition.X > yAxisBScanRect.Left)
                                        {
                                            DrawCrossHair_flag = false;
                                        }
                                        break;
                                    case Common.RainbowBScan_Axis.X_and_Y_Axis:
                                        DrawCrossHair_flag = true;
                                        break;
                                }
                            }
                        }
                    }
                    if (DrawCrossHair_flag == true)
                    {
                        //  What type of B-Scan being used; single or multiple colour
                        //  Single line Cursor position
                        if ((TALTEREX.Common.BScan_ColourType == TALTEREX.Common.BScanType.ColourLine) && !(TALTEREX.Common.Show_BScan_Rainbow))
                        {
                            // For single-colour-line B-scans, the crosshair needs the scan to be
                            // stopped; a paused scan is not enough. The other branch also accepts
                            // a pause.
                            if ((TALTEREX.Common.MouseOver2DControl) && (!TALTEREX.Common.DoScan))
                            {
                                DrawCrossHair(TALTEREX.Common.colorLine, "Multiple");
                            }
                        }
                        else // Multi line Cursor position
                        {
                            if ((TALTEREX.Common.MouseOver2DControl))
                            {
                                if ((!TALTEREX.Common.DoScan) || (TALTEREX.Common.PauseScan))
                                {
                                    DrawCrossHair(TALTEREX.Common.colorLine, "");
                                }
                            }
                        }
                    }

                    if (!TALTEREX.Common.DoScan)
                    {
                        // In a locked or centre-guide view, the crosshair is drawn at the control
                        // centre. The text is computed for the stored mouse-over position, and the
                        // shared values are then put back.
                        if (TALTEREX.Common.LockOnThisAScan || TALTEREX.Common.DrawCScanCentreGuideLine)
                        {
                            // Saves the shared mouse position and the over-position before
                            // swapping the control centre into both, so DrawCrossHair places the
                            // red cross at the centre.
                            PointF vTempCScanMousePosition = TALTEREX.Common.CScanMousePosition;
                            TALTEREX.Common.CScanMousePosition = PositionOfControlCentre;
                            PointF tempPointPassTo_getOrdinatereading = tempCScanMouseOverPosition;
                            tempCScanMouseOverPosition = TALTEREX.Common.CScanMousePosition;
                            // Saves the depth value because the reading and text calls below may
                            // change it; it is restored at the end of the block.
                            float tempFloatForDepth = Common.CScanMeasurmentFromPosition;

                            DrawCrossHair(Color.Red, "Locked");
                            // The thickness reading and the Common X/Y values use the saved
                            // over-position, not the centre, so the text describes that point.
                            GetThicknessReading(tempPointPassTo_getOrdinatereading, Common.CurrentCScanLayer_2D);
                            Common.CScanMousePosition_X = tempPointPassTo_getOrdinatereading.X;
                            Common.CScanMousePosition_Y = tempPointPassTo_getOrdinatereading.Y;
                            tempCScanMouseOverPosition.X = (float)Common.CScanMousePosition_X;
                            tempCScanMouseOverPosition.Y = (float)Common.CScanMousePosition_Y;
                            DrawCrossHairText();
                            // Restores the over-position, and then the shared mouse position and
                            // depth, so later code in this frame sees the values from before the
                            // block.
                            tempCScanMouseOverPosition = tempPointPassTo_getOrdinatereading;

                            TALTEREX.Common.CScanMousePosition = vTempCScanMousePosition;
                            Common.CScanMeasurmentFromPosition = tempFloatForDepth;
                        }
                        else if ((TALTEREX.Common.Show_BScan_Rainbow) && (TALTEREX.Common.Show_BScan) && !(TALTEREX.Common.DoScan))
                        {	// Colour Cross Hair on rainbow axis if not live scanning
                            // In rainbow mode with no lock, a blue crosshair marks the shared
                            // rainbow position.
                            DrawCrossHairOnSelectedPosition(Common.Rainbow_PositionInMM, Color.Blue, "B-Scan");
                        }
                    }
                    // Both of the following blocks call CScanXYPositionFromMouse with (true,
                    // false); the A-scan step after Present calls it with (true, true).
                    if ((!TALTEREX.Common.DoScan) || (TALTEREX.Common.PauseScan))
                    {
                        if (!TALTEREX.Common.LockOnThisAScan)
                        {
                            CScanXYPositionFromMouse(true, false);
                        }
                    }
                    if ((!TALTEREX.Common.DoScan) || (TALTEREX.Common.PauseScan))
                    {
                        if (!TALTEREX.Common.LockOnThisAScan)
                        {
                            if (TALTEREX.Common.MouseDownForCscanScolling)
                            {
                                CScanXYPositionFromMouse(true, false);
                            }
                            // In rainbow mode, the crosshair text appears only when the cursor is
                            // off the strip. For example, with xAxisBScanRect.Bottom = 120, the
                            // text is drawn at Y 121, the over-rainbow crosshair below is drawn at
                            // Y 119, and neither is drawn at exactly 120.
                            if (TALTEREX.Common.Show_BScan_Rainbow && TALTEREX.Common.Show_BScan)
                            {
                                switch (TALTEREX.Common.RainbowAxis)
                                {
                                    case Common.RainbowBScan_Axis.X_and_Y_Axis:
                                        break;
                                    case Common.RainbowBScan_Axis.X_Axis:
                                        if (TALTEREX.Common.CScanMousePosition.Y > xAxisBScanRect.Bottom)
                                        {
                                            DrawCrossHairText();
                                        }
                                        break;
                                    case Common.RainbowBScan_Axis.Y_Axis:
                                        if (TALTEREX.Common.CScanMousePosition.X < yAxisBScanRect.Left)
                                        {
                                            DrawCrossHairText();
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Outside rainbow mode, the text follows the same flag as the
                                // crosshair itself.
                                if (DrawCrossHair_flag == true)
                                {
                                    DrawCrossHairText();

                                }

                            }
                        }
                    }

                    // This block complements the crosshair text above: when the cursor is on the
                    // rainbow strip, a crosshair is drawn over the strip.
                    if (TALTEREX.Common.Show_BScan_Rainbow && TALTEREX.Common.Show_BScan)
                    {
                        switch (TALTEREX.Common.RainbowAxis)
                        {
                            case Common.RainbowBScan_Axis.X_and_Y_Axis:
                                break;
                            case Common.RainbowBScan_Axis.X_Axis:
                                if (TALTEREX.Common.CScanMousePosition.Y < xAxisBScanRect.Bottom)
                                {
                                    DrawCrossHair_OverRainbow(TALTEREX.Common.colorLine);
                                }
                                break;
                            case Common.RainbowBScan_Axis.Y_Axis:
                                if (TALTEREX.Common.CScanMousePosition.X > yAxisBScanRect.Left)
                                {
                                    DrawCrossHair_OverRainbow(TALTEREX.Common.colorLine);
                                }
                                break;
                        }
                    }
                    // The warning is drawn only while no data is being acquired, the shared
                    // message flag is set, and at least one of the settings-changed flags is true.
                    if (!TALTEREX.Common.GetDataFlag)
                    {
                        if (TALTEREX.Common.CScanDrawChangeMessage)
                        {
                            if ((Gate_Settings1_has_Changed) || (uT_Settings1_has_Changed))
                            {
                                Draw_AScanSettingChanged_Message();
                            }
                        }
                    }

                    /*********************************************************************************************************************/
                    d3dDevice.EndScene();
                    // Everything after Present affects only shared state and the A-scan, not this
                    // frame.
                    d3dDevice.Present();

                    /***************************************************************************************************************************************/
                    TALTEREX.Common.AScanOrdinatePosition = 0;
                    // Because && binds tighter than ||, this block runs either when there is no
                    // scroll drag and no analysis run, or whenever the scan is paused.
                    if ((TALTEREX.Common.MouseDownForCscanScolling == false) && !(TALTEREX.Common.BeginDoScan_Analyse) || (TALTEREX.Common.PauseScan))
                    {
                        try
                        {
                            if (TALTEREX.Common.Show_BScan_Rainbow && TALTEREX.Common.Show_BScan)
                            {
                                switch (TALTEREX.Common.RainbowAxis)
                                {
                                    case Common.RainbowBScan_Axis.X_and_Y_Axis:
                                        break;
                                    case Common.RainbowBScan_Axis.X_Axis:
                                        // A mouse position with X or Y equal to 0 is treated as no
                                        // position, and no A-scan is shown.
                                        if ((TALTEREX.Common.CScanMousePosition.Y != 0) && (TALTEREX.Common.CScanMousePosition.X != 0))
                                        {
                                            if (TALTEREX.Common.CScanMousePosition.Y < xAxisBScanRect.Bottom)
                                            {
                                                PointF temp = tempCScanMouseOverPosition;
                                                CScanXYPositionFromMouse(true, true);
                                                // The point takes the cursor's X and sits half a
                                                // vertical increment before the rainbow Y. For
                                                // example, a rainbow Y of 50 with
                                                // CScan_VerticalIncrement = 2 gives 49.
                                                RainbowOnCScanPosition = new PointF(tempCScanMouseOverPosition.X, TALTEREX.Common.Rainbow_PositionInMM.Y - ((float)TALTEREX.Common.CScan_VerticalIncrement / 2));
                                                GetThicknessReading(RainbowOnCScanPosition, Common.CurrentCScanLayer_2D);
                                                // The A-scan ordinate is the cursor's fraction of
                                                // the strip height, clamped to 0..1. For example, Y
                                                // = 30 with Bottom = 120 gives 0.25.
                                                Common.AScanOrdinatePosition = (double)TALTEREX.Common.CScanMousePosition.Y / xAxisBScanRect.Bottom;
                                                if (TALTEREX.Common.AScanOrdinatePosition < 0)
                                                    Common.AScanOrdinatePosition = 0;
                                                if (TALTEREX.Common.AScanOrdinatePosition > 1)
                                                    Common.AScanOrdinatePosition = 1;
                                                showAScan(RainbowOnCScanPosition, true);


                                                // Both the over-position and the shared mouse
                                                // position are set back to the over-position that
                                                // was saved before CScanXYPositionFromMouse ran.
                                                tempCScanMouseOverPosition = temp;
                                                TALTEREX.Common.CScanMousePosition = temp;
                                            }
                                            else
                                            {
                                                // The A-scan is skipped only when the C-scan form's
                                                // context menu is visible and the view is both
                                                // locked and animating. Otherwise the A-scan follows
                                                // the over-position, which is also stored as the
                                                // previous one.
                                                if (!TALTEREX.Program.ParentForm.ChildForm_CScanForm.drawCscan1.contextMenuStrip1.Visible || !(TALTEREX.Common.LockOnThisAScan && TALTEREX.Common.CScan_AnimationInProgress))
                                                {
                                                    showAScan(tempCScanMouseOverPosition, true);
                                                    tempCScanMouseOverPositionPrevious = tempCScanMouseOverPosition;
                                                }
                                            }
                                        }
                                        break;
                                    case Common.RainbowBScan_Axis.Y_Axis:
                                        // For the Y axis, there is no zero-position check; only
                                        // the cursor's side of yAxisBScanRect.Left decides the
                                        // branch.
                                        if (TALTEREX.Common.CScanMousePosition.X > yAxisBScanRect.Left)
                                        {
                                            PointF temp = tempCScanMouseOverPosition;
                                            CScanXYPositionFromMouse(true, true);
                                            // The point used for the reading keeps the cursor's Y,
                                            // and its X is the rainbow X shifted by half of
                                            // CScan_SaveEveryPosition. After both lines, with a
                                            // rainbow X of 40 and a step of 2, the X is 39.
                                            RainbowOnCScanPosition = new PointF(Common.Rainbow_PositionInMM.X + (float)Common.CScan_SaveEveryPosition / 2, tempCScanMouseOverPosition.Y);
                                            RainbowOnCScanPosition = new PointF(Common.Rainbow_PositionInMM.X - (float)Common.CScan_SaveEveryPosition / 2, tempCScanMouseOverPosition.Y);
                                            GetThicknessReading(RainbowOnCScanPosition, Common.CurrentCScanLayer_2D);
                                            // The ordinate is the cursor's offset into the strip
                                            // over the strip width plus 3, clamped to 0..1. For
                                            // example, Left = 400, Width = 97 and X = 450 give 50
                                            // / 100 = 0.5.
                                            Common.AScanOrdinatePosition = (double)(TALTEREX.Common.CScanMousePosition.X - yAxisBScanRect.Left) / (yAxisBScanRect.Width + 3);
                                            if (TALTEREX.Common.AScanOrdinatePosition < 0)
                                                Common.AScanOrdinatePosition = 0;
                                            if (TALTEREX.Common.AScanOrdinatePosition > 1)
                                                Common.AScanOrdinatePosition = 1;
                                            showAScan(RainbowOnCScanPosition, true);

                                            // As in the X case, the saved over-position is
                                            // restored to both fields after the A-scan is shown.
                                            tempCScanMouseOverPosition = temp;
                                            TALTEREX.Common.CScanMousePosition = temp;
                                        }
                                        else
                                        {
                                            showAScan(tempCScanMouseOverPosition, true);
                                            tempCScanMouseOverPositionPrevious = tempCScanMouseOverPosition;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Outside rainbow mode, the A-scan always follows the mouse-over
                                // position. Any exception in this A-scan step is swallowed, so the
                                // frame still counts as drawn.
                                showAScan(tempCScanMouseOverPosition, true);
                                tempCScanMouseOverPositionPrevious = tempCScanMouseOverPosition;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The per-frame textures are released here on the normal path; the finally
                    // block disposes only those that are still undisposed.
                    ScaleTex_BScan.Dispose();
                    ScaleTex.Dispose();
                  }
                    // Reached after a full frame and also when DeviceLostFlag skipped the drawing.
                    CurrentlyDrawing = false;
                    return true;
                }
                catch (Exception)
                {
                    // Direct X doesn't know about Device Loss (DeviceLost) but knows about "not working"
                    if (d3dDevice != null)
                    {
                        // Nulling the device sends the next Render call through the recovery
                        // branch at the top of the method.
                        d3dDevice.Dispose();
                        d3dDevice = null;
                    }
                    CurrentlyDrawing = false;
                    return true;
                }
                finally
                {
                    // A texture field can still hold the previous frame's texture, which is
                    // already disposed, so the Disposed check stops a second Dispose on it.
                    if (frameTexturesCreated)
                    {
                        if (ScaleTex_BScan != null && !ScaleTex_BScan.Disposed)
                            ScaleTex_BScan.Dispose();
                        if (ScaleTex != null && !ScaleTex.Disposed)
                            ScaleTex.Dispose();
                    }
                }
            }
        }
        /**************************************************************************************************************************/

        /*********************************************************************************************************************************/
        private void Draw_B_Scan_Border()
        {
            // Draws the dashed B-scan edge with the shared two-point lineVectors buffer. The Y
            // rainbow gets a full-height vertical line, and any other rainbow axis gets a
            // horizontal line under the X strip. The standard layout gets an L made of two lines
            // that meet at (Left + 1, Bottom).
            if (TALTEREX.Common.Show_BScan_Rainbow)
            {
                if (TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.Y_Axis)
                {
                    lineVectors[0].X = yAxisBScanRect.Left;
                    lineVectors[0].Y = (float)0;
                    lineVectors[1].X = yAxisBScanRect.Left;
                    lineVectors[1].Y = currentControl.Height;
                    // Border around BScan
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Dashed);
                }
                else
                {
                    // This branch also covers X_and_Y_Axis, so that axis gets the horizontal edge
                    // running out to yAxisBScanRect.Right.
                    lineVectors[0].X = (float)0;
                    lineVectors[0].Y = xAxisBScanRect.Bottom;
                    lineVectors[1].X = yAxisBScanRect.Right;
                    lineVectors[1].Y = xAxisBScanRect.Bottom;
                    // Border around BScan
                    CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Dashed);
                }
            }
            else // Draw B scan in typical position
            {
                lineVectors[0].X = (float)0;
                lineVectors[0].Y = xAxisBScanRect.Bottom;
                lineVectors[1].X = yAxisBScanRect.Left + 1;
                lineVectors[1].Y = xAxisBScanRect.Bottom;
                // Border around BScan
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Dashed);

                // The second segment starts at the first one's end point and runs down to the
                // control's height.
                lineVectors[0].X = yAxisBScanRect.Left + 1;
                lineVectors[0].Y = xAxisBScanRect.Bottom;
                lineVectors[1].X = yAxisBScanRect.Left + 1;
                lineVectors[1].Y = currentControl.Height;
                // Border around BScan
                CommonDirectX.DrawLine(ref d3dDevice, ref lineVectors, ref colorLine, 1, DirectXCommon.LineType.Dashed);
            }

        }

        /*********************************************************************************************************************************/
        private bool Draw_AScanSettingChanged_Message()
        {
            // Returns false with no drawing when there is no message to show. Acquiring data
            // cancels the message, and a cancelled message also clears both settings-changed
            // flags. Returns true after drawing, or after clearing the flags while scanning.
            if (TALTEREX.Common.GetDataFlag)
            {
                TALTEREX.Common.CScanDrawChangeMessage = false;
            }

            if ((TALTEREX.Common.CScanDrawChangeMessage) == false)
            {
                Gate_Settings1_has_Changed = false;
                uT_Settings1_has_Changed = false;
                return false;
            }
            // The font is created on each call from localFontMouseShadow and disposed on both the
            // success and the exception path.
            Microsoft.DirectX.Direct3D.Font LocalFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouseShadow);

            try
            {
                if (!TALTEREX.Common.DoScan)
                {
                    // With both flags set, the text reads "Gate settings and UT settings have been
                    // modified."; with one flag set, only that part appears.
                    string messageToDraw = Common.CrLf + "CAUTION!" + Common.CrLf;
                    if (Gate_Settings1_has_Changed)
                    {
                        messageToDraw = messageToDraw + "Gate settings";
                    }
                    if ((Gate_Settings1_has_Changed) && (uT_Settings1_has_Changed))
                    {
                        messageToDraw = messageToDraw + " and ";
                    }
                    if (uT_Settings1_has_Changed)
                    {
                        messageToDraw = messageToDraw + "UT settings";
                    }
                    messageToDraw = messageToDraw + " have been modified." + Common.CrLf + "To update C-Scan, use the C-Scan re-analysis option in the A-Scan window.";

                    CommonDirectX.MeasureString("AA" + messageToDraw, fontToUseLarge);
                    int borderSize = 2;

                    tempRect.X = 0;
                    tempRect.Y = 0;
                    // The banner spans the top of the control, six fontToUse line heights tall.
                    // Its width is ControlWidth - 1, because borderSize / 2 is integer division, 2
                    // / 2 = 1.
                    tempRect.Height = (int)(fontToUse.Height * 6);
                    tempRect.Width = (int)(ControlWidth - borderSize / 2);

                    // The fill and the dashed border are both red, and the white text is centred
                    // in the same rectangle.
                    CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, tempRect, Color.Red);
                    CommonDirectX.DrawRectangle(ref d3dDevice, tempRect, Color.Red, borderSize, DirectXCommon.LineType.Dashed);
                    LocalFont.DrawText(null, messageToDraw,
                        tempRect, DrawTextFormat.Center,
                        Color.White);
                }
                else
                {
                    // While scanning, the warning is dropped by clearing both flags, so it does
                    // not come back unless the flags are set again.
                    Gate_Settings1_has_Changed = false;
                    uT_Settings1_has_Changed = false;
                }
                LocalFont.Dispose();
                return true;
            }
            catch (Exception)
            {
                vBuffer.Dispose();
                LocalFont.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Computes and draws the dashed outline of the C-scan area from the scale and B-scan
        /// rectangles, shrinking it for whichever B-scans are shown.
        /// </summary>
        void DrawSurroundingBoarder()
        {
            // extendTop stays 0, so x is always the right edge of the y scale.
            int extendRight = 0, extendBottom = 0, extendTop = 0;
            if (!TALTEREX.Common.GetDataFlag)
            {
                if (TALTEREX.Common.Show_BScan)
                {
                    // The standard B-scan layout reserves twice the Y strip's width on the right
                    // and the X strip's height at the top.
                    extendRight = 2 * yAxisBScanRect.Width;
                    extendBottom = xAxisBScanRect.Height;
                }
                if (TALTEREX.Common.Show_BScan && TALTEREX.Common.Show_BScan_Rainbow)
                {
                    // With a Y rainbow, nothing is reserved at the top and the right side reserves
                    // the y scale plus the strip, minus 1. Any other rainbow axis keeps the top
                    // reservation and reserves nothing on the right.
                    if (TALTEREX.Common.RainbowAxis == TALTEREX.Common.RainbowBScan_Axis.Y_Axis)
                    {
                        extendBottom = 0;
                        extendRight = yAxisScaleRect.Width + yAxisBScanRect.Width - 1;
                    }
                    else
                    {
                        extendRight = 0;
                    }
                }
            }
            // Example without a rainbow: yAxisScaleRect at X 0 with width 50, ControlWidth 800, Y
            // strip width 100, X strip height 80 and xAxisScaleRect.Y = 600. This gives x = 50,
            // width = 599, y = 79 and height = 521.
            int x = yAxisScaleRect.X + yAxisScaleRect.Width + extendTop;
            int width = ControlWidth - extendRight - 1;
            int y = extendBottom - 1;
            int height = xAxisScaleRect.Y - extendBottom + 1;

            // Local copy of rectangle to be drawn on screen
            CScanWindowOutline.X = x;
            // The result is kept in the CScanWindowOutline member, so the outline stays set after
            // this call returns.
            CScanWindowOutline.Y = y;
            CScanWindowOutline.Height = height;
            CScanWindowOutline.Width = width;
            CommonDirectX.DrawRectangle(ref d3dDevice, CScanWindowOutline, Color.Black, 1, DirectXCommon.LineType.Dashed);
        }


    }
}
