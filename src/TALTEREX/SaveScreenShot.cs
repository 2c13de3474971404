/*
 * Saves images of the scan and colour views to a file the user picks. Each public method checks
 * that the child form it needs exists on Program.ParentForm, asks for a name through the inherited
 * SaveFileDialogBoxShow, and picks the image format from the lowercased extension. C-Scan images
 * are written by their Direct3D devices. A-Scan images are first captured as a BMP to
 * TempScreenshotFilename, loaded with Image.FromFile and re-encoded through System.Drawing. Each
 * method catches and drops its exceptions, so a failed save shows the user nothing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Data.OleDb;

using Microsoft.DirectX;

namespace TALTEREX
{
    /// <summary>
    /// Holds no state besides the temp file name; the save dialog comes from SaveData.
    /// </summary>
    class SaveScreenShot : SaveData
    {
        /// <summary>
        /// A relative path, so the temp BMP is written in the process's current directory; both
        /// A-Scan methods write to it and read it back.
        /// </summary>
        String TempScreenshotFilename = "./temp_screenshot.bmp";

        /// <summary>
        /// Saves the C-Scan texture, not the rendered screen. The extension is lowercased and any
        /// extension other than .jpg falls back to BMP.
        /// </summary>
        public void SaveTextureCScan()
        {
            try
            {
                // Only the form's existence is checked; if its drawing control or device is
                // missing, the exception ends in the silent catch below.
                if (Program.ParentForm.ChildForm_CScanForm != null)
                {
                    string FNam = SaveFileDialogBoxShow(Common.ImageFilenameFilter, Common.DefaultDirectory_ScanResults);

                    // An empty name skips the save without any message.
                    if (FNam != "" && FNam != "")
                    {
                        switch (Path.GetExtension(FNam).ToLower())
                        {
                            case ".jpg":
                                // TextureToBitmap writes the C-Scan texture using a System.Drawing
                                // format, whereas SaveScreenShotCScan writes the rendered screen
                                // using a Direct3D format.
                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.TextureToBitmap(FNam, ImageFormat.Jpeg);
                                break;
                            case ".bmp":
                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.TextureToBitmap(FNam, ImageFormat.Bmp);
                                break;
                            default:
                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.TextureToBitmap(FNam, ImageFormat.Bmp);
                                break;
                        }
                    }
                }
                else
                    MessageBox.Show("Show CScan image to save screenshot");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the colour palette panel through the form's ScreenToBitmap with a System.Drawing
        /// format. The extension is lowercased and any extension other than .jpg falls back to BMP.
        /// </summary>
        public void SaveScreenShotColourPalette()
        {
            try
            {
                if (Program.ParentForm.ChildForm_ColourForm != null)
                {
                    string FNam = SaveFileDialogBoxShow(Common.ImageFilenameFilter, Common.DefaultDirectory_Colours);

                    if (FNam != "" && FNam != "")
                    {
                        switch (Path.GetExtension(FNam).ToLower())
                        {
                            case ".jpg":
                                // The panel does the capture itself; this method only picks the
                                // name and the format.
                                Program.ParentForm.ChildForm_ColourForm.colourPanel1.ScreenToBitmap(FNam, ImageFormat.Jpeg);
                                break;
                            case ".bmp":
                                Program.ParentForm.ChildForm_ColourForm.colourPanel1.ScreenToBitmap(FNam, ImageFormat.Bmp);
                                break;
                            default:
                                Program.ParentForm.ChildForm_ColourForm.colourPanel1.ScreenToBitmap(FNam, ImageFormat.Bmp);
                                break;
                        }
                    }
                }
                else
                    MessageBox.Show("Show colour to save screenshot");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Captures the rendered 3D C-Scan view from the drawCscan3D1 device, as opposed to the
        /// drawCscan1 device that SaveScreenShotCScan uses.
        /// </summary>
        public void SaveScreenShotCScan3D()
        {
            try
            {
                if (Program.ParentForm.ChildForm_CScanForm != null)
                {
                    string FNam = SaveFileDialogBoxShow(Common.ImageFilenameFilter, Common.DefaultDirectory_ScanResults);

                    if (FNam != "" && FNam != "")
                    {
                        // ToLower makes .JPG match the jpeg case; any other extension, .jpeg
                        // included, gets BMP data under the chosen name.
                        switch (Path.GetExtension(FNam).ToLower())
                        {
                            case ".jpg":
                                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Jpg);
                                break;
                            case ".bmp":
                                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);
                                break;
                            default:
                                Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);
                                break;
                        }
                    }
                }
                else
                    MessageBox.Show("Show CScan image to save screenshot");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Captures the rendered C-Scan view through the same drawCscan1 device that
        /// SaveTextureCScan reads its texture from.
        /// </summary>
        public void SaveScreenShotCScan()
        {
            try
            {
                if (Program.ParentForm.ChildForm_CScanForm != null)
                {
                    string FNam = SaveFileDialogBoxShow(Common.ImageFilenameFilter, Common.DefaultDirectory_ScanResults);

                    if (FNam != "" && FNam != "")
                    {
                        switch (Path.GetExtension(FNam).ToLower())
                        {
                            case ".jpg":
                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Jpg);
                                break;
                            case ".bmp":
                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);
                                break;
                            default:
                                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);
                                break;
                        }
                    }
                }
                else
                    MessageBox.Show("Show CScan image to save screenshot");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes two files from one chosen name: the C-Scan screen under that name, and the A-Scan
        /// image beside it with " (AScan)" added before the extension. The dialog runs before the
        /// A-Scan form is checked, so with no A-Scan form the user still picks a name and only then
        /// sees the error.
        /// </summary>
        public void SaveScreenShotCScanAndAScan()
        {
            try
            {
                if (Program.ParentForm.ChildForm_CScanForm != null)
                {
                    string FNam = SaveFileDialogBoxShow(Common.ImageFilenameFilter, Common.DefaultDirectory_ScanResults);

                    //save the A-Scan screenshot first to a file as we will need to load this back into memory in order to get it compatible with the CScan save method's bitmap
                    if (Program.ParentForm.ChildForm_AScanForm != null)
                    {
                        // The A-Scan is captured even if the dialog was cancelled. Image.FromFile
                        // keeps the temp file locked while the image is alive, so it is disposed
                        // once the save is done or cancelled.
                        Program.ParentForm.ChildForm_AScanForm.DrawAscan1.d3device.TextureToBitmap(this.TempScreenshotFilename, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);
                        Image AScan_Image = Image.FromFile(this.TempScreenshotFilename);

                        if (FNam != "" && FNam != "")
                        {
                            // For C:\scans\plate.jpg this gives the directory C:\scans, then
                            // C:\scans\plate (AScan), then C:\scans\plate (AScan).jpg, so the
                            // A-Scan file takes the same extension and format as the C-Scan one.
                            string FNam_x2 = System.IO.Path.GetDirectoryName(FNam);
                            // Joined with the platform's separator: Image.Save hands the name to
                            // GDI+ as it is.
                            FNam_x2 = System.IO.Path.Combine(FNam_x2, System.IO.Path.GetFileNameWithoutExtension(FNam) + " (AScan)");
                            FNam_x2 = FNam_x2 + System.IO.Path.GetExtension(FNam);

                            switch (Path.GetExtension(FNam).ToLower())
                            {
                                case ".jpg":
                                    // The C-Scan save comes first and has no try of its own; if it
                                    // throws, the outer catch ends the method and the A-Scan file
                                    // is not written.
                                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Jpg);

                                    //try to save the A-Scen image
                                    try
                                    {
                                        // The inner try keeps an A-Scan save failure from reaching
                                        // the outer catch, so the C-Scan file already written
                                        // stays on disk and the image is still disposed below.
                                        AScan_Image.Save(FNam_x2, ImageFormat.Jpeg);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case ".bmp":
                                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);

                                    //try to save the A-Scen image
                                    try
                                    {
                                        AScan_Image.Save(FNam_x2, ImageFormat.Bmp);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                default:
                                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.ScreenToBitmap(FNam, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);

                                    //try to save the A-Scen image
                                    try
                                    {
                                        AScan_Image.Save(FNam_x2, ImageFormat.Bmp);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                            }
                        }
                        AScan_Image.Dispose();
                    }
                    else
                        MessageBox.Show("A-Scan not visible", Common.ApplicationName + ": Save error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                    MessageBox.Show("Show CScan image to save screenshot");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The A-Scan is captured through the temp BMP file and then re-encoded to the chosen
        /// format with System.Drawing. The extension is lowercased, and anything other than .jpg
        /// is saved as BMP.
        /// </summary>
        public void SaveScreenShotAScan()
        {
            try
            {
                if (Program.ParentForm.ChildForm_AScanForm != null)
                {
                    // The capture happens before the dialog. On cancel or a failed save the image
                    // is still disposed, so the temp file is not left locked.
                    Program.ParentForm.ChildForm_AScanForm.DrawAscan1.d3device.TextureToBitmap(this.TempScreenshotFilename, Microsoft.DirectX.Direct3D.ImageFileFormat.Bmp);

                    Image AScan_Image = Image.FromFile(this.TempScreenshotFilename);
                    try
                    {
                        // The dialog runs inside the try, so the Dispose in finally also covers an
                        // exception thrown by the dialog or by the save.
                        string FNam = SaveFileDialogBoxShow(Common.ImageFilenameFilter, Common.DefaultDirectory_ScanResults);

                        if (FNam != "" && FNam != "")
                        {
                            switch (Path.GetExtension(FNam).ToLower())
                            {
                                case ".jpg":
                                    AScan_Image.Save(FNam, ImageFormat.Jpeg);
                                    break;
                                case ".bmp":
                                    AScan_Image.Save(FNam, ImageFormat.Bmp);
                                    break;
                                default:
                                    AScan_Image.Save(FNam, ImageFormat.Bmp);
                                    break;
                            }

                            // Disposed here, ahead of the finally, so that the temp file can be
                            // deleted on the next line.
                            AScan_Image.Dispose();
                            // The temp file is deleted only after a completed save; a cancel
                            // leaves it on disk.
                            File.Delete(this.TempScreenshotFilename);
                        }
                    }
                    finally
                    {
                        AScan_Image.Dispose();
                    }
                }
                else
                    MessageBox.Show("Show AScan image to save screenshot");
            }
            catch (Exception)
            {
            }
        }
    }
}
