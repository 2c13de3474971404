/*
 * Draws the crosshair readout on the C-scan and renders the x-axis scale texture, and declares the
 * lock objects, enums and delegate types used by the rest of the class. DrawCrossHairText builds a
 * label from the mouse position scaled to distance, the measurement under the cursor and the
 * current gate's name. It then picks a placement above-right of the cursor, or below-left when
 * that would run off the control, and draws either a filled box in the gate colour or shadowed
 * text. DrawForSave steps a wrapping line counter and draws one textured rectangle through a
 * vertex buffer it creates and disposes in the same call. Both methods draw through the shared
 * d3dDevice and currentControl fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TALTEREX;

namespace SOLRITRA
{
    public partial class DirectXCscan
    {
        /// <summary>
        /// Static lock objects shared by every instance of the class, one for each named piece of
        /// texture state.
        /// </summary>
        private static object locker_TextureWidth = new object();
        private static object locker_TextureHeight = new object();
        private static object locker_prevYPosition = new object();
        private static object locker_LineInTexture = new object();
        private static object locker_currentTexture = new object();

        /// <summary>
        /// Selects which A-scan source a ChangedEventHandler reports, from no file to raw or
        /// processed data.
        /// </summary>
        public enum AScanToUse
        {
            NoFile,
            Raw,
            Proceesed
        }

        public enum BScan_Direction
        {
            Vertical,
            Horizontal
        }

        public enum DataReadDirection
        {
            LeftToRight,
            RightToLeft		//Used when data is odd. Reverses X Axis on CScan and BScan.
        }

        #region Draw Text Overlays

        private void DrawCrossHairText()
        {
            // A new font is made on each call from localFontMouse and disposed at the end of the
            // method.
            Microsoft.DirectX.Direct3D.Font font = new Microsoft.DirectX.Direct3D.Font(d3dDevice, localFontMouse);

            //FORMATING THE OUTPUT TEXT
            String formatOutput;
            // "N" plus the decimal-place count makes a standard numeric format, so with 2 places
            // 1234.567 prints as "1,234.57".
            formatOutput = "N" + Utilities.DecimalPlaces();
            String outputString;

            // A value of -1 in either mouse coordinate means there is no position, so nothing is
            // drawn and only the font is disposed.
            if (DrawPositionText && Common.CScanMousePosition_X != -1 && Common.CScanMousePosition_Y != -1)
            {
                // The gate list is indexed one past the current 2D layer; amplitude gates show the
                // reading as a percentage instead of a distance.
                if (Common.GateList[Common.CurrentCScanLayer_2D + 1].GateType == GateType.Amplitude)
                {
                    // Only X is scaled by the arc distance ratio; Y is converted unchanged.
                    PosX_inMM_CrossHairText = (Convert.ToDecimal(tempCScanMouseOverPosition.X * Common.CScanWidth_ARC_distanceRatio));
                    PosY_inMM_CrossHairText = Convert.ToDecimal(tempCScanMouseOverPosition.Y);

                    outputString = "X:" + (Utilities.DisplayMesurment(PosX_inMM_CrossHairText, true).ToString(formatOutput)) + ", Y:" + (Utilities.DisplayMesurment(PosY_inMM_CrossHairText, true).ToString(formatOutput)) + Common.CrLf;
                    // The reading is appended only for a non-negative Y when the measurement is
                    // flagged valid.
                    if (tempCScanMouseOverPosition.Y >= 0 && Common.CScanMeasurmentFromPosition_ISVALID)
                    {
                        // The reading is doubled and rounded to a whole number using decimal
                        // banker's rounding, so 37.3 gives 75 % and 37.25 gives 74 %.
                        outputString += (Math.Round(Convert.ToDecimal(Common.CScanMeasurmentFromPosition) * 2, 0)).ToString();
                        outputString += " %";
                    }


                }
                else
                {
                    PosX_inMM_CrossHairText = (Convert.ToDecimal(tempCScanMouseOverPosition.X * Common.CScanWidth_ARC_distanceRatio));
                    PosY_inMM_CrossHairText = Convert.ToDecimal(tempCScanMouseOverPosition.Y);

                    outputString = "X:" + (Utilities.DisplayMesurment(PosX_inMM_CrossHairText, true).ToString(formatOutput)) + ", Y:" + (Utilities.DisplayMesurment(PosY_inMM_CrossHairText, true).ToString(formatOutput)) + Common.CrLf;
                    if (tempCScanMouseOverPosition.Y >= 0 && Common.CScanMeasurmentFromPosition_ISVALID)
                    {

                        outputString += (Utilities.DisplayMesurment(Convert.ToDecimal(Common.CScanMeasurmentFromPosition), true).ToString(formatOutput));
                        outputString += " " + Common.MeasurmentCurrentString;
                    }
                }
                // If the gate lookup throws, the name is simply left off the label.
                try
                {
                    outputString += "  (" + Common.GateList[Common.CurrentCScanLayer_2D + 1].Name + ")";
                }
                catch (Exception ex)
                { }
                StringMeasure = CommonDirectX.MeasureString(outputString, localFontMouse);

                // The label starts to the right of the cursor by the font's point size and above
                // it by the point size plus the text height.
                MouseXPosition = Common.CScanMousePosition.X + (int)localFontMouse.SizeInPoints;
                MouseYPosition = Common.CScanMousePosition.Y - (int)localFontMouse.SizeInPoints - (int)StringMeasure.Height;

                Test1 = 1;
                Test2 = 1;
                // Test1 clears when the box plus a 10-pixel margin would pass the control's right
                // edge, and Test2 clears when half a text height above the label would be off the
                // top. Either one moves the label to the lower-left branch.
                if ((MouseXPosition + (int)StringMeasure.Width + 10) > currentControl.Width)
                {
                    Test1 = 0;
                }

                if ((MouseYPosition - (int)StringMeasure.Height / 2) < 0)
                {
                    Test2 = 0;
                }

                if (Test1 > 0 && Test2 > 0)
                {
                    //POSITIONING THE TEXT NORMALY 
                    //NORMAL CURSOR
                    Color FillColor = Color.FromArgb(100, Color.White);
                    if (Common.BScan_ColourType == Common.BScanType.ColourLine)
                    {
                        // In ColourLine mode the label moves a further half of Number_NScan_Lines
                        // away from the cursor.
                        MouseXPosition += Common.Number_NScan_Lines / 2;
                        MouseYPosition -= Common.Number_NScan_Lines / 2;
                    }

                    // A TransparentCursor of 0 draws a gate-coloured filled and outlined box. Any
                    // other value draws a white copy offset by one pixel as a shadow instead.
                    if ((int)Common.TransparentCursor == 0)
                    {

                        try
                        {
                            FillColor = Common.GateList[Common.CurrentCScanLayer_2D + 1].Colour;
                        }
                        catch (Exception ex)
                        {
                            FillColor = Color.FromArgb(100, Color.White);
                        }

                        CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, new Rectangle(new Point((int)MouseXPosition - 4, (int)MouseYPosition - 2), new Size((int)StringMeasure.Width + 12, (int)StringMeasure.Height + 4)), FillColor);

                        CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)MouseXPosition - 4, (int)MouseYPosition - 2), new Size((int)StringMeasure.Width + 12, (int)StringMeasure.Height + 4)), Color.FromArgb(100, Color.Black), 1, DirectXCommon.LineType.Solid);

                    }
                    else
                    {
                        CommonDirectX.Text2D((int)MouseXPosition + 1, (int)MouseYPosition - 1, outputString, Color.White, font, currentControl, false);
                    }

                    // Brightness ignores alpha, so the default semi-transparent white counts as
                    // bright and gets black text; fills darker than 0.5 get white text.
                    if (FillColor.GetBrightness() < 0.5)
                    {
                        CommonDirectX.Text2D((int)MouseXPosition, (int)MouseYPosition, outputString, Color.White, font, currentControl, false);
                    }
                    else
                    {
                        ///Use black text 
                        CommonDirectX.Text2D((int)MouseXPosition, (int)MouseYPosition, outputString, Color.Black, font, currentControl, false);
                    }
                }
                else
                {
                    //Make the text box appear left and below the cursor
                    //This gives enough room to see at the bottom right of the screen
                    if (Common.BScan_ColourType == Common.BScanType.ColourLine)
                    {
                        MouseXPosition -= Common.Number_NScan_Lines / 2;
                        MouseYPosition += Common.Number_NScan_Lines / 2;
                    }
                    Color FillColor = Color.FromArgb(100, Color.White);
                    // The box is moved left by its full width plus padding and below the cursor.
                    // For example, a 80x14 string places it at MouseX-108 and MouseY+30.
                    PosX = (int)(MouseXPosition - 6 - StringMeasure.Width - 12 - 10);
                    PosY = (int)(MouseYPosition + 2 + StringMeasure.Height + 4 + 10);
                    if ((int)Common.TransparentCursor == 0)
                    {
                        //FILL RECTANGLE
                        try
                        {
                            FillColor = Common.GateList[Common.CurrentCScanLayer_2D + 1].Colour;
                        }
                        catch (Exception ex)
                        {
                            FillColor = Color.FromArgb(100, Color.White);
                        }
                        CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, new Rectangle(new Point((int)PosX, (int)PosY), new Size((int)StringMeasure.Width + 12, (int)StringMeasure.Height + 6)), FillColor);
						
                        CommonDirectX.DrawRectangle(ref d3dDevice, new Rectangle(new Point((int)PosX, (int)PosY), new Size((int)StringMeasure.Width + 12, (int)StringMeasure.Height + 6)), Color.FromArgb(100, Color.Black), 1, DirectXCommon.LineType.Solid);
                    }
                    else
                    {
                        CommonDirectX.Text2D((int)(PosX) + 4, (int)(PosY) + 4, outputString, Color.White, font, currentControl, false);
                    }

                    if (FillColor.GetBrightness() < 0.5)
                    {
                        CommonDirectX.Text2D((int)(PosX) + 3, (int)(PosY) + 3, outputString, Color.White, font, currentControl, false);
                    }
                    else
                    {
                        ///Use black text 
                        CommonDirectX.Text2D((int)(PosX) + 3, (int)(PosY) + 3, outputString, Color.Black, font, currentControl, false);
                    }
                    //down and to left
                }
            }
            font.Dispose();
        }
        #endregion


        private bool DrawForSave()
        {
            // LineToDraw2 cycles from 0 to s.Height-1 and then wraps; with a height of 4 it runs
            // 0,1,2,3,0.
            if (this.LineToDraw2 >= s.Height - 1)
            {
                this.LineToDraw2 = 0;
            }
            else
            {
                this.LineToDraw2++;
            }
            // Create our vertex buffer
            vBuffer = new VertexBuffer(typeof(CustomVertex.TransformedTextured), numberOfVerticiesPerRectangle, d3dDevice, 0, CustomVertex.TransformedTextured.Format, Pool.Default);

            // The vertex array is filled for xAxisScaleRect by setupSingleSurface and then copied
            // into the buffer created just above.
            xScaleSurface = new CustomVertex.TransformedTextured[numberOfVerticiesPerRectangle];
            setupSingleSurface(ref this.xScaleSurface, this.xAxisScaleRect, 0, 0, 0);

            // Now draw it
            vBuffer.SetData(xScaleSurface, 0, LockFlags.None);
            // Stream 0 and texture stage 0 must be set before the draw call so it reads this
            // buffer and the x-scale texture.
            d3dDevice.SetStreamSource(0, vBuffer, 0);
            d3dDevice.SetTexture(0, xScaleTex);

            // Two triangles in a strip make up the single rectangle.
            d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
            xScaleSurface = null;
            // The buffer is released after each draw, so nothing carries over between calls.
            vBuffer.Dispose();
            return true;
        }

        /// <summary>
        /// The handler is passed the AScanToUse value along with the usual sender and arguments.
        /// </summary>
        public delegate void ChangedEventHandler(object sender, EventArgs e, AScanToUse FileType);

        /// <summary>
        /// The handler gets the list of changed setting names and the kind of change.
        /// </summary>
        public delegate void SettingChangedEventHandler(object sender, EventArgs e, List<string> WhatHasChanged, AScanForm.ChangeType WhatsBeenModified);
    }
}
