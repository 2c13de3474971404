/*
 * Saves and reloads C-scan results, the per-gate float grids held in SOLRITRA.AnalyseData, as an
 * XML DataSet in which each layer is one row carrying the scan geometry and its floats as Base64
 * text, and exports one layer to CSV. SaveCScanState picks a name, writes that XML through
 * SaveCScanSettingsOnly and dataToString, then writes companion files sharing the same base name.
 * LoadCScanState finds those companions, loads UT, inspection and gate settings, then calls
 * LoadCScan, which reads the header through LoadPreambleOnly and rebuilds the buffers according to
 * the saved version. Methods share state through static Common fields and through this instance's
 * FileName, NumberOfLayers and DataStingConverted.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Xml;

namespace TALTEREX
{
    /// <summary>
    /// Uses Data_Set, Data_Table, FileName, TableName, DataSetName and IsDatasetInitialized from
    /// SaveData, along with its dialog and row helpers. dataAreaToCSV, dataToCSV, LoadPreambleOnly
    /// and LoadCScan all open the path held in the FileName field, so that field must be set before
    /// any of them runs, as the dialog wrappers and LoadCScanState do.
    /// </summary>
    class SaveCScan : SaveData
    {
        /// <summary>
        /// Flat index of the cell being exported in dataAreaToCSV: column plus row times the row
        /// width in samples, minus one. Being a field, it still holds the last index touched after
        /// the export returns.
        /// </summary>
        private int PtrPosition;
        /// <summary>
        /// Column counter of dataAreaToCSV's loops, counted in grid cells rather than in
        /// millimetres; as a field it keeps its final value after the export.
        /// </summary>
        private int CSV_XLoop;
        /// <summary>
        /// Row counter of dataAreaToCSV's loops, also in grid cells; the forward branch counts it
        /// down and the backwards branch counts it up.
        /// </summary>
        private int CSV_YLoop;
        /// <summary>
        /// Cell value read from the filtered buffer and converted to display units before it is
        /// written. The foreach loops in dataToCSV and dataToString declare a local of the same
        /// name, which hides this field inside those loops.
        /// </summary>
        private float ptrValue;
        /// <summary>
        /// Base name, without directory or extension, of the file chosen in SaveCScanState or
        /// LoadCScanState; each companion file name is built by adding a different extension to it.
        /// </summary>
        private string NewFileName;
        /// <summary>
        /// Directory plus NewFileName with no extension, set in SaveCScanState; for a chosen path
        /// scans\run7.abc it is scans\run7, and each companion save appends its own Common
        /// extension value to it.
        /// </summary>
        private string DestinationFileName;
        /// <summary>
        /// Byte image of one layer built by dataToString, four bytes per float, so a layer of 1000
        /// samples gives 4000 bytes. The catch block there also reads its length for the error
        /// message.
        /// </summary>
        private byte[] tempArray;
        /// <summary>
        /// The four bytes of the float being copied, as returned by BitConverter.GetBytes in the
        /// machine's byte order.
        /// </summary>
        private byte[] tempNum;
        /// <summary>
        /// Number of layers LoadCScan allocates and decodes. LoadPreambleOnly sets it from
        /// Total_Number_of_Layers for versions 2 to 8 and to 1 for version 1 and unknown versions;
        /// LoadCScan replaces it with the gate count for versions 7 and 8. The initial 1 applies
        /// until a file is read.
        /// </summary>
        private int NumberOfLayers = 1;

        //Counts CPU cycles, QueryPerformancecounter only counts overflows.
        [DllImport("kernel32.dll")]
        static extern short QueryPerformanceCounter(ref long cycles);
        // Frequency helps determine amount of time between cycles of the CPU
        [DllImport("kernel32.dll")]
        static extern short QueryPerformanceFrequency(ref long cycles);

        /// <summary>
        /// Performance counter ticks per second. Each timing step in LoadCScanState stores a start
        /// tick, takes an end tick and logs (end - start) / frequency in seconds: 2,500,000 ticks
        /// at 10,000,000 ticks per second logs 0.25.
        /// </summary>
        long CPU_Frequency;
        long CPU_Cycle1;
        long CPU_Cycle2;
        double CPU_Time_Calculation;
        /// <summary>
        /// Base64 text of one layer. dataToString fills it and SaveCScanSettingsOnly copies it into
        /// the row's Scan_data column, clearing it before and after each layer so no row picks up
        /// text left from another layer.
        /// </summary>
        private string DataStingConverted = "";

        /// <summary>
        /// Names the table and data set and creates both empty, without columns; the schema comes
        /// from InitializeDataset, which the save and load paths call while IsDatasetInitialized is
        /// false. FileName stays empty until a dialog or a caller sets it.
        /// </summary>
        public SaveCScan()
        {
            TableName = "CScan_Data";
            DataSetName = "CScan_Information_To_save";
            FileName = "";

            FileName = "";
            Data_Set = new DataSet(DataSetName);
            Data_Table = new DataTable(TableName);
        }

        /// <summary>
        /// Opens an XML reader over the path with DTD processing prohibited and no resolver, so a
        /// file containing a document type declaration raises an XmlException instead of being
        /// read, and no external resources are resolved while parsing. Every ReadXml call in this
        /// class goes through it, and each call returns a new reader that the caller disposes with
        /// using.
        /// </summary>
        private static XmlReader CreateXmlReader(string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return XmlReader.Create(path, settings);
        }

        /// <summary>
        /// Builds a fresh DataSet and DataTable and adds the fixed list of column names.
        /// Columns.Add with only a name creates string columns, so numbers and enums are stored as
        /// their text and read back through ReadSettings on load. Because new objects replace the
        /// old ones, any rows held before are dropped; callers check IsDatasetInitialized so this
        /// runs only when needed.
        /// </summary>
        public void InitializeDataset()
        {
            Data_Set = new DataSet(DataSetName);
            Data_Table = new DataTable(TableName);
            Data_Set.Reset();
            //Populate Data_Table with Columns and Add it to Data_Set
            Data_Table.Columns.Add("ScanName");
            Data_Table.Columns.Add("SaveVersion");
            Data_Table.Columns.Add("Scan_Width");
            Data_Table.Columns.Add("Scan_Height");
            Data_Table.Columns.Add("Scan_Verical_Increment");
            Data_Table.Columns.Add("Scan_Horizontal_Increment");
            Data_Table.Columns.Add("Scan_SaveEveryPosition");
            Data_Table.Columns.Add("Layer_Number");
            Data_Table.Columns.Add("Total_Number_of_Layers");
            Data_Table.Columns.Add("Selected_Layer_Number");
            Data_Table.Columns.Add("DirectionOfScan");
            Data_Table.Columns.Add("ShowTopAndBottom");
            Data_Table.Columns.Add("CurrentCScanLayer_3D_Top");
            Data_Table.Columns.Add("CurrentCScanLayer_3D_Bottom");
            Data_Table.Columns.Add("CurrentCScanLayer_3D_Bottom_inverse_data");
            
            // ColourRangeIn_mm holds the same maximum that ColourRangeIn_mm_MAX holds when saving;
            // LoadPreambleOnly reads it first for versions 3 to 8, and versions 6 to 8 then
            // overwrite it from the MAX column.
            Data_Table.Columns.Add("ColourRangeIn_mm");
            Data_Table.Columns.Add("ColourRangeIn_mm_MAX");
            Data_Table.Columns.Add("ColourRangeIn_mm_MIN");
            
            // ScanHead through PipeScanAngle describe the probe and pipe geometry; each group is
            // written inside its own try block in SaveCScanSettingsOnly and is read only by the
            // versions that include it.
            Data_Table.Columns.Add("ScanHead");
            Data_Table.Columns.Add("Scan_data");
            Data_Table.Columns.Add("NumberOfPulses");
            Data_Table.Columns.Add("NumberOfPulsesPerMM");
            Data_Table.Columns.Add("LengthOfScanHeadTotal");
            Data_Table.Columns.Add("Scan_Arc_ScanWidth");
            Data_Table.Columns.Add("Scan_Arc_Scan_Ratio");
            Data_Table.Columns.Add("PipeDiameter");
            Data_Table.Columns.Add("PipeStartScanAngle");
            Data_Table.Columns.Add("PipeScanAngle");
            Data_Table.Columns.Add("CScanWidth_ARC_compensation");
            // Name and GateMeasureString are, apart from Scan_data, the only columns whose values
            // differ from row to row; every other column repeats the same Common values in each
            // row.
            Data_Table.Columns.Add("Name");
            Data_Table.Columns.Add("GateMeasureString");
            
            // Tables.Add with a string creates and adds a new empty table of that name;
            // Data_Table, which holds the columns added above, stays a separate object outside
            // Data_Set.
            Data_Set.Tables.Add(TableName);
            // Set last, so the flag is raised only after the columns exist; SaveCScanSettingsOnly
            // and LoadPreambleOnly skip the rebuild while it is true, and LoadCScan clears it to
            // force one.
            IsDatasetInitialized = true;
        }

        /// <summary>
        /// Asks for a CSV name with the CSV filter; an empty string from the dialog means the user
        /// cancelled and nothing is written. The chosen path goes into FileName, which
        /// dataAreaToCSV opens.
        /// </summary>
        public void SaveAreaToCSV(Rectangle Area, Common.ScanTravelDirection ScanDirection)
        {
            String Filename;

            Filename = SaveFileDialogBoxShow(Common.CSVFilenameFilter, "");
            if (Filename != "")
            {
                FileName = Filename;
                if (FileName != "")
                {
                    dataAreaToCSV(Area, ScanDirection);
                }
            }
        }

        /// <summary>
        /// Writes the rectangle Area of the current 2D layer's filtered buffer as CSV: three header
        /// lines (X step, Y step, units), a blank line, an axis row of X positions, then one line
        /// per grid row with a Y label and values. Area is in grid cells. Rows run from Area.Y to
        /// Area.Y + Area.Height inclusive, so a height of 10 gives 11 data lines. ScanDirection
        /// only sets the row order and how zero values are written.
        /// </summary>
        public void dataAreaToCSV(Rectangle Area, Common.ScanTravelDirection ScanDirection)
        {
            int count = 0;
            string DataTypeCSV;
            string Comma = ",";

            DataStingConverted = "";


            System.IO.FileInfo loFile = new System.IO.FileInfo(FileName);

            // An existing file that another program holds open is reported and the export stops
            // before anything is truncated; a file that does not exist skips the check.
            if (loFile.Exists)
            {
                if (Utilities.IsFileLocked(loFile))
                {
                    MessageBox.Show("'" + Path.GetFileName(FileName) + "' is currently open in another application." + Common.CrLf + "Please close the application and retry or change the name of the filename", "File already open.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }


            // FileMode.Create truncates an existing file or creates a new one. The writer uses the
            // StreamWriter default encoding, UTF-8 without a byte order mark.
            StreamWriter file = new StreamWriter(new FileStream(FileName, System.IO.FileMode.Create));

            
            // Save X increment and Y increment
            file.Write("X inc:");
            file.Write(Comma);
            // The step values are formatted with the invariant culture, so the decimal separator
            // is always a point and never a comma that would split the field; every number written
            // below is formatted the same way.
            file.Write(((float)Utilities.DisplayMesurment((decimal)Common.CScan_SaveEveryPosition,true,false)).ToString(CultureInfo.InvariantCulture));
            file.Write(Common.CrLf);

            file.Write("Y inc:");
            file.Write(Comma);
            file.Write(((float)Utilities.DisplayMesurment((decimal)Common.CScan_VerticalIncrement, true, false)).ToString(CultureInfo.InvariantCulture));
            file.Write(Common.CrLf);

            file.Write("Units:");
            file.Write(Comma);
            // Only millimetres and inches write a unit name; any other display type leaves the
            // field after the comma empty.
            switch (Common.MeasurmentDisplayType)
            {
                case Common.Measurment.Millimeters:
                    {
                        file.Write("mm");
                        break;
                    }
                case Common.Measurment.Inches:
                    {
                        file.Write("inch");
                        break;
                    }
            }
            
            file.Write(Common.CrLf);
            file.Write(Common.CrLf);

            // Axis and row labels use three decimals and cell values use the default float format,
            // so a label value of 3.5 is written as 3.500 while a cell value of 3.5 is written as
            // 3.5.
            DataTypeCSV = "F3";

            //Save in opposite direction
            if (ScanDirection == Common.ScanTravelDirection.Backwards)
            {
                // Header row of X positions, one per column from Area.X to Area.X + Width - 1,
                // each being column times CScan_SaveEveryPosition converted for display. Axes is
                // written only when a column equals 0, so an area starting at column 0 begins with
                // Axes while one starting further right begins with an empty cell. Either way the
                // header has one label per data column after the row-label column.
                for (CSV_XLoop = Area.X; CSV_XLoop <= Area.Width + Area.X - 1; CSV_XLoop++)
                {
                    if (CSV_XLoop == 0)
                    {
                        file.Write("Axes");
                        file.Write(Comma);
                        file.Write((Utilities.DisplayMesurment((decimal)CSV_XLoop * (decimal)Common.CScan_SaveEveryPosition, false, false).ToString(DataTypeCSV, CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        file.Write(Comma);
                        file.Write((Utilities.DisplayMesurment((decimal)CSV_XLoop * (decimal)Common.CScan_SaveEveryPosition, false, false).ToString(DataTypeCSV, CultureInfo.InvariantCulture)));
                    }
                }
                file.Write(Common.CrLf);

                // Backwards order writes rows from the lowest Y to the highest. Each value column
                // runs from Area.X + 1 to Area.X + Width, and the minus one in the index maps it
                // back to cell Area.X onward, so values line up under the header labels.
                for (CSV_YLoop = Area.Y; CSV_YLoop <= Area.Height + Area.Y; CSV_YLoop++)
                {
                    for (CSV_XLoop = Area.X + 1; CSV_XLoop <= Area.Width + Area.X; CSV_XLoop++)
                    {
                        // Row width in samples is CScanWidth / CScan_SaveEveryPosition, cut to an
                        // int. With CScanWidth 100 and a step of 0.5 the width is 200, so with
                        // Area.X 10 the first cell of row 3 is 11 + 3 × 200 - 1 = 610.
                        PtrPosition = CSV_XLoop + CSV_YLoop * (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition) - 1;

                        // Indexes past the end of the buffer are skipped with no comma at all and
                        // count is not advanced, so a row partly outside the data is shorter; if
                        // every cell of a row is outside, its line holds only the line break and
                        // no label.
                        if (PtrPosition >= 0 && PtrPosition < SOLRITRA.AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                        {
                            if (PtrPosition < SOLRITRA.AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                            {
                                ptrValue = SOLRITRA.AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][PtrPosition];


                                // Converted to display units through decimal and back to float, so
                                // the written value carries float precision.
                                ptrValue = (float)Utilities.DisplayMesurment((decimal)ptrValue, true, false);
                                // In backwards order a zero value leaves its cell empty. The row
                                // label is written whatever the first cell holds.
                                if (count == 0)
                                {
                                    // The row label is Y times CScan_VerticalIncrement in display
                                    // units with three decimals, written once per line together
                                    // with the first cell that lies inside the buffer.
                                    file.Write(Utilities.DisplayMesurment((decimal)CSV_YLoop * (decimal)Common.CScan_VerticalIncrement, false, false).ToString(DataTypeCSV, CultureInfo.InvariantCulture));
                                    file.Write(Comma);
                                    if (ptrValue != 0)
                                    {
                                        file.Write(ptrValue.ToString(CultureInfo.InvariantCulture));
                                    }
                                }
                                else
                                {
                                    file.Write(Comma);
                                    if (ptrValue != 0)
                                    {
                                        file.Write(ptrValue.ToString(CultureInfo.InvariantCulture));
                                    }
                                }
                            }
                            // count only records whether the row label has been written; it is
                            // reset to 0 after every line.
                            count++;
                        }
                    }
                    file.Write(Common.CrLf);
                    count = 0;
                }

                // Close flushes the buffered text to the file and releases the handle before the
                // method returns.
                file.Close();
                System.GC.Collect();
            }
            else //Save in forward direction in Excel
            {
                // Forward order writes the same header row, built exactly as in the backwards
                // branch.
                for (CSV_XLoop = Area.X; CSV_XLoop <= Area.Width + Area.X - 1; CSV_XLoop++)
                {
                    if (CSV_XLoop == 0)
                    {
                        file.Write("Axes");
                        file.Write(Comma);
                        file.Write((Utilities.DisplayMesurment((decimal)CSV_XLoop * (decimal)Common.CScan_SaveEveryPosition, false, false).ToString(DataTypeCSV, CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        file.Write(Comma);
                        file.Write((Utilities.DisplayMesurment((decimal)CSV_XLoop * (decimal)Common.CScan_SaveEveryPosition, false, false).ToString(DataTypeCSV, CultureInfo.InvariantCulture)));
                    }
                }
                file.Write(Common.CrLf);

                // Rows run from the highest Y down to Area.Y, so the line order is reversed
                // compared with the backwards branch, and every in-range value is written,
                // including zero.
                for (CSV_YLoop = Area.Height + Area.Y; CSV_YLoop >= Area.Y; CSV_YLoop--)
                {
                    for (CSV_XLoop = Area.X + 1; CSV_XLoop <= Area.Width + Area.X; CSV_XLoop++)
                    {
                        // Same index as the backwards branch: column plus row times the row width,
                        // minus one.
                        PtrPosition = CSV_XLoop + CSV_YLoop * (int)(Common.CScanWidth / Common.CScan_SaveEveryPosition) - 1;

                        if (PtrPosition >= 0 && PtrPosition < SOLRITRA.AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                        {
                            if (PtrPosition < SOLRITRA.AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D].Length)
                            {
                                ptrValue = SOLRITRA.AnalyseData.cScanBufferFiltered[Common.CurrentCScanLayer_2D][PtrPosition];


                                ptrValue = (float)Utilities.DisplayMesurment((decimal)ptrValue, true, false);
                                if (count == 0)
                                {
                                    file.Write(Utilities.DisplayMesurment((decimal)CSV_YLoop * (decimal)Common.CScan_VerticalIncrement, false, false).ToString(DataTypeCSV, CultureInfo.InvariantCulture));
                                    file.Write(Comma);
                                    file.Write(ptrValue.ToString(CultureInfo.InvariantCulture));
                                }
                                else
                                {
                                    file.Write(Comma);
                                    file.Write(ptrValue.ToString(CultureInfo.InvariantCulture));
                                }
                            }
                            count++;
                        }
                    }
                    file.Write(Common.CrLf);
                    count = 0;
                }

                file.Close();
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Same dialog pattern as SaveAreaToCSV, but writes the whole unfiltered current layer
        /// through dataToCSV.
        /// </summary>
        public void SaveToCSV()
        {
            String Filename;

            Filename = SaveFileDialogBoxShow(Common.CSVFilenameFilter, "");
            if (Filename != "")
            {
                FileName = Filename;
                if (FileName != "")
                {
                    dataToCSV();
                }
            }
        }

        /// <summary>
        /// Writes every value of the current 2D layer from cScanBuffer, the raw rather than the
        /// filtered buffer, with no header, labels or lock check. A line break follows whenever
        /// count reaches CScanWidth / CScan_SaveEveryPosition, so width 100 with step 0.5 gives
        /// lines of 200 values. The comparison is against a float, so 100 / 0.3 = 333.33 breaks
        /// after 334 values.
        /// </summary>
        public void dataToCSV()
        {
            DataStingConverted = "";
            String Comma = ",";
            String TempStore;
            
            StreamWriter file = new StreamWriter(new FileStream(FileName, System.IO.FileMode.Create));
            int count = 0;
            TempStore = "F3";

            foreach (float ptrValue in SOLRITRA.AnalyseData.cScanBuffer[Common.CurrentCScanLayer_2D])
            {
                if (count == 0)
                {
                    // The first value on each line uses the default float format, and the later
                    // values use three decimals, both in the invariant culture.
                    file.Write(ptrValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    file.Write(Comma);
                    file.Write(ptrValue.ToString(TempStore, CultureInfo.InvariantCulture));
                }
                count++;

                if (count >= Common.CScanWidth / Common.CScan_SaveEveryPosition)
                {
                    file.Write(Common.CrLf);
                    count = 0;
                }
            }
            // When the sample count is an exact multiple of the row width the file ends with a
            // line break; otherwise its last line has none.
            file.Close();

        }

        /// <summary>
        /// Saves the full C-scan state under a name the user picks and returns Cancel only when the
        /// dialog gives an empty name; every other path returns OK, even when individual parts
        /// failed and were reported in message boxes. Automatic saving is paused and an external
        /// joystick disabled for the duration, then automatic saving is unpaused and the joystick
        /// re-enabled if it had been on.
        /// </summary>
        public DialogResult SaveCScanState(string filename)
        {
            bool JoystickWasEnabled = false;
            string SaveFileName;

            // Without a project name the dialog gets no suggested name; with one, the suggestion
            // is the filename argument plus the C-scan extension, or * plus the extension when the
            // argument is empty.
            if (Common.CScanProjectName == "")
            {
                SaveFileName = SaveFileDialogBoxShow(Common.CScanFilenameFilter, Common.DefaultDirectory_ScanResults);
            }
            else
            {
                if (filename == "")
                {
                    SaveFileName = SaveFileDialogBoxShow(Common.CScanFilenameFilter, Common.DefaultDirectory_ScanResults, "*" + Common.Extension_CScan);
                }
                else
                {
                    SaveFileName = SaveFileDialogBoxShow(Common.CScanFilenameFilter, Common.DefaultDirectory_ScanResults, filename + Common.Extension_CScan);
                }
            }

            if (SaveFileName == "")
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }
            // A name made only of an extension, such as .abc, gives an empty NewFileName; the
            // whole block below is then skipped and the method still returns OK.
            NewFileName = System.IO.Path.GetFileNameWithoutExtension(SaveFileName);

            // Set before the work starts and cleared just before returning, so automatic saves
            // stay off for the whole save.
            Common.PauseAutomaticSave = true;
            if (NewFileName != "")
            {
                try
                {
                    // Disables an external joystick only when its form exists and it is in use,
                    // and records this in JoystickWasEnabled so the same joystick is enabled again
                    // at the end. Any exception here is ignored, so a joystick problem does not
                    // stop the save.
                    if (Program.ParentForm.ChildForm_Joystick_Control_Form != null && Common.UseExternalJoystick)
                    {
                        JoystickWasEnabled = true;
                        Common.UseExternalJoystick = false;
                        Program.ParentForm.ChildForm_Joystick_Control_Form.DisableJoystick();
                    }
                }
                catch (Exception)
                {
                }

                SOLRITRA_Procedures thegate = new SOLRITRA_Procedures();

                Program.ParentForm.CursorDelegateParent(System.Windows.Forms.Cursors.WaitCursor);

                FileName = SaveFileName;

                // A topmost progress form shown modelessly; changes to its bar and label become
                // visible at each Application.DoEvents call between the save steps.
                ScanDetailsForm ShowProgressForm;
                ShowProgressForm = new ScanDetailsForm();
                ShowProgressForm.TopMost = true;
                ShowProgressForm.ShowCloseButton = false;
                ShowProgressForm.ShowMaximizeButton = false;
                ShowProgressForm.label_Title.Text = "Save progress";
                ShowProgressForm.StartPosition = FormStartPosition.CenterScreen;
                ShowProgressForm.progressBar1.MarqueeAnimationSpeed = 1000;
                ShowProgressForm.progressBar1.Step = 1;
                ShowProgressForm.button1.Visible = false;
                ShowProgressForm.RefreshForm();
                ShowProgressForm.Show();
                ShowProgressForm.progressBar1.Maximum = 100;
                ShowProgressForm.progressBar1.Minimum = 0;
                ShowProgressForm.progressBar1.Value = 0;
                ShowProgressForm.label1.Text = "Please wait.... Saving " + FileName;

                try
                {
                    // Pumps window messages until Program.SavingInProgress is false, so a save
                    // that is still running finishes before this one writes any files.
                    while (Program.SavingInProgress)
                    {
                        Application.DoEvents();
                    }

                    // DestinationFileName is the chosen directory plus the base name with no
                    // extension; for scans\run7.abc it is scans\run7. Each companion file appends
                    // its own extension to it.
                    DestinationFileName = Path.GetDirectoryName(FileName) + "\\" + NewFileName;

                    ShowProgressForm.progressBar1.Value = 20;
                    ShowProgressForm.label1.Text = "Please wait.... Saving A-Scan: " + System.IO.Path.GetFileNameWithoutExtension(FileName) + Common.Extension_AScan;
                    Application.DoEvents();

                    // Writes the C-scan XML, with every layer's data, to the chosen file before
                    // any companion file is written.
                    SaveCScanSettingsOnly(FileName,true);
                    //Overwrite preview scan with processed scan.
                    if (File.Exists(Common.SaveAScanData_TempFile))
                    {
                        // Copies the current temporary A-scan file beside the save, overwriting an
                        // older copy. The copy is skipped when the temporary path already equals
                        // the destination, since copying a file onto itself throws an IOException.
                        if (DestinationFileName + Common.Extension_AScan != Common.SaveAScanData_TempFile)
                        {
                            if (Common.SaveAScanData_TempFile != DestinationFileName + Common.Extension_AScan)
                            {
                                File.Copy(Common.SaveAScanData_TempFile, DestinationFileName + Common.Extension_AScan, true);
                            }
                        }
                    }

                    ShowProgressForm.progressBar1.Value = 40;
                    ShowProgressForm.label1.Text = "Please wait.... Saving Reprocessed A-Scan: " + System.IO.Path.GetFileNameWithoutExtension(FileName) + Common.Extension_gates;
                    Application.DoEvents();
                    //Overwrite preview scan with processed scan.
                    if (File.Exists(Common.SaveAScanReProcessedData_TempFile))
                    {
                        if (DestinationFileName + Common.Extension_AScan_Processed != Common.SaveAScanReProcessedData_TempFile)
                        {
                            if (Common.SaveAScanReProcessedData_TempFile != DestinationFileName + Common.Extension_AScan_Processed)
                            {
                                File.Copy(Common.SaveAScanReProcessedData_TempFile, DestinationFileName + Common.Extension_AScan_Processed, true);
                            }
                        }
                    }

                    ShowProgressForm.progressBar1.Value = 50;
                    ShowProgressForm.label1.Text = "Please wait.... Saving All other files: " + System.IO.Path.GetFileNameWithoutExtension(FileName) + Common.Extension_gates;
                    Application.DoEvents();

                    Program.ParentForm.AutomaticSave();

                    SaveAScanSettings A1;
                    A1 = new SaveAScanSettings();

                    SaveGateSettings G1;
                    G1 = new SaveGateSettings();

                    SaveCScan C1;
                    C1 = new SaveCScan();

                    // Each companion file is written in its own try block, so a failure shows the
                    // exception text and the remaining files are still written.
                    try
                    {
                        SaveColourSettings SaveColourSettings1;
                        SaveColourSettings1 = new SaveColourSettings();

                        SaveColourSettings1.Save(DestinationFileName + Common.Extension_Colour);
                    }
                    catch (Exception ex2)
                    {
                        MessageBox.Show(ex2.ToString());
                    }

                    try
                    {
                        SaveGateSettings SaveGateSettings1;
                        SaveGateSettings1 = new SaveGateSettings();

                        SaveGateSettings1.SerializeGateSettings(DestinationFileName + Common.Extension_gates);
                    }
                    catch (Exception ex1)
                    {
                        MessageBox.Show(ex1.ToString());
                    }

                    ShowProgressForm.progressBar1.Value = 75;
                    try
                    {
                        //This is the UT settings
                        SaveAScanSettings SaveAScanSettings1;
                        SaveAScanSettings1 = new SaveAScanSettings();
                        // The UT settings are written twice to the same target path, first with
                        // FileName pointing at the temporary UT file and then with FileName
                        // pointing at the target itself.
                        SaveAScanSettings1.FileName = Common.SaveAScanData_TempFile_UT;
                        SaveAScanSettings1.SaveAScanSettingsByFilename(DestinationFileName + Common.Extension_UT);

                        //Save copy with correct file name
                        SaveAScanSettings1.FileName = DestinationFileName + Common.Extension_UT;
                        SaveAScanSettings1.SaveAScanSettingsByFilename(DestinationFileName + Common.Extension_UT);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }

                    try
                    {
                        // With Maximum at 100 this puts the bar at 99 for the last step.
                        ShowProgressForm.progressBar1.Value = ShowProgressForm.progressBar1.Maximum - 1;
                        ShowProgressForm.label1.Text = "Please wait.... Saving: " + System.IO.Path.GetFileNameWithoutExtension(FileName) + Common.SaveAScanData_TempFile_InspectionDetails;
                        Application.DoEvents();
                        SaveInspectionDetails temp;
                        temp = new SaveInspectionDetails();
                        temp.SerializeInspectionDetails(DestinationFileName + Common.Extension_InspectionDetails);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }

                }
                catch (Exception ex)
                {   
                    // An exception outside the per-file blocks, such as one from the file copies,
                    // skips the remaining steps and is shown as text; the cleanup below still
                    // runs.
                    MessageBox.Show(ex.ToString());
                }
                // The progress form is closed even when the save threw, because the outer catch
                // shows the error and carries on.
                ShowProgressForm.Close();
                ShowProgressForm.Dispose();

                // Runs the parent form's ParentText1 delegate on its UI thread through Invoke,
                // passing the saved path.
                Program.ParentForm.Invoke(Program.ParentForm.ParentText1, FileName);

                FileInfo TheFile;

                TheFile = new FileInfo(FileName);
                // The directory of the saved file becomes the default for later scan dialogs.
                Common.DefaultDirectory_ScanResults = TheFile.DirectoryName;

                try
                {
                    // Re-enables only a joystick that was disabled above, setting
                    // UseExternalJoystick back to true as well; errors are ignored.
                    if (JoystickWasEnabled && Program.ParentForm.ChildForm_Joystick_Control_Form != null)
                    {
                        Common.UseExternalJoystick = true;
                        Program.ParentForm.ChildForm_Joystick_Control_Form.EnableJoystick();
                    }
                    JoystickWasEnabled = false;
                }
                catch (Exception)
                {
                }
            }

            // Reached on every path except the cancel return, which happens before automatic
            // saving was paused.
            Common.PauseAutomaticSave = false;
            Program.ParentForm.CursorDelegateParent(System.Windows.Forms.Cursors.Default);
            return System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Writes the C-scan XML to the given path, one row per non-null layer, with the shared
        /// scan settings repeated in every row. The parameter FileName hides the inherited field of
        /// the same name inside this method. Data_Set.WriteXml runs before the rows are built; each
        /// row then goes to AddRowOnly, and WriteRowOnly is called once at the end. Any exception
        /// shows a message box and is not passed to the caller.
        /// </summary>
        public void SaveCScanSettingsOnly(string FileName, bool saveCscanData)
        {
            try
            {
                if (FileName != "")
                {
                    if (!IsDatasetInitialized)
                    {
                        InitializeDataset();
                    }

                    Data_Set.WriteXml(FileName);
                    // Clear removes rows left in Data_Table by an earlier call on this instance
                    // while keeping its columns.
                    Data_Table.Clear();

                    // Counts the non-null layers. A null cScanBuffer throws, and the catch then
                    // assumes one layer. Rows are still indexed by position, so layers [a, null,
                    // c] count 2 and produce rows for indexes 0 and 1, the second without
                    // Scan_data.
                    int NumberOfGatesToSave = 0;
                    try
                    {
                        for (int TempCount = 0; TempCount < SOLRITRA.AnalyseData.cScanBuffer.Length; TempCount++)
                        {
                            if (SOLRITRA.AnalyseData.cScanBuffer[TempCount] != null)
                            {
                                NumberOfGatesToSave++;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        NumberOfGatesToSave = 1;
                    }

                    // No more rows are written than GateList has entries.
                    for (int i = 0; i < NumberOfGatesToSave; i++)
                    {
                        if (i < Common.GateList.Length)
                        {
                            if (NumberOfGatesToSave >= 1)
                            {
                                DataRow DataRow1 = Data_Table.NewRow();
                                DataRow1["ScanName"] = Path.GetFileName(FileName);
                                DataRow1["SaveVersion"] = Common.SaveVersion;
                                DataRow1["Scan_Width"] = Common.CScanWidth;
                                DataRow1["Scan_Height"] = Common.CScanLength;
                                DataRow1["Scan_Verical_Increment"] = Common.CScan_VerticalIncrement;
                                DataRow1["Scan_Horizontal_Increment"] = Common.CScan_SaveEveryPosition;
                                DataRow1["Scan_SaveEveryPosition"] = Common.CScan_SaveEveryPosition;
                                // Stores the layer count minus one: with three layers the value is
                                // 2. Selected_Layer_Number is the layer shown in 2D at save time.
                                DataRow1["Total_Number_of_Layers"] = NumberOfGatesToSave - 1;
                                DataRow1["Selected_Layer_Number"] = Common.CurrentCScanLayer_2D;
                                // Enums are cast to int so their text is a number that
                                // LoadPreambleOnly can cast back.
                                DataRow1["DirectionOfScan"] = (int)Common.DirectionOfTravelCScan_DuringScan;
                                DataRow1["ShowTopAndBottom"] = Common.CurrentCScanLayer_3D_ShowTopAndBottom;
                                DataRow1["CurrentCScanLayer_3D_Top"] = Common.CurrentCScanLayer_3D_Top;
                                DataRow1["CurrentCScanLayer_3D_Bottom"] = Common.CurrentCScanLayer_3D_Bottom;
                                DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"] = (int)Common.CurrentCScanLayer_3D_Bottom_inverse_data;
                               

                                DataRow1["ColourRangeIn_mm"] = Common.MeasurmentColourMax;

                                
                                // Each group of optional values sits in its own try block; if one
                                // throws, those columns stay unset and the row is still added.
                                try
                                {
                                    DataRow1["ScanHead"] = (int)Common.LengthOfScanHeadScanable;
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    DataRow1["NumberOfPulses"] = Common.NumberOfPulses;
                                    DataRow1["NumberOfPulsesPerMM"] = Common.NumberOfPulsesPerMM;
                                    DataRow1["LengthOfScanHeadTotal"] = Common.LengthOfScanHeadTotal;
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    DataRow1["Scan_Arc_ScanWidth"] = Common.CScanWidth_ARC_compensation;
                                    DataRow1["Scan_Arc_Scan_Ratio"] = Common.CScanWidth_ARC_distanceRatio;
                                    DataRow1["PipeDiameter"] = Common.PipeDiameter;
                                    DataRow1["PipeStartScanAngle"] = Common.PipeStartScanAngle;
                                    DataRow1["PipeScanAngle"] = Common.PipeScanAngle;
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    DataRow1["ColourRangeIn_mm_MAX"] = Common.MeasurmentColourMax;
                                    DataRow1["ColourRangeIn_mm_MIN"] = Common.MeasurmentColourMin;
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    // Row i takes its name from GateList[i + 1], so row 0 is named
                                    // after the second gate entry. The measure string joins that
                                    // name, " - ", and the name of the gate that
                                    // GateList[i].IndexofGateToMeasureFrom points to. If
                                    // GateList[i + 1] is out of range, Name stays unset and
                                    // GateMeasureString becomes empty.
                                    DataRow1["Name"] = Common.GateList[i+1].Name;
                                    DataRow1["GateMeasureString"] = Common.GateList[i + 1].Name + " - " + Common.GateList[Common.GateList[i].IndexofGateToMeasureFrom].Name;
                                }
                                catch (Exception)
                                {
                                    DataRow1["GateMeasureString"] = "";
                                }

                                // Layer data is attached only when requested and when this layer's
                                // buffer exists; a row without it reads back as DBNull in
                                // Scan_data.
                                if (saveCscanData)
                                {
                                    if (SOLRITRA.AnalyseData.cScanBuffer != null)
                                    {
                                        if (SOLRITRA.AnalyseData.cScanBuffer[i] != null)
                                        {
                                            DataStingConverted = "";
                                            // dataToString fills DataStingConverted with this
                                            // layer's Base64 text, or leaves it empty if the
                                            // conversion failed.
                                            dataToString(i);
                                            if (saveCscanData)
                                            {
                                                DataRow1["Scan_data"] = DataStingConverted;
                                            }
                                            else
                                            {
                                                DataRow1["Scan_data"] = "ABC";
                                            }
                                            DataStingConverted = "";
                                        }
                                    }
                                }
                                // Each finished row goes to AddRowOnly, whether or not it carries
                                // data.
                                AddRowOnly(DataRow1);
                            }
                        }
                    }

                    // WriteRowOnly runs once, after all rows are built.
                    WriteRowOnly();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Encodes one layer as Base64 into DataStingConverted. The floats are copied into
        /// tempArray with BitConverter, four bytes each in the machine's byte order, and the string
        /// is made from that whole array: 1000 samples give 4000 bytes and 4 × ceil(4000 / 3) =
        /// 5336 characters. LoadCScan reverses this with Convert.FromBase64String and
        /// Conversions.ConvertByteArrayToFloatArray, taking byte length / 4 floats.
        /// </summary>
        public void dataToString(int layer)
        {
            int lastCount = 0;
            double RestOfArray = 0;
            ToBase64Transform tmp = new ToBase64Transform();

            try
            {
                DataStingConverted = "";
                tempArray = new byte[SOLRITRA.AnalyseData.cScanBuffer[layer].Length * 4];

                int TempCounter;
                TempCounter = 0;
                foreach (float ptrValue in SOLRITRA.AnalyseData.cScanBuffer[layer])
                {
                    tempNum = BitConverter.GetBytes(ptrValue);
                    foreach (byte nr in tempNum)
                    {
                        tempArray[TempCounter] = nr;
                        TempCounter++;
                    }
                }

                RestOfArray = Math.IEEERemainder(tempArray.Length + 1, tmp.InputBlockSize);          // ieeeremainder:          returns remainder
                if (RestOfArray < 0)
                {
                    RestOfArray = 0;
                }
                byte[] newArray = new byte[SOLRITRA.AnalyseData.cScanBuffer[layer].Length * 4];

                int count = tempArray.Length - (int)RestOfArray * tmp.InputBlockSize;

                for (int i = 0; i < count; i = i + tmp.InputBlockSize)
                {
                    if (i + tmp.InputBlockSize >= count)
                    {
                        break;
                    }

                    tmp.TransformBlock(tempArray, i, tmp.InputBlockSize, newArray, i);
                    lastCount = i;
                }

                // The saved text is built from all of tempArray, so its length depends only on the
                // number of samples in the layer.
                DataStingConverted =  Convert.ToBase64String(tempArray);
            }
            catch (Exception)
            {
                // On failure a message box reports the error and DataStingConverted stays empty,
                // so the row gets an empty Scan_data.
                MessageBox.Show("Could not save file " + Common.CrLf + lastCount + Common.CrLf +  (tempArray.Length - (int)RestOfArray * tmp.InputBlockSize) + Common.CrLf);
            }
            System.GC.Collect();
        }


        /// <summary>
        /// Clears the uT_Settings1_has_Changed and Gate_Settings1_has_Changed flags on the C-scan
        /// drawing and notifies the A-scan form of a Gates change, skipping either form when it is
        /// not open. LoadCScanState calls it after the gate load, after LoadCScan and after
        /// applying settings.
        /// </summary>
        public void EnableSaveButton()
        {
            if (Program.ParentForm.ChildForm_CScanForm != null)
            {
                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
                Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;
            }
            if (Program.ParentForm.ChildForm_AScanForm != null)
            {
                Program.ParentForm.ChildForm_AScanForm.d3devCScan_Changed_UT(this, new EventArgs(), null, AScanForm.ChangeType.Gates);
            }
        }




        /// <summary>
        /// Loads a saved C-scan with its companion files. After the user picks a file, the path is
        /// forced to the C-scan extension and the companion paths are recorded in Common; then UT
        /// settings, inspection details and gates are loaded, then LoadCScan reads the grid, and
        /// finally settings are applied, colours loaded and the joystick restarted. Both
        /// StopResetingDirectXDuringInitialisation flags are set on entry and cleared on exit.
        /// </summary>
        public void LoadCScanState()
        {
            bool JoystickWasEnabled = false;
            string LoadFileName;
            Common.StopResetingDirectXDuringInitialisation = true;
            Common.StopResetingDirectXDuringInitialisation3D = true;

            {
                // Times each stage with the performance counter and logs the elapsed seconds
                // through Program.LogDebugLine; this first measurement covers only the log call
                // itself.
                QueryPerformanceFrequency(ref CPU_Frequency);
                QueryPerformanceCounter(ref CPU_Cycle1);
                Program.LogDebugLine("Loading scan");
                QueryPerformanceCounter(ref CPU_Cycle2);
                CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / CPU_Frequency;
                Program.LogDebugLine(CPU_Time_Calculation.ToString());

                QueryPerformanceCounter(ref CPU_Cycle1);

               

                // With a project name open, the dialog suggests that project's file name;
                // otherwise no name is suggested.
                if (Common.CScanProjectName == "")
                {
                    LoadFileName = LoadFileDialogBoxShow(Common.CScanFilenameFilter, Common.DefaultDirectory_ScanResults, "");
                }
                else
                {
                    LoadFileName = LoadFileDialogBoxShow(Common.CScanFilenameFilter, Common.DefaultDirectory_ScanResults, Path.GetFileName(Common.CScanProjectName));
                }

                QueryPerformanceCounter(ref CPU_Cycle2);
                CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / CPU_Frequency;
                Program.LogDebugLine(CPU_Time_Calculation.ToString());
            }

            QueryPerformanceCounter(ref CPU_Cycle1);

            // An empty name means the dialog was cancelled; the method then only restores the
            // cursor and the DirectX flags.
            if (LoadFileName != "")
            {
                FileInfo TheFile;

                TheFile = new FileInfo(LoadFileName);
                Common.DefaultDirectory_ScanResults = TheFile.DirectoryName;

                if (Program.ParentForm.ChildForm_CScanForm != null)
                {
                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.uT_Settings1_has_Changed = false;
                    Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.Gate_Settings1_has_Changed = false;
                }
                
                string ScanState;
                // The chosen file's extension is replaced by the C-scan extension, so picking run7
                // with any extension loads run7 with the C-scan one; a missing file aborts with a
                // message after clearing both DirectX flags.
                ScanState = System.IO.Path.ChangeExtension(LoadFileName, Common.Extension_CScan);
                if (!File.Exists(ScanState))
                {
                    MessageBox.Show("C-Scan file is invalid or does not exist", Common.ApplicationName + ": ");
                    Common.StopResetingDirectXDuringInitialisation = false;
                    Common.StopResetingDirectXDuringInitialisation3D = false;
                    return;
                }

                FileName = ScanState;
                if (FileName != "")
                {
                    //Stop Joytsick timer til all is loaded
                    try
                    {
                        // The joystick is stopped, rather than disabled as in SaveCScanState, only
                        // when its form exists and it is in use; errors are ignored.
                        if (Program.ParentForm.ChildForm_Joystick_Control_Form != null && Common.UseExternalJoystick)
                        {
                            JoystickWasEnabled = true;
                            Program.ParentForm.ChildForm_Joystick_Control_Form.StopJoystick();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Statistics from any earlier area selection are cleared before the new data
                    // arrives.
                    AreaStatistics AS1;
                    AS1 = new AreaStatistics();
                    AS1.ClearStatistics();

                    // Resets Common.FilterData to 0 and the C-scan form's combo box to its first
                    // entry before loading.
                    Common.FilterData = 0;
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.comboBox2.SelectedIndex = 0;
                    }

                    Program.ParentForm.CursorDelegateParent(System.Windows.Forms.Cursors.WaitCursor);
                    Application.DoEvents();

                    ScanDetailsForm ShowProgressForm;
                    ShowProgressForm = new ScanDetailsForm();
                    ShowProgressForm.TopMost = true;
                    ShowProgressForm.ShowCloseButton = false;
                    ShowProgressForm.ShowMaximizeButton = false;
                    ShowProgressForm.label_Title.Text = "Load progress";
                    ShowProgressForm.StartPosition = FormStartPosition.CenterScreen;
                    ShowProgressForm.progressBar1.MarqueeAnimationSpeed = 1000;
                    ShowProgressForm.progressBar1.Step = 1;
                    ShowProgressForm.button1.Visible = false;
                    ShowProgressForm.RefreshForm();
                    ShowProgressForm.Show();
                    ShowProgressForm.progressBar1.Maximum = 100;
                    ShowProgressForm.progressBar1.Minimum = 0;
                    ShowProgressForm.label1.Text = "Please wait....";
                    ShowProgressForm.progressBar1.Value = 0;

                    NewFileName = Path.GetFileNameWithoutExtension(FileName);

                    //Get the save data cscan if it was saved with cscan
                    string filenameTemp = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_AScan;
                    
                    // SaveAScanData_TempFile first goes back to SaveAScanData_TempFile_Original
                    // and SaveAScanData_Loaded records the sibling path; both branches below then
                    // set SaveAScanData_TempFile to that sibling path, whether or not the file
                    // exists.
                    Common.SaveAScanData_TempFile = Common.SaveAScanData_TempFile_Original;
                    Common.SaveAScanData_Loaded = filenameTemp;
                    if (File.Exists(filenameTemp))
                    {
                        Common.SaveAScanData_TempFile = filenameTemp;
                    }
                    else
                    {
                        Common.SaveAScanData_TempFile = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_AScan;
                    }

                    //Get the re-processed Ascan saved with cscan
                    filenameTemp = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_AScan_Processed;
                    // The reprocessed A-scan path is set only when that file exists and is
                    // otherwise the empty string, which SaveCScanState's File.Exists test treats
                    // as absent.
                    if (File.Exists(filenameTemp))
                    {
                        Common.SaveAScanReProcessedData_TempFile = filenameTemp;
                    }
                    else
                    {
                        Common.SaveAScanReProcessedData_TempFile = "";
                    }



                    string filenameTemp2;

                    filenameTemp2 = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_gates;
                    // The gate, colour, UT and inspection detail paths are replaced only when the
                    // sibling file exists; otherwise Common keeps whatever path it held before.
                    if (File.Exists(filenameTemp2))           
                    {
                        Common.SaveAScanData_TempFile_Gates = filenameTemp2;
                    }

                    filenameTemp2 = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_Colour;
                    if (File.Exists(filenameTemp2))
                    {
                        Common.SaveAScanData_TempFile_Colour = filenameTemp2;
                    }

                    filenameTemp2 = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_UT;
                    if (File.Exists(filenameTemp2))            
                    {
                        Common.SaveAScanData_TempFile_UT = filenameTemp2;
                    }

                    filenameTemp2 = Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_InspectionDetails;
                    if (File.Exists(filenameTemp2))
                    {
                        Common.SaveAScanData_TempFile_InspectionDetails = filenameTemp2;
                    }



                    // Requests a redraw of a new scan, resets the 2D scroll and grid offset and
                    // the 3D view position to 0, and releases the A-scan lock before any data is
                    // loaded.
                    Common.StopResetingDirectXDuringInitialisation = true;
                    Common.RefreshCScan = true;
                    Common.NewScan = true;
                    Common.DrawCscan = true;
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.ResetScrollPosition();
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.d3devCScan.GetXandYCoordinatesFromGridOffsetScroll();
                        Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.Y = 0;
                        Program.ParentForm.ChildForm_CScanForm.drawCscan3D1.d3d.X = 0;
                    }
                    Common.LockOnThisAScan = false;
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.ChangeAScanLockSetting(false, false);
                    }
                    Common.StopResetingDirectXDuringInitialisation = false;

                    Program.ParentForm.Invoke(Program.ParentForm.ParentText1, FileName);

                    Program.ParentForm.CursorDelegateParent(System.Windows.Forms.Cursors.WaitCursor);
                    ClearAreaSelections();
                   
                    SaveGateSettings SaveGateSettings1;
                    SaveGateSettings1 = new SaveGateSettings();

                    SaveAScanSettings SaveAScanSettings1;
                    SaveAScanSettings1 = new SaveAScanSettings();

                    SaveInspectionDetails SaveInspectionDetails1;
                    SaveInspectionDetails1 = new SaveInspectionDetails();

                    ShowProgressForm.progressBar1.Value = 20;

                    ShowProgressForm.progressBar1.Value = 35;

                    ShowProgressForm.label1.Text = "Please wait....UT Settings";
                    Application.DoEvents();

                    QueryPerformanceCounter(ref CPU_Cycle2);
                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / CPU_Frequency;
                    Program.LogDebugLine(CPU_Time_Calculation.ToString());
                    QueryPerformanceCounter(ref CPU_Cycle1);

                    // UT settings come from the sibling UT file; the path is passed even when that
                    // file was not found above.
                    SaveAScanSettings1.LoadAScanSettingsStateByFilename(Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_UT, true);
                    
                    QueryPerformanceCounter(ref CPU_Cycle2);
                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / CPU_Frequency;
                    Program.LogDebugLine(CPU_Time_Calculation.ToString());
                    QueryPerformanceCounter(ref CPU_Cycle1);

                    ShowProgressForm.progressBar1.Value = 50;

                    ShowProgressForm.label1.Text = "Please wait....Loading Inspection Details";
                    Application.DoEvents();
                    // Inspection details load from the sibling file in the same way.
                    SaveInspectionDetails1.LoadInspectionDetailsByFilename(Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_InspectionDetails);

                    ShowProgressForm.label1.Text = "Please wait....Applying settings";
                    ShowProgressForm.progressBar1.Value = 65;

                    

                    QueryPerformanceCounter(ref CPU_Cycle2);
                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / CPU_Frequency;
                    Program.LogDebugLine(CPU_Time_Calculation.ToString());
                    QueryPerformanceCounter(ref CPU_Cycle1);

                    ShowProgressForm.progressBar1.Value = 75;
                    ShowProgressForm.label1.Text = "Please wait....Loading Gates";
                    Application.DoEvents();
                    
                    // Gates load from the sibling gate file, again whether or not it was found
                    // above.
                    SaveGateSettings1.LoadGateSettings(Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_gates);

                    EnableSaveButton();


                    ShowProgressForm.progressBar1.Value = 90;
                    ShowProgressForm.label1.Text = "Please wait....Loading C-Scan";
                    Application.DoEvents();

                    
                    // AnalysisInProgress is cleared before LoadCScan replaces the analysis
                    // buffers.
                    Common.AnalysisInProgress = false;
                    // Loads the data and resets the settings text boxes. LoadCScan shows its own
                    // message on any error and returns normally, so the steps after it run even
                    // when the grid failed to load.
                    LoadCScan(FileName, true, true);
                    EnableSaveButton();

                    if (Program.ParentForm.ChildForm_UTSettingsForm != null)
                    {
                        Program.ParentForm.ChildForm_UTSettingsForm.uT_Settings1.ResetSettings();
                    }

                    if (Program.ParentForm.ChildForm_AScanForm != null)
                    {
                        Program.ParentForm.ChildForm_AScanForm.ResetSettings();
                    }

                    ShowProgressForm.progressBar1.Value = ShowProgressForm.progressBar1.Maximum - 1;
                    Application.DoEvents();
                    ShowProgressForm.Update();

                    // Flags a surface and grid reset and a C-scan refresh for the drawing code.
                    Common.ResetSurfacesAndGrid = true;
                    Common.RefreshCScan = true;



                    QueryPerformanceCounter(ref CPU_Cycle2);
                    CPU_Time_Calculation = (double)(CPU_Cycle2 - CPU_Cycle1) / CPU_Frequency;
                    Program.LogDebugLine(CPU_Time_Calculation.ToString());
                    QueryPerformanceCounter(ref CPU_Cycle1);

                    // Applies drawing, UT and analysis, and C-scan analysis settings in that
                    // order, after the loaded values are in Common.
                    CommonDevices.ScanControlClass.ApplySettings_CscanDrawing();
                    CommonDevices.ScanControlClass.ApplySettings_UTandAnalysis();
                    CommonDevices.ScanControlClass.ApplySettings_AnalyseCScanSettings();

                    EnableSaveButton();

                    // DrawCscan is false only while the A-scan form's ResetGateAttributes runs,
                    // and is set back to true straight after.
                    Common.DrawCscan = false;
                    if (Program.ParentForm.ChildForm_AScanForm != null)
                    {
                        Program.ParentForm.ChildForm_AScanForm.ResetGateAttributes();
                    }
                    Common.DrawCscan = true;

                    EnableSaveButton();

                    // Colours are loaded last, from the sibling colour file; a failure is ignored.
                    try
                    {
                        SaveColourSettings SaveColourSettings1;
                        SaveColourSettings1 = new SaveColourSettings();
                        SaveColourSettings1.Load(Path.GetDirectoryName(FileName) + "/" + NewFileName + Common.Extension_Colour,true);
                    }
                    catch (Exception)
                    {   
 
                    }

                    ShowProgressForm.Close();
                    ShowProgressForm.Dispose();
                   
                    SaveInspectionDetails1 = null;
                    if (Program.ParentForm.ChildForm_CScanForm != null)
                    {
                        Program.ParentForm.ChildForm_CScanForm.drawCscan1.moveRMSandScanHeadToThisPosition_Enable(false);
                    }

                    try
                    {
                        // Restarts the joystick only if this load stopped it; errors are ignored.
                        if (JoystickWasEnabled && Program.ParentForm.ChildForm_Joystick_Control_Form != null)
                        {
                            Program.ParentForm.ChildForm_Joystick_Control_Form.StartJoystick();
                        }
                        JoystickWasEnabled = false;
                    }
                    catch (Exception)
                    {
                    }
                }
                    


                // Gate peak and flank controls are set up and, on the C-scan form, selections
                // cleared and the view resized; this runs for every chosen file whose C-scan file
                // exists.
                if (Program.ParentForm.ChildForm_AScanForm != null)
                {
                    Program.ParentForm.ChildForm_AScanForm.SetupGatePeakSelection();                
                    Program.ParentForm.ChildForm_AScanForm.SetupGateFlankOffset();
                }
                if (Program.ParentForm.ChildForm_CScanForm != null)
                {
                    EnableSaveButton();
                    ClearAreaSelections();
                    Program.ParentForm.ChildForm_CScanForm.Refresh_Size();
                }
            }
            // Cursor and DirectX flags are restored here on every path except the early return for
            // a missing file, which clears the flags itself.
            Program.ParentForm.CursorDelegateParent(System.Windows.Forms.Cursors.Default);
            Common.StopResetingDirectXDuringInitialisation = false;
            Common.StopResetingDirectXDuringInitialisation3D = false;
        }

        
        /// <summary>
        /// Replaces every area-selection rectangle and the selection start and end points with
        /// empty values, all coordinates and sizes 0. LoadCScan and LoadCScanState call it before
        /// and after loading.
        /// </summary>
        public void ClearAreaSelections()
        {

            Common.Selected3DAreaRectangle = new Rectangle();
            Common.SelectedAreaRectangle_Draw = new RectangleF();

            Common.Selected3DAreaRectangleSurroundingObjects = new Rectangle();
            Common.Selected3DRectangle_Draw = new RectangleF();

            Common.SelectedAreaRectangle = new Rectangle();
            Common.AreaRectangle_Start = new Point();
            Common.AreaRectangle_End = new Point();
        }


        /// <summary>
        /// Reads the header of the C-scan XML named by the FileName field into Common: geometry,
        /// layer count, direction, 3D, colour, probe and pipe values, depending on SaveVersion.
        /// Only the first row is used. Exceptions are swallowed, and
        /// Utilities.CalculateArcCompensation runs at the end in every case.
        /// </summary>
        public void LoadPreambleOnly(string Filename)
        {
            try
            {
                if (!IsDatasetInitialized)
                {
                    InitializeDataset();
                }

                // Data_Set is cleared, then Data_Set and Data_Table are each read; each read gets
                // its own reader because ReadXml consumes the reader it is given.
                Data_Set.Clear();
                using (XmlReader reader = CreateXmlReader(FileName))
                {
                    Data_Set.ReadXml(reader);
                }
                using (XmlReader reader = CreateXmlReader(FileName))
                {
                    Data_Table.ReadXml(reader);
                }

                DataRow[] foundRows;
                foundRows = Data_Table.Select();

                // A file with no rows leaves the Common values untouched and goes straight to the
                // form updates.
                if (Data_Table.Rows.Count > 0)
                {
                    DataRow DataRow1 = foundRows[0];
                    try
                    {
                        // A missing SaveVersion column or a value that cannot be converted is
                        // treated as version 1.
                        Common.SaveVersion_Of_CurrentFile = Convert.ToInt32(DataRow1["SaveVersion"]);
                    }
                    catch (Exception)
                    {
                        Common.SaveVersion_Of_CurrentFile = 1;
                    }

                    // Scan head length starts as not found, and only versions 3 to 8 read it from
                    // the file.
                    Common.LengthOfScanHeadScanable = Common.ScanHeadLength.ScanHead_NOTFOUND;

                    switch (Common.SaveVersion_Of_CurrentFile)
                    {
                        // Version 1 holds integer increments and a single layer, so the layer
                        // count is fixed at 1 and layer 0 is selected.
                        case 1:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Int32((int)Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Int32((int)Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                // The virtual Y motor position is the last row index: a length of
                                // 500 with a vertical increment of 2 gives 500 / 2 - 1 = 249.
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = 1;
                                Common.CurrentCScanLayer_2D = 0;
                                break;
                            }
                        // Version 2 adds the layer count, selected layer, scan direction and 3D
                        // display values.
                        case 2:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Int32((int)Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Int32((int)Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;
                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    // A stored direction at or above NeitherTrue becomes
                                    // Backwards, and a value that cannot be read becomes Forwards.
                                    // Versions 2 and 3 pass the selected layer as the first
                                    // argument to Get_Int32; versions 4 to 8 pass 0.
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                                }
                                catch (Exception)
                                {
                                }

                                Common.LengthOfScanHeadScanable = Common.ScanHeadLength.ScanHead_NOTFOUND;
                                break;
                            }
                        // Version 3 adds the colour range, scan head and pulse values, and applies
                        // the 3D values through Common.ApplyTheseSettings.
                        case 3:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Int32((int)Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Int32((int)Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                                    Common.ApplyTheseSettings(false, false, true, true);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.LengthOfScanHeadScanable = (Common.ScanHeadLength)ReadSettings.Get_Int32((int)Common.LengthOfScanHeadScanable, DataRow1["ScanHead"]);
                                    Common.NumberOfPulses = ReadSettings.Get_Int32(Common.NumberOfPulses, DataRow1["NumberOfPulses"]);
                                    Common.NumberOfPulsesPerMM = ReadSettings.Get_Int32(Common.NumberOfPulsesPerMM, DataRow1["NumberOfPulsesPerMM"]);
                                    Common.LengthOfScanHeadTotal = ReadSettings.Get_Int32(Common.LengthOfScanHeadTotal, DataRow1["LengthOfScanHeadTotal"]);
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            }
                        // From version 4 on, the vertical increment and sample step are read as
                        // floats, so fractional steps such as 0.5 are kept; with length 500 and
                        // increment 0.5 the Y motor position is 999.
                        case 4:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Float(Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Float(Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(0, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);

                                    Common.ApplyTheseSettings(false, false, true, true);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.LengthOfScanHeadScanable = (Common.ScanHeadLength)ReadSettings.Get_Int32((int)Common.LengthOfScanHeadScanable, DataRow1["ScanHead"]);
                                    Common.NumberOfPulses = ReadSettings.Get_Int32(Common.NumberOfPulses, DataRow1["NumberOfPulses"]);
                                    Common.NumberOfPulsesPerMM = ReadSettings.Get_Int32(Common.NumberOfPulsesPerMM, DataRow1["NumberOfPulsesPerMM"]);
                                    Common.LengthOfScanHeadTotal = ReadSettings.Get_Int32(Common.LengthOfScanHeadTotal, DataRow1["LengthOfScanHeadTotal"]);
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            }
                        // Version 5 reads the same values as version 4.
                        case 5:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Float(Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Float(Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(0, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                                    Common.ApplyTheseSettings(false, false, true, true);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.LengthOfScanHeadScanable = (Common.ScanHeadLength)ReadSettings.Get_Int32((int)Common.LengthOfScanHeadScanable, DataRow1["ScanHead"]);
                                    Common.NumberOfPulses = ReadSettings.Get_Int32(Common.NumberOfPulses, DataRow1["NumberOfPulses"]);
                                    Common.NumberOfPulsesPerMM = ReadSettings.Get_Int32(Common.NumberOfPulsesPerMM, DataRow1["NumberOfPulsesPerMM"]);
                                    Common.LengthOfScanHeadTotal = ReadSettings.Get_Int32(Common.LengthOfScanHeadTotal, DataRow1["LengthOfScanHeadTotal"]);
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            }
                        // Version 6 adds the colour minimum and maximum and the arc and pipe
                        // geometry.
                        case 6:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Float(Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Float(Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(0, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                                    Common.ApplyTheseSettings(false, false, true, true);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm_MAX"]);
                                    Common.MeasurmentColourMin = ReadSettings.Get_Double((int)Common.MeasurmentColourMin, DataRow1["ColourRangeIn_mm_MIN"]);
                                    // A minimum not below the maximum is reset to 0: a maximum of
                                    // 5 with a minimum of 7 gives a minimum of 0. Versions 7 and 8
                                    // read these two values without this check.
                                    if (Common.MeasurmentColourMin >= Common.MeasurmentColourMax)
                                    {
                                        Common.MeasurmentColourMin = 0;
                                    }

                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.LengthOfScanHeadScanable = (Common.ScanHeadLength)ReadSettings.Get_Int32((int)Common.LengthOfScanHeadScanable, DataRow1["ScanHead"]);
                                    Common.NumberOfPulses = ReadSettings.Get_Int32(Common.NumberOfPulses, DataRow1["NumberOfPulses"]);
                                    Common.NumberOfPulsesPerMM = ReadSettings.Get_Int32(Common.NumberOfPulsesPerMM, DataRow1["NumberOfPulsesPerMM"]);
                                    Common.LengthOfScanHeadTotal = ReadSettings.Get_Int32(Common.LengthOfScanHeadTotal, DataRow1["LengthOfScanHeadTotal"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.CScanWidth_ARC_compensation = ReadSettings.Get_Double((double)Common.CScanWidth_ARC_compensation, DataRow1["Scan_Arc_ScanWidth"]);
                                    Common.CScanWidth_ARC_distanceRatio = ReadSettings.Get_Double((double)Common.CScanWidth_ARC_distanceRatio, DataRow1["Scan_Arc_Scan_Ratio"]);
                                    Common.PipeDiameter = ReadSettings.Get_Double((double)Common.PipeDiameter, DataRow1["PipeDiameter"]);
                                    Common.PipeStartScanAngle = ReadSettings.Get_Double((double)Common.PipeStartScanAngle, DataRow1["PipeStartScanAngle"]);
                                    Common.PipeScanAngle = ReadSettings.Get_Double((double)Common.PipeScanAngle, DataRow1["PipeScanAngle"]);
                                }
                                catch (Exception)
                                {

                                }
                                break;
                            }
                        // Version 7 reads the same header fields as version 6, apart from the
                        // minimum check.
                        case 7:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Float(Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Float(Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(0, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                                    Common.ApplyTheseSettings(false, false, true, true);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm_MAX"]);
                                    Common.MeasurmentColourMin = ReadSettings.Get_Double((int)Common.MeasurmentColourMin, DataRow1["ColourRangeIn_mm_MIN"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.LengthOfScanHeadScanable = (Common.ScanHeadLength)ReadSettings.Get_Int32((int)Common.LengthOfScanHeadScanable, DataRow1["ScanHead"]);
                                    Common.NumberOfPulses = ReadSettings.Get_Int32(Common.NumberOfPulses, DataRow1["NumberOfPulses"]);
                                    Common.NumberOfPulsesPerMM = ReadSettings.Get_Int32(Common.NumberOfPulsesPerMM, DataRow1["NumberOfPulsesPerMM"]);
                                    Common.LengthOfScanHeadTotal = ReadSettings.Get_Int32(Common.LengthOfScanHeadTotal, DataRow1["LengthOfScanHeadTotal"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.CScanWidth_ARC_compensation = ReadSettings.Get_Double((double)Common.CScanWidth_ARC_compensation, DataRow1["Scan_Arc_ScanWidth"]);
                                    Common.CScanWidth_ARC_distanceRatio = ReadSettings.Get_Double((double)Common.CScanWidth_ARC_distanceRatio, DataRow1["Scan_Arc_Scan_Ratio"]);
                                    Common.PipeDiameter = ReadSettings.Get_Double((double)Common.PipeDiameter, DataRow1["PipeDiameter"]);
                                    Common.PipeStartScanAngle = ReadSettings.Get_Double((double)Common.PipeStartScanAngle, DataRow1["PipeStartScanAngle"]);
                                    Common.PipeScanAngle = ReadSettings.Get_Double((double)Common.PipeScanAngle, DataRow1["PipeScanAngle"]);
                                }
                                catch (Exception)
                                {

                                }
                                break;
                            }
                        // Version 8 reads the same header fields as version 7.
                        case 8:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Float(Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Float(Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = ReadSettings.Get_Int32(NumberOfLayers, DataRow1["Total_Number_of_Layers"]);
                                Common.CurrentCScanLayer_2D = ReadSettings.Get_Int32(Common.CurrentCScanLayer_2D, DataRow1["Selected_Layer_Number"]);

                                try
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = (Common.ScanTravelDirection)ReadSettings.Get_Int32(0, DataRow1["DirectionOfScan"]);
                                    if (Common.DirectionOfTravelCScan_DuringScan >= Common.ScanTravelDirection.NeitherTrue)
                                    {
                                        Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Backwards;
                                    }
                                }
                                catch (Exception)
                                {
                                    Common.DirectionOfTravelCScan_DuringScan = Common.ScanTravelDirection.Forwards;
                                }

                                try
                                {
                                    Common.CurrentCScanLayer_3D_ShowTopAndBottom = ReadSettings.Get_Boolean(Common.CurrentCScanLayer_3D_ShowTopAndBottom, DataRow1["ShowTopAndBottom"]);
                                    Common.CurrentCScanLayer_3D_Top = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Top, DataRow1["CurrentCScanLayer_3D_Top"]);
                                    Common.CurrentCScanLayer_3D_Bottom = ReadSettings.Get_Int32(Common.CurrentCScanLayer_3D_Bottom, DataRow1["CurrentCScanLayer_3D_Bottom"]);
                                    Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)ReadSettings.Get_Int32((int)Common.CurrentCScanLayer_3D_Bottom_inverse_data, DataRow1["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                                    Common.ApplyTheseSettings(false, false, true, true);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.MeasurmentColourMax = ReadSettings.Get_Double((int)Common.MeasurmentColourMax, DataRow1["ColourRangeIn_mm_MAX"]);
                                    Common.MeasurmentColourMin = ReadSettings.Get_Double((int)Common.MeasurmentColourMin, DataRow1["ColourRangeIn_mm_MIN"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.LengthOfScanHeadScanable = (Common.ScanHeadLength)ReadSettings.Get_Int32((int)Common.LengthOfScanHeadScanable, DataRow1["ScanHead"]);
                                    Common.NumberOfPulses = ReadSettings.Get_Int32(Common.NumberOfPulses, DataRow1["NumberOfPulses"]);
                                    Common.NumberOfPulsesPerMM = ReadSettings.Get_Int32(Common.NumberOfPulsesPerMM, DataRow1["NumberOfPulsesPerMM"]);
                                    Common.LengthOfScanHeadTotal = ReadSettings.Get_Int32(Common.LengthOfScanHeadTotal, DataRow1["LengthOfScanHeadTotal"]);
                                }
                                catch (Exception)
                                {
                                }

                                try
                                {
                                    Common.CScanWidth_ARC_compensation = ReadSettings.Get_Double((double)Common.CScanWidth_ARC_compensation, DataRow1["Scan_Arc_ScanWidth"]);
                                    Common.CScanWidth_ARC_distanceRatio = ReadSettings.Get_Double((double)Common.CScanWidth_ARC_distanceRatio, DataRow1["Scan_Arc_Scan_Ratio"]);
                                    Common.PipeDiameter = ReadSettings.Get_Double((double)Common.PipeDiameter, DataRow1["PipeDiameter"]);
                                    Common.PipeStartScanAngle = ReadSettings.Get_Double((double)Common.PipeStartScanAngle, DataRow1["PipeStartScanAngle"]);
                                    Common.PipeScanAngle = ReadSettings.Get_Double((double)Common.PipeScanAngle, DataRow1["PipeScanAngle"]);
                                }
                                catch (Exception)
                                {

                                }
                                break;
                            }
                        // Any other version, such as 0 or 9, reads only the basic geometry and
                        // forces a single layer 0.
                        default:
                            {
                                DataRow1 = foundRows[0];
                                Common.CScanProjectName = ReadSettings.Get_String(Common.CScanProjectName, DataRow1["ScanName"]);
                                Common.CScanWidth = ReadSettings.Get_Int32(Common.CScanWidth, DataRow1["Scan_Width"]);
                                Common.CScanLength = ReadSettings.Get_Int32(Common.CScanLength, DataRow1["Scan_Height"]);
                                Common.CScan_VerticalIncrement = ReadSettings.Get_Float(Common.CScan_VerticalIncrement, DataRow1["Scan_Verical_Increment"]);
                                Common.CScan_HorizontalIncrement = ReadSettings.Get_Int32(Common.CScan_HorizontalIncrement, DataRow1["Scan_Horizontal_Increment"]);
                                Common.CScan_SaveEveryPosition = ReadSettings.Get_Float(Common.CScan_SaveEveryPosition, DataRow1["Scan_SaveEveryPosition"]);
                                Common.CScanVirtualMotorYPos = ((int)(Common.CScanLength / Common.CScan_VerticalIncrement)) - 1;

                                NumberOfLayers = 1;
                                Common.CurrentCScanLayer_2D = 0;
                                break;
                            }
                    }
                }
                // Updates the settings form's picture for the scan head and the C-scan form's
                // layer controls; radioButton11 is checked when top and bottom are shown,
                // radioButton10 otherwise. Errors here are ignored.
                try
                {
                    if (Program.ParentForm != null)
                    {
                        if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                        {
                            Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ChangeSOLRITRAPicture(Common.LengthOfScanHeadScanable);
                        }

                        if (Program.ParentForm.ChildForm_CScanForm != null)
                        {
                            Program.ParentForm.ChildForm_CScanForm.SetLayerOptionsEnabled(Common.CurrentCScanLayer_3D_ShowTopAndBottom);

                            if (Common.CurrentCScanLayer_3D_ShowTopAndBottom)
                            {
                                Program.ParentForm.ChildForm_CScanForm.radioButton10.Checked = false;
                                Program.ParentForm.ChildForm_CScanForm.radioButton11.Checked = true;
                            }
                            else
                            {
                                Program.ParentForm.ChildForm_CScanForm.radioButton10.Checked = true;
                                Program.ParentForm.ChildForm_CScanForm.radioButton11.Checked = false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }
            catch (Exception)
            {
                
            }

            // Runs after the try, so arc compensation is recalculated from CScanWidth and
            // PipeDiameter even when reading the file failed.
            Utilities.CalculateArcCompensation(Common.CScanWidth, Common.PipeDiameter);
        }

        /// <summary>
        /// Reads a C-scan file, the one named by the FileName field, into the analysis buffers.
        /// LoadPreambleOnly sets the Common values first; then the XML is read again and each row's
        /// Scan_data is decoded into one float layer. Any exception shows a corrupt-file message
        /// and is not rethrown, and buffers already replaced before the failure stay replaced.
        /// </summary>
        public void LoadCScan(string Filename, bool LoadData, bool resetTextboxValues)
        {
            try
            {
                ClearAreaSelections();

                // Clearing the flag makes LoadPreambleOnly rebuild the DataSet with all columns;
                // that sets the flag again, so the check below normally skips a second rebuild.
                IsDatasetInitialized = false;

                LoadPreambleOnly(Filename);

                if (resetTextboxValues)
                {
                    if (Program.ParentForm != null)
                    {
                        if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                        {
                            Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ResetTextBoxValues();
                        }
                    }
                }

                // Runs after the header values reach Common and before the buffers are replaced.
                CommonDevices.Analyse.applyAllSettings(true);

                if (!IsDatasetInitialized)
                {
                    InitializeDataset();
                }

                // The XML is read a second time here, with a separate reader for Data_Set and for
                // Data_Table.
                Data_Set.Clear();
                using (XmlReader reader = CreateXmlReader(FileName))
                {
                    Data_Set.ReadXml(reader);
                }
                using (XmlReader reader = CreateXmlReader(FileName))
                {
                    Data_Table.ReadXml(reader);
                }

                DataRow[] foundRows;
                foundRows = Data_Table.Select();
                // A file with no rows throws here and ends in the corrupt-file message.
                DataRow DataRow1 = foundRows[0];

                byte[] byteArray;
                float[] temp1 = null;

                // SaveVersion_Of_CurrentFile was set by LoadPreambleOnly just above.
                switch (Common.SaveVersion_Of_CurrentFile)
                {
                    case 1:
                        {

                            if (LoadData)
                            {
                                // Version 1 keeps a single layer in the first row. The Base64 text
                                // decodes to bytes and then to byteArray.Length / 4 floats, so
                                // 4000 bytes give 1000 samples. The raw and filtered buffers each
                                // get their own clone, so they are separate arrays. This version
                                // writes into the existing cScanBufferFilteredTemp array, so that
                                // array must already hold at least one slot.
                                byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                temp1 = new float[byteArray.Length / 4];
                                Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                if (temp1 != null)
                                {
                                    SOLRITRA.AnalyseData.cScanBuffer = new float[1][];
                                    SOLRITRA.AnalyseData.cScanBuffer[0] = (float[])temp1.Clone();

                                    SOLRITRA.AnalyseData.cScanBufferFiltered = new float[SOLRITRA.AnalyseData.cScanBuffer.Length][];
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[0] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[0] = (float[])temp1.Clone();

                                    if (Program.ParentForm.ChildForm_CScanForm != null)
                                    {
                                        Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                    }
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            if (LoadData)
                            {
                                // Versions 2 to 6 allocate NumberOfLayers slots in all three
                                // buffers and decode row i into layer i, giving each buffer its
                                // own clone. A row whose Scan_data is missing casts DBNull to
                                // string, which throws and ends in the corrupt-file message; so
                                // does a file with fewer rows than layers.
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    // The C-scan form's layer selector is refilled to match the
                                    // new layers.
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    case 3:
                        {
                            if (LoadData)
                            {
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];
                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }
                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    case 4:
                        {
                            if (LoadData)
                            {
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    case 5:
                        {
                            if (LoadData)
                            {
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    case 6:
                        {
                            if (LoadData)
                            {
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    case 7:
                        {
                            if (LoadData)
                            {
                                // Versions 7 and 8 size the buffers from the gate list, not from
                                // the file. The gate settings must therefore be loaded before this
                                // call, as LoadCScanState does. Gate 0 has no layer. If the file
                                // has fewer rows than layers, the row lookup throws and the load
                                // is reported as corrupt.
                                NumberOfLayers = Common.GateList.Length - 1;
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    case 8:
                        {
                            if (LoadData)
                            {
                                // Version 8 decodes its layers exactly as version 7 does.
                                NumberOfLayers = Common.GateList.Length - 1;
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                    default:
                        {
                            if (LoadData)
                            {
                                // Unknown versions use the NumberOfLayers of 1 that
                                // LoadPreambleOnly forced, so only the first row is decoded.
                                SOLRITRA.AnalyseData.cScanBuffer = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFiltered = new float[NumberOfLayers][];
                                SOLRITRA.AnalyseData.cScanBufferFilteredTemp = new float[NumberOfLayers][];

                                for (int tempgate = 0; tempgate < NumberOfLayers; tempgate++)
                                {
                                    DataRow1 = foundRows[tempgate];
                                    byteArray = Convert.FromBase64String((string)DataRow1["Scan_data"]);
                                    temp1 = new float[byteArray.Length / 4];
                                    Conversions.ConvertByteArrayToFloatArray(ref byteArray, ref temp1);
                                    SOLRITRA.AnalyseData.cScanBuffer[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFiltered[tempgate] = (float[])temp1.Clone();
                                    SOLRITRA.AnalyseData.cScanBufferFilteredTemp[tempgate] = (float[])temp1.Clone();
                                }

                                if (Program.ParentForm.ChildForm_CScanForm != null)
                                {
                                    Program.ParentForm.ChildForm_CScanForm.FillComboBoxLayerSelector(true);
                                }
                            }
                            break;
                        }
                }


                // Applies the loaded settings with all four options on, after the buffers are in
                // place.
                Common.ApplyTheseSettings(true, true, true, true);

                if (resetTextboxValues)
                {
                    if (Program.ParentForm != null)
                    {
                        if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                        {
                            Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ApplyALLSettings();
                        }
                    }
                }

                Common.RefreshCScan = true;
                
                if (resetTextboxValues)
                {
                    if (Program.ParentForm != null)
                    {
                        if (Program.ParentForm.ChildForm_CScanForm != null)
                        {
                            // With the text boxes reset and the C-scan form open, both DirectX
                            // flags are cleared here, before the scroll position, grid size and
                            // drawing are reset.
                            Common.StopResetingDirectXDuringInitialisation = false;
                            Common.StopResetingDirectXDuringInitialisation3D = false;

                            Program.ParentForm.ChildForm_CScanForm.drawCscan1.ResetScrollPosition();
                            Program.ParentForm.ChildForm_CScanForm.drawCscan1.ResetGridSize();
                            Program.ParentForm.ChildForm_CScanForm.drawCscan1.ResetDrawing();
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to load C-Scan, file is likely to be corrupt.", Common.ApplicationName + ": Load error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
