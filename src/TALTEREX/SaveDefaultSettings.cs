/*
 * Keeps the application-wide settings in Common and one XML file in step. The constructor names
 * the dataset, both tables and the file. InitializeDataset builds the column layout once, guarded
 * by IsDatasetInitialized, and SaveSettings and LoadSettings each call it on first use.
 * SaveSettings copies Common's values into a single settings row plus one row per scan
 * configuration, swaps the filled tables into Data_Set and writes the file. LoadSettings reads the
 * same file and copies each column back into Common, using nested try blocks so that a value that
 * cannot be read leaves only its own setting, or the rest of its group, unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;


using System.Drawing;

using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// Reads and writes the application-wide settings held in Common to one XML file. The file has
    /// two tables: a single-row "DefaultSettings" table and one "ScanConfig" row for each entry in
    /// Common.SOLRITRAScanConfig.
    /// </summary>
    class SaveDefaultSettings : SaveData
    {
        /// <summary>
        /// Table name for the scan configuration rows; WriteXml uses it as the element name of each
        /// row, and LoadSettings finds those rows again by it.
        /// </summary>
        string TableName_ScanConfig;
        /// <summary>
        /// Holds one row per Common.SOLRITRAScanConfig entry. It is created here but only joins
        /// Data_Set in SaveSettings, where it replaces an empty table of the same name.
        /// </summary>
        DataTable Data_Table_ScanConfig;
        /// <summary>
        /// Scratch row shared by both tables in SaveSettings: it is filled and added to Data_Table,
        /// then reused for each scan configuration row. The foreach variables named Row in
        /// LoadSettings hide this field.
        /// </summary>
        DataRow Row;

         // Constructor to set I/O required names
        public SaveDefaultSettings()
        {
             // These names are what the XML carries: the dataset name becomes the root element and
             // each table name becomes the element of its rows, so changing one means files
             // written earlier no longer match.
             TableName ="DefaultSettings";
             DataSetName="Settings_To_save";
             FileName = Common.DefaultSettings;

             // Both tables start with no columns; InitializeDataset adds them, so neither table
             // can take values until it has run.
             Data_Set = new DataSet(DataSetName) ;
             Data_Table = new DataTable(TableName);
             TableName_ScanConfig = "ScanConfig";
             Data_Table_ScanConfig = new DataTable(TableName_ScanConfig);
        }


        /// <summary>
        /// Builds the column layout of both tables and must run before any row is filled. A second
        /// call on the same instance would add the same column names to Data_Table again, which
        /// throws, so callers check IsDatasetInitialized, which is set at the end.
        /// </summary>
        public void InitializeDataset()
        {
            // Reset removes every table from Data_Set, so after this call the two placeholder
            // tables added below are the only tables in the set.
            Data_Set.Reset();

            //Common.MotorCalibration Values
            Data_Table.Columns.Add("DistanceToTravel");
            // Columns are added without a type, so each one is a string column: values assigned in
            // SaveSettings are held as text, for example true as "True", and LoadSettings turns
            // that text back with System.Convert.
            Data_Table.Columns.Add("DistanceTravelled");
            Data_Table.Columns.Add("MotorRatio");

            // Every key used in SaveSettings and LoadSettings must be added here; indexing a row
            // by a name with no column throws, and inside LoadSettings that ends the surrounding
            // try group.
            Data_Table.Columns.Add("ColourPaletteFilename");

            Data_Table.Columns.Add("ColourEdge3DType");
            Data_Table.Columns.Add("DrawSides3D");
            Data_Table.Columns.Add("EdgeDrawType3D");
            Data_Table.Columns.Add("Draw3DDatum");
            Data_Table.Columns.Add("Draw3DAxis");
            Data_Table.Columns.Add("Draw3DSurroundingGrid");
            Data_Table.Columns.Add("Draw3DTopOfPlate");
            Data_Table.Columns.Add("DrawSides3DColour");

            Data_Table.Columns.Add("DrawDatum2D");
            Data_Table.Columns.Add("CScan_Show_Scale2D");
            Data_Table.Columns.Add("DrawCScanGuideLines2D");
            Data_Table.Columns.Add("Show_BScan2D");
            Data_Table.Columns.Add("DrawCScanCentreGuideLine2D");
            Data_Table.Columns.Add("CurrentCScanLayer_3D_Bottom_inverse_data");
            Data_Table.Columns.Add("CurrentCScanLayer_Top_Offset");

            Data_Table.Columns.Add("_3DDrawingMode");
            Data_Table.Columns.Add("DisengageSensors");

            Data_Table.Columns.Add("AScan_colourSignalGrid");
            Data_Table.Columns.Add("AScan_colorBackground");
            Data_Table.Columns.Add("AScan_ColourText");
            Data_Table.Columns.Add("AScan_colourSignal");
            Data_Table.Columns.Add("AScan_colourSignalShadow");

            Data_Table.Columns.Add("BackgroundColour3D");
            Data_Table.Columns.Add("colorBackground_2D");
            Data_Table.Columns.Add("colorBackgroundAlternative_2D");
            Data_Table.Columns.Add("colorLine_2D");
            Data_Table.Columns.Add("colorText_2D");
            Data_Table.Columns.Add("CrossHairColor1_2D");
            Data_Table.Columns.Add("CrossHairColor2_2D");

            Data_Table.Columns.Add("CscanViewModeCurrent");
            Data_Table.Columns.Add("AScan_colourSignal1To1");
            Data_Table.Columns.Add("AScanSignal_Draw");
            Data_Table.Columns.Add("AScanSignal_1To1_Draw");
            Data_Table.Columns.Add("Draw1To1AScan");
            Data_Table.Columns.Add("DefaultDirectory_AutoSave");
            Data_Table.Columns.Add("DefaultDirectory_AScanSettings");
            Data_Table.Columns.Add("DefaultDirectory_ScanResults");
            Data_Table.Columns.Add("DefaultDirectory_Colours");
            Data_Table.Columns.Add("DefaultDirectory_WindowLayouts");

            Data_Table.Columns.Add("colourBarScale");
            Data_Table.Columns.Add("ShowDynamicPeakSelectionOnAScan");

            Data_Table.Columns.Add("MeasurmentUnits");

            Data_Table.Columns.Add("TransparentCursor");

            // Tables.Add(string) creates a new empty table with this name rather than adding
            // Data_Table; SaveSettings later removes it by name and puts the filled Data_Table in
            // its place.
            Data_Set.Tables.Add(this.TableName);

            Data_Table_ScanConfig.Columns.Add("Motor_High_speed_value");
            Data_Table_ScanConfig.Columns.Add("Motor_Low_speed_value");
            Data_Table_ScanConfig.Columns.Add("MaximumCaptureResolution_in_mm");
            Data_Table_ScanConfig.Columns.Add("MinimumCaptureResolution_in_mm");
            Data_Table_ScanConfig.Columns.Add("ScanHeadFrequency");
            Data_Table_ScanConfig.Columns.Add("TimingOffset");
            // Same placeholder arrangement as above, this time for the scan configuration table.
            Data_Set.Tables.Add(TableName_ScanConfig);

            IsDatasetInitialized = true;
        }


        /// <summary>
        /// Overwrites the settings file with Common's current values. Afterwards Data_Table holds
        /// exactly one row, and the scan table holds one row per SOLRITRAScanConfig entry, in list
        /// order.
        /// </summary>
        public void SaveSettings()
        {
            String FNam;
            FNam = Common.DefaultSettings;
            
            // The first call builds the columns; without them, every Row[...] assignment below
            // would throw.
            if (IsDatasetInitialized == false)
                InitializeDataset();

            // Clearing drops the row left by any earlier save, so repeated saves on one instance
            // still write a single settings row.
            Data_Table.Clear();

            Row = Data_Table.NewRow();

            Row["DistanceToTravel"] = Common.MotorCalibration_DistanceToTravel;
            Row["DistanceTravelled"] = Common.MotorCalibration_DistanceTravelled;
            Row["MotorRatio"] = Common.MotorCalibration_MotorRatio;

            Row["ColourPaletteFilename"] = Common.ColourPaletteFilename;
            // Enum settings are stored as their int values, so renumbering or reordering one of
            // these enums changes what older files load as.
            Row["ColourEdge3DType"] = (int)Common.ColourTypeEdge_3D;
            Row["DrawSides3D"] = Common.DrawSides3D;
            Row["EdgeDrawType3D"] = (int)Common.EdgeDrawType;
            Row["Draw3DDatum"] = Common.Draw3DDatum;
            Row["Draw3DAxis"] = Common.Draw3DAxis;
            Row["Draw3DSurroundingGrid"] = Common.Draw3DSurroundingGrid;
            Row["Draw3DTopOfPlate"] = Common.Draw3DTopOfPlate;
            // The side colour goes under the DrawSides3DColour key, and LoadSettings reads it back
            // into BScan_SolidColour with ToUInt32.
            Row["DrawSides3DColour"] = Common.BScan_SolidColour;

            Row["DrawDatum2D"] = Common.DrawDatum;
            Row["CScan_Show_Scale2D"] = Common.CScan_Show_Scale;
            Row["DrawCScanGuideLines2D"] = Common.DrawCScanGuideLines;
            Row["Show_BScan2D"] = Common.Show_BScan;
            Row["CurrentCScanLayer_3D_Bottom_inverse_data"] = (int)Common.CurrentCScanLayer_3D_Bottom_inverse_data;
            Row["CurrentCScanLayer_Top_Offset"] = (float)Common.CurrentCScanLayer_Top_Offset;

            Row["_3DDrawingMode"] = (int)Common._3DDrawingMode;
            Row["DisengageSensors"] = Common.DisengageSensors;
            Row["DrawCScanCentreGuideLine2D"] = Common.DrawCScanCentreGuideLine;

            // Each try wraps one group, so a failing assignment skips only the rest of that group;
            // the skipped columns stay empty in the row while the later groups still fill theirs.
            try
            {
                // Colours are stored as their ARGB bits cast to uint, so the text is never
                // negative: opaque white has ToArgb() of -1 and is stored as 4294967295, which
                // LoadSettings turns back into -1.
                Row["AScan_colourSignalGrid"] = (uint)Common.colourSignalGrid.ToArgb();
                Row["AScan_colorBackground"] = (uint)Common.colorBackground.ToArgb();
                Row["AScan_ColourText"] = (uint)Common.ColourText.ToArgb();
                Row["AScan_colourSignal"] = (uint)Common.colourSignal.ToArgb();
                Row["AScan_colourSignalShadow"] = (uint)Common.colourSignalShadow.ToArgb();

                Row["BackgroundColour3D"] = (uint)Common.BackgroundColour3D.ToArgb();
                // The cross-hair colours are stored as they are, with no ToArgb step, and are read
                // back with ToUInt32.
                Row["CrossHairColor1_2D"] = Common.CrossHairColor1;
                Row["CrossHairColor2_2D"] = Common.CrossHairColor2;
                Row["colorBackground_2D"] = (uint)Common.colorBackground_2D.ToArgb();
                Row["colorBackgroundAlternative_2D"] = (uint)Common.colorBackgroundAlternative.ToArgb();
                Row["colorText_2D"] = (uint)Common.colorText.ToArgb();
                Row["colorLine_2D"] = (uint)Common.colorLine.ToArgb(); ;

                Row["CscanViewModeCurrent"] = (int)Common.CscanViewModeCurrent;
                Row["AScan_colourSignal1To1"] = (uint)Common.colourSignal1To1.ToArgb();
                Row["AScanSignal_Draw"] = (int)Common.AScanSignal_Draw;
                Row["AScanSignal_1To1_Draw"] = (int)Common.AScanSignal_1To1_Draw;
                Row["Draw1To1AScan"] = Common.Draw1To1AScan;
            }
            catch (Exception)
            { }

            try
            {
                Row["ShowDynamicPeakSelectionOnAScan"] = Common.ShowDynamicPeakSelectionOnAScan;
            }
            catch (Exception)
            { }

            try
            {
                Row["MeasurmentUnits"] = (int)Common.MeasurmentDisplayType;
            }
            catch (Exception)
            { }

            try
            {
                Row["DefaultDirectory_AutoSave"] = Common.DefaultDirectory_AutoSave;
                Row["DefaultDirectory_AScanSettings"] = Common.DefaultDirectory_AScanSettings;
                Row["DefaultDirectory_ScanResults"] = Common.DefaultDirectory_ScanResults;
                Row["DefaultDirectory_Colours"] = Common.DefaultDirectory_Colours;
                Row["DefaultDirectory_WindowLayouts"] = Common.DefaultDirectory_WindowLayouts;

            }
            catch (Exception)
            { }

            try
            {
                Row["colourBarScale"] = Common.ColourScaleDivisor;
            }
            catch (Exception)
            { }

            try
            {
                Row["TransparentCursor"] = (int)Common.TransparentCursor;
            }
            catch (Exception)
            { }
            
            // The row joins the table only here, after every group above has had its chance to
            // fill it.
            Data_Table.Rows.Add(Row);

            // A DataSet cannot hold two tables with the same name, so the table with this name is
            // removed before Data_Table is added. On the first save that is the placeholder from
            // InitializeDataset; on later saves it is Data_Table itself.
            Data_Set.Tables.Remove(TableName);
            Data_Set.Tables.Add(Data_Table);


            // Cleared so that the file reflects the current list only, with no rows left from an
            // earlier save.
            Data_Table_ScanConfig.Clear();
            int i = 0;
            // Config is unused. The index i follows the same order as the list, so rows are
            // written in SOLRITRAScanConfig order, and LoadSettings relies on that order.
            foreach (Common.SOLRITRAScanConfiguration Config in Common.SOLRITRAScanConfig)
            {
                Row = Data_Table_ScanConfig.NewRow();

                // The two resolution columns take their values from the list's vertical capture
                // resolution members.
                Row["Motor_High_speed_value"] = Common.SOLRITRAScanConfig[i].Motor_High_speed_value;
                Row["Motor_Low_speed_value"] = Common.SOLRITRAScanConfig[i].Motor_Low_speed_value;
                Row["MaximumCaptureResolution_in_mm"] = Common.SOLRITRAScanConfig[i].MaximumVerticalCaptureResolution_in_mm;
                Row["MinimumCaptureResolution_in_mm"] = Common.SOLRITRAScanConfig[i].MinimumVerticalCaptureResolution_in_mm;
                Row["ScanHeadFrequency"] = Common.SOLRITRAScanConfig[i].ScanHeadFrequency;
                Row["TimingOffset"] = Common.SOLRITRAScanConfig[i].TimingOffset;

                ++i;

                Data_Table_ScanConfig.Rows.Add(Row);
            }


            // Same swap as for Data_Table, so the file carries the filled scan table under its
            // name.
            Data_Set.Tables.Remove(TableName_ScanConfig);
            Data_Set.Tables.Add(Data_Table_ScanConfig);


            // Writes data only, with no schema, and replaces the file each time. This call has no
            // try around it, so an I/O failure reaches the caller.
            Data_Set.WriteXml(FileName);
        }

        /// <summary>
        /// Copies the file's values back into Common and, for the units setting, updates the main
        /// form. A failure that no inner try catches, such as a missing file, ends in the warning
        /// at the bottom; failures inside the inner tries are swallowed and leave those settings at
        /// their current values.
        /// </summary>
        public void LoadSettings()
        {
            try
            {

                if (IsDatasetInitialized == false)
                    InitializeDataset();

                // Clear removes the rows from the tables in Data_Set but keeps their columns.
                Data_Set.Clear();

                // read the file into the dataset
                Data_Set.ReadXml(FileName);

                // Data_Table is filled from the same file as well, and its rows, not those of
                // Data_Set, are the ones applied below.
                Data_Table.ReadXml(FileName);
                // Select() with no filter returns every row, and each one is applied in turn, so
                // if the table holds more than one row, Common ends up with the last row's values.
                DataRow[] Rows = Data_Table.Select();

                foreach (DataRow Row in Rows)
                {

                    // These four reads have no try of their own: if one fails, control leaves the
                    // loop for the outer catch, which shows the warning and also skips the scan
                    // configuration rows.
                    Common.MotorCalibration_DistanceToTravel = System.Convert.ToDouble(Row["DistanceToTravel"]);
                    Common.MotorCalibration_DistanceTravelled = System.Convert.ToDouble(Row["DistanceTravelled"]);
                    Common.MotorCalibration_MotorRatio = System.Convert.ToDouble(Row["MotorRatio"]);

                    Common.ColourPaletteFilename = System.Convert.ToString(Row["ColourPaletteFilename"]);
                   try
                    {
                        // The int is cast to the enum without a range check, so any number in the
                        // file is accepted.
                        Common.ColourTypeEdge_3D = (Common.BScanType)System.Convert.ToInt32(Row["ColourEdge3DType"]);
                    }
                    catch (Exception)
                    { }

                    // One try covers everything from here down to the directory settings. A
                    // failure in any line without its own try, up to DisengageSensors, skips every
                    // later setting of this row, including colours, units and directories.
                    try
                    {
                        Common.DrawSides3D = System.Convert.ToBoolean(Row["DrawSides3D"]);
                        Common.EdgeDrawType = (Common.EdgeType)System.Convert.ToInt32(Row["EdgeDrawType3D"]);
                        Common.Draw3DDatum = System.Convert.ToBoolean(Row["Draw3DDatum"]);
                        Common.Draw3DAxis = System.Convert.ToBoolean(Row["Draw3DAxis"]);
                        Common.Draw3DSurroundingGrid = System.Convert.ToBoolean(Row["Draw3DSurroundingGrid"]);
                        Common.Draw3DTopOfPlate = System.Convert.ToBoolean(Row["Draw3DTopOfPlate"]);
                        Common.BScan_SolidColour = System.Convert.ToUInt32(Row["DrawSides3DColour"]);

                        Common.DrawDatum = System.Convert.ToBoolean(Row["DrawDatum2D"]);
                        Common.CScan_Show_Scale = System.Convert.ToBoolean(Row["CScan_Show_Scale2D"]);
                        Common.DrawCScanGuideLines = System.Convert.ToBoolean(Row["DrawCScanGuideLines2D"]);
                        Common.Show_BScan = System.Convert.ToBoolean(Row["Show_BScan2D"]);

                        Common.CurrentCScanLayer_3D_Bottom_inverse_data = (Common.DataPolarity)System.Convert.ToInt32(Row["CurrentCScanLayer_3D_Bottom_inverse_data"]);
                        Common.CurrentCScanLayer_Top_Offset = System.Convert.ToSingle(Row["CurrentCScanLayer_Top_Offset"]);
                        Common._3DDrawingMode = (Common.VertexFanType)System.Convert.ToInt32(Row["_3DDrawingMode"]);

                        Common.DisengageSensors = System.Convert.ToBoolean(Row["DisengageSensors"]);

                        // Read in its own try so that a row missing this value still goes on to
                        // load the settings after it.
                        try
                        {
                            Common.DrawCScanCentreGuideLine = System.Convert.ToBoolean(Row["DrawCScanCentreGuideLine2D"]);
                        }
                        catch (Exception)
                        { }

                        try
                        {
                        Common.ShowDynamicPeakSelectionOnAScan = System.Convert.ToBoolean(Row["ShowDynamicPeakSelectionOnAScan"]);
                        }
                        catch (Exception)
                        { }



                        // Reverses the encoding used by SaveSettings: the text is parsed as UInt32
                        // and cast to int, in the default unchecked context, so 4294967295 becomes
                        // -1 and FromArgb gives opaque white again.
                        try
                        {
                            Common.colourSignalGrid = Color.FromArgb((int)System.Convert.ToUInt32(Row["AScan_colourSignalGrid"]));
                            Common.colorBackground = Color.FromArgb((int)System.Convert.ToUInt32(Row["AScan_colorBackground"]));
                            Common.ColourText = Color.FromArgb((int)System.Convert.ToUInt32(Row["AScan_ColourText"]));
                            Common.colourSignal = Color.FromArgb((int)System.Convert.ToUInt32(Row["AScan_colourSignal"]));
                            Common.colourSignalShadow = Color.FromArgb((int)System.Convert.ToUInt32(Row["AScan_colourSignalShadow"]));

                            Common.BackgroundColour3D = Color.FromArgb((int)System.Convert.ToUInt32(Row["BackgroundColour3D"]));
                            Common.CrossHairColor1 = System.Convert.ToUInt32(Row["CrossHairColor1_2D"]);
                            Common.CrossHairColor2 = System.Convert.ToUInt32(Row["CrossHairColor2_2D"]);
                            Common.colorBackground_2D = Color.FromArgb((int)System.Convert.ToUInt32(Row["colorBackground_2D"]));
                            Common.colorBackgroundAlternative = Color.FromArgb((int)System.Convert.ToUInt32(Row["colorBackgroundAlternative_2D"]));
                            Common.colorText = Color.FromArgb((int)System.Convert.ToUInt32(Row["colorText_2D"]));
                            Common.colorLine = Color.FromArgb((int)System.Convert.ToUInt32(Row["colorLine_2D"]));
                            Common.colourSignal1To1 = Color.FromArgb((int)System.Convert.ToUInt32(Row["AScan_colourSignal1To1"]));
                            // These two were saved as int but are parsed as UInt32, so a negative
                            // stored value throws and skips the rest of this colour group.
                            Common.AScanSignal_Draw = (Common.AScanDrawType)(int)System.Convert.ToUInt32(Row["AScanSignal_Draw"]);
                            Common.AScanSignal_1To1_Draw = (Common.AScanDrawType)(int)System.Convert.ToUInt32(Row["AScanSignal_1To1_Draw"]);
                            Common.Draw1To1AScan = System.Convert.ToBoolean(Row["Draw1To1AScan"]);

                            // Nested inside the colour try, so it is reached only when every
                            // colour above has loaded.
                            try
                            {
                                Common.TransparentCursor = (Common.XYCursorType)((int)System.Convert.ToUInt32(Row["TransparentCursor"]));
                            }
                            catch (Exception)
                            { }
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            Common.ColourScaleDivisor = System.Convert.ToSingle(Row["colourBarScale"]);
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            // The main form is updated only when it exists; loading before it is
                            // created just sets the value.
                            Common.MeasurmentDisplayType = (Common.Measurment)System.Convert.ToInt32(Row["MeasurmentUnits"]);

                            if (Program.ParentForm != null)
                            {
                                // Any value other than Inches, including numbers outside the enum,
                                // switches the display to metric.
                                switch (Common.MeasurmentDisplayType)
                                {
                                    case Common.Measurment.Millimeters:
                                        Program.ParentForm.ToggleMetric();
                                        break;

                                    case Common.Measurment.Inches:
                                        Program.ParentForm.ToggleImperial();
                                        break;

                                    default:
                                        Program.ParentForm.ToggleMetric();
                                        break;
                                }

                                Program.ParentForm.RefreshAll();
                            }
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            // Only the scan results folder, which a save changes, is read back
                            // from the loaded row; the others keep the folders beside the program.
                            // The check only keeps a directory that already exists.
                            String DefDir = Common.DefaultDirectory_AutoSave;

                            if (System.IO.Directory.Exists(DefDir))
                            {
                                Common.DefaultDirectory_AutoSave = DefDir;
                                Utilities.CreateAndCheckDirctory(Common.DefaultDirectory_AutoSave);
                            }
                        }
                        catch (Exception)
                        { }


                        try
                        {
                            String DefDir = Common.DefaultDirectory_AScanSettings;

                            if (System.IO.Directory.Exists(DefDir))
                            {
                                Common.DefaultDirectory_AScanSettings = DefDir;
                                Utilities.CreateAndCheckDirctory(Common.DefaultDirectory_AScanSettings);
                            }
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            // For example, a saved path on a drive that is no longer present fails
                            // Exists, so Common.DefaultDirectory_ScanResults keeps its current
                            // value.
                            String DefDir = System.Convert.ToString(Row["DefaultDirectory_ScanResults"]);

                            if (System.IO.Directory.Exists(DefDir))
                            {
                                Common.DefaultDirectory_ScanResults = DefDir;
                                Utilities.CreateAndCheckDirctory(Common.DefaultDirectory_ScanResults);
                            }
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            String DefDir = Common.DefaultDirectory_Colours;

                            if (System.IO.Directory.Exists(DefDir))
                            {
                                Common.DefaultDirectory_Colours = DefDir;
                                Utilities.CreateAndCheckDirctory(Common.DefaultDirectory_Colours);
                            }
                        }
                        catch (Exception)
                        { }

                        try
                        {
                            String DefDir = Common.DefaultDirectory_WindowLayouts;

                            // Unlike the other folders, CreateAndCheckDirctory runs here whether
                            // or not the folder already exists.
                            if (System.IO.Directory.Exists(DefDir))
                                Common.DefaultDirectory_WindowLayouts = DefDir;

                            Utilities.CreateAndCheckDirctory(Common.DefaultDirectory_WindowLayouts);
                        }
                        catch (Exception)
                        { }
                        
                    }
                    catch (Exception)
                    { }
                }

                try
                {
                    // Rows are applied by position onto existing SOLRITRAScanConfig entries. If the
                    // file has more rows than the list, the index goes out of range, and the catch
                    // stops the remaining rows.
                    Data_Table_ScanConfig.ReadXml(FileName);
                    DataRow[] Rows_2 = Data_Table_ScanConfig.Select();

                    int i = 0;
                    foreach (DataRow Row in Rows_2)
                    {
                        // Only four of the six saved columns are copied back; the two capture
                        // resolution values already in the list are left as they are.
                        Common.SOLRITRAScanConfig[i].Motor_High_speed_value = System.Convert.ToInt32(Row["Motor_High_speed_value"]);
                        Common.SOLRITRAScanConfig[i].Motor_Low_speed_value = System.Convert.ToInt32(Row["Motor_Low_speed_value"]);
                        Common.SOLRITRAScanConfig[i].ScanHeadFrequency = System.Convert.ToInt32(Row["ScanHeadFrequency"]);
                        Common.SOLRITRAScanConfig[i].TimingOffset = System.Convert.ToInt32(Row["TimingOffset"]);

                        ++i;
                    }
                }
                catch (Exception)
                { }
            }
            catch (Exception)
            {
                // Common keeps whatever values it already held when this is reached; nothing is
                // reset here.
                MessageBox.Show("Application settings not found, tractor calibration values have been set to default", Common.ApplicationName + ": ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
