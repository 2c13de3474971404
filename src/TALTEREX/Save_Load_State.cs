/*
 * Saves and restores instrument state as XML files: the gate list and the inspection details
 * through XmlSerializer, and colour zones and A-scan settings through DataSet and DataTable rows
 * held in the SaveData base members. Each class pairs a dialog method, which asks for a filename
 * and treats an empty name as a cancel, with a by-filename method that does the work. Loaders
 * write into shared static state in Common, CommonDevices and UT.UT, then refresh whichever child
 * forms of Program.ParentForm exist. A-scan settings also save and load a companion gates file
 * derived from the same path. Most failures are caught and ignored, so a bad file can leave state
 * partly updated.
 */
using System;
using System.Linq;
using System.Windows.Forms;


using static TALTEREX.CommonEnums;
using UT;

namespace TALTEREX
{
	/// <summary>
	/// Stores Common.GateList as a serialized Gate array rather than as DataTable rows, so it never
	/// uses the Data_Set and Data_Table built in its constructor.
	/// </summary>
	class SaveGateSettings : SaveData
	{

		public SaveGateSettings()
		{
			TableName = "GateSettings";
			DataSetName = "Gate_Settings_To_save";
			FileName = "";
			FileName = "";
			Data_Set = new System.Data.DataSet(DataSetName);
			Data_Table = new System.Data.DataTable(TableName);
		}


		/// <summary>
		/// Writes the whole Common.GateList to saveName, overwriting any existing file because of
		/// FileMode.Create; an empty name writes nothing.
		/// </summary>
		public void SerializeGateSettings(string saveName)
		{


			if (saveName != "")
			{
                var mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(Gate[]));
                var myWriter = new System.IO.FileStream(saveName, System.IO.FileMode.Create);
                mySerializer.Serialize(myWriter, Common.GateList);
                myWriter.Close();
            }
		}

        /// <summary>
        /// For files with SaveVersion_Of_CurrentFile below 7, gives each gate an OffsetForPeak and
        /// then puts back its coordinates from OriginalGates at the same index. The offset uses the
        /// gate's X before the coordinates are replaced. For example, if the gate it measures from
        /// sits at screen index 120 and its own first X is 100, the offset is 20. OriginalGates
        /// must be at least as long as Common.GateList; otherwise the affected gates keep their old
        /// values.
        /// </summary>
        public void GateCorrectionForVersion2Data(Gate[] OriginalGates)
        {
            int indexCounter = 0;

            //Code to set the correct gate settings for all the previous data files.
            if (Common.SaveVersion_Of_CurrentFile < 7)
            {
                foreach (Gate GateNumber in Common.GateList)
                {
                    // A bad IndexofGateToMeasureFrom or a short OriginalGates only skips this
                    // gate; the loop still moves on to the next index.
                    try
                    {
                        if (indexCounter >= 0 && indexCounter < Common.GateList.Length)
                        {
                            Common.GateList[indexCounter].OffsetForPeak = Common.GateList[Common.GateList[indexCounter].IndexofGateToMeasureFrom].CurrentIndexPositionOnAScanScreen - Common.GateList[indexCounter].GateCoordinates[0].X;
                            Common.GateList[indexCounter].GateCoordinates = OriginalGates[indexCounter].GateCoordinates;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    indexCounter++;
                }
            }
        }

		/// <summary>
		/// Replaces Common.GateList with the gates read from saveName, then refreshes the A-scan
		/// form's gate list. Missing or empty names do nothing. Common.AddGate is cleared both
		/// before and after the load.
		/// </summary>
		public void LoadGateSettings(string saveName)
		{
			if (saveName != "" && System.IO.File.Exists(saveName))
			{
				Common.AddGate = false;
				var myReader = new System.IO.FileStream(saveName, System.IO.FileMode.Open);
                try
                {
                    var mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(Gate[]));
                    // The reader is closed here on success; the catch below closes it on failure,
                    // so both paths release the file.
                    Gate[] newGates = (Gate[])mySerializer.Deserialize(myReader);
                    myReader.Close();

                    // A file with fewer than two gates leaves Common.GateList unchanged, but the
                    // A-scan form is still refreshed below.
                    if (newGates.Length >= 2)
                    {
                        Common.GateList = Gates.DeepClone<Gate[]>(newGates);
                        Microsoft.DirectX.Vector2[] tempSingleVector = new Microsoft.DirectX.Vector2[2];
                        for (int count = 0; count < Common.GateList.Length; count++)
                        {
                            // Colour is rebuilt from the stored ARGB integer, so ColourARGB is the
                            // value that has to round-trip through the file.
                            Common.GateList[count].Colour = System.Drawing.Color.FromArgb(Common.GateList[count].ColourARGB);

                            // A zero or negative velocity from the file is replaced with 5.96 so
                            // later calculations that use it get a positive value.
                            if (Common.GateList[count].Velocity <= 0)
                            {
                                Common.GateList[count].Velocity = 5.96f;
                            }

                            // Only the first two coordinate points of each gate are kept; a gate
                            // loaded with fewer than two points throws here, and the rest of the
                            // loop is abandoned.
                            tempSingleVector[0].X = Common.GateList[count].GateCoordinates[0].X;
                            tempSingleVector[0].Y = Common.GateList[count].GateCoordinates[0].Y;
                            tempSingleVector[1].X = Common.GateList[count].GateCoordinates[1].X;
                            tempSingleVector[1].Y = Common.GateList[count].GateCoordinates[1].Y;

                            // Previous save version stretced the A-scan to fit the screen. New method changes the A-scan axis according to the stretch factor.
                            if (Common.SaveVersion_Of_CurrentFile < 5)
                            {
                                // For files below save version 5, only gate 0 has its end X
                                // doubled, e.g. 250 becomes 500, to match the newer A-scan axis
                                // scaling.
                                if (count == 0)
                                {
                                    tempSingleVector[1].X = tempSingleVector[1].X * 2;
                                }
                            }

                            // tempSingleVector is reused on every pass, so each gate gets its own
                            // clone; without Clone every gate would share one array and end up
                            // with the last gate's coordinates.
                            Common.GateList[count].GateCoordinates = (Microsoft.DirectX.Vector2[])tempSingleVector.Clone();
                        }
                    }

                    Gates.DeepClone<Gate[]>(Common.GateList);

                    // Update the Ascan form for fresh display of data
                    if (Program.ParentForm != null && Program.ParentForm.ChildForm_AScanForm != null) // MULTIFORM
                    {
                        // Refills the gate list box, selects its last entry and shows that gate's
                        // attributes. An empty list gives index -1.
                        Program.ParentForm.ChildForm_AScanForm.FillGateListbox();
                        Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex = Program.ParentForm.ChildForm_AScanForm.listBox1.Items.Count - 1;
                        Program.ParentForm.ChildForm_AScanForm.RefreshGateAttributes(Program.ParentForm.ChildForm_AScanForm.listBox1.SelectedIndex);
                    }
                }
                catch (Exception)
                {
                    // Closing again after a failure is wrapped separately so that a second error
                    // from Close cannot escape the method.
                    try
                    {
                        myReader.Close();
                    }
                    catch (Exception)
                    {
                    }
                }

				Common.AddGate = false;
			}
		}

		/// <summary>
		/// Asks for a target file with the gate filter and serializes the gate list there; a
		/// cancelled dialog's empty name is ignored by SerializeGateSettings.
		/// </summary>
		public void SaveDialogSettings()
		{
			string TempFilename_GateSettings = SaveFileDialogBoxShow(Common.GateSettingsFilenameFilter, "");
			SerializeGateSettings(TempFilename_GateSettings);
		}

		/// <summary>
		/// Asks for a gate file and loads it; LoadGateSettings ignores an empty or missing name.
		/// </summary>
		public void LoadDialogSettings()
		{
			string TempFilename_GateSettings = LoadFileDialogBoxShow(Common.GateSettingsFilenameFilter);
			LoadGateSettings(TempFilename_GateSettings);
		}

	}


	/// <summary>
	/// Stores Common.InspectionDetails as one serialized object and uses none of the DataSet
	/// members of SaveData.
	/// </summary>
	class SaveInspectionDetails :  SaveData
	{


		public SaveInspectionDetails()
		{
		}
		


		/// <summary>
		/// Overwrites saveName with the current Common.InspectionDetails; an empty name writes
		/// nothing.
		/// </summary>
		public void SerializeInspectionDetails(string saveName)
		{

			if (saveName != "")
			{

                var mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(CommonEnums.InspectionDetails));
                var myWriter = new System.IO.FileStream(saveName, System.IO.FileMode.Create);
                mySerializer.Serialize(myWriter, Common.InspectionDetails);
                myWriter.Close();
            }
		}

		/// <summary>
		/// Reads an InspectionDetails object into Common.InspectionDetails and refreshes the
		/// details form. A failed read leaves the old details in place and is not reported.
		/// </summary>
		public void LoadInspectionDetailsByFilename(string saveName)
		{
			if (saveName != "" && System.IO.File.Exists(saveName))
			{
				var myReader = new System.IO.FileStream(saveName, System.IO.FileMode.Open);
				try
				{
					var mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(CommonEnums.InspectionDetails));
                    // The details are assigned before the form refresh, so an exception during the
                    // refresh still leaves the new details loaded.
                    Common.InspectionDetails = (CommonEnums.InspectionDetails)mySerializer.Deserialize(myReader);
					// MULTIFORM
					if (Program.ParentForm.ChildForm_InspectionDetails != null)
					{
						Program.ParentForm.ChildForm_InspectionDetails.FillTextDetails();
					}
					
				}

                catch (Exception)
                {
                }

				// Closed after the try, so the stream is released whether deserializing succeeded
				// or not.
				myReader.Close();
				Common.AddGate = false;
			}
		}


		/// <summary>
		/// Asks for a file with the inspection-details filter and saves there; an empty name is
		/// ignored downstream.
		/// </summary>
		public void SaveDialogSettings()
		{
            string TempFilename_InspectionDetails = SaveFileDialogBoxShow(Common.InspectionDetailsFilenameFilter, "");
			SerializeInspectionDetails(TempFilename_InspectionDetails);
		}

		/// <summary>
		/// Asks for an inspection-details file and loads it; an empty or missing name is ignored
		/// downstream.
		/// </summary>
		public void LoadDialogSettings()
		{
            string TempFilename_InspectionDetails = LoadFileDialogBoxShow(Common.InspectionDetailsFilenameFilter);
			LoadInspectionDetailsByFilename(TempFilename_InspectionDetails);
		}

	}

	/// <summary>
	/// Saves and loads the colour gradient as one DataTable row per zone in
	/// CommonDevices.ColourClass.ColourZones.
	/// </summary>
	class SaveColourSettings : SaveData
	{

		/// <summary>
		/// Working variables reused by Save and Load. After Load, cz still holds the last zone
		/// read.
		/// </summary>
		ColourGradient.ColorZone cz;
		System.Data.DataRow Row;

		public SaveColourSettings()
		{
			TableName = "ColourSettings";
			DataSetName = "Colour_Settings_To_save";
			FileName = "";
			FileName = "";
			Data_Set = new System.Data.DataSet(DataSetName);
			Data_Table = new System.Data.DataTable(TableName);
		}

		/// <summary>
		/// Callers check IsDatasetInitialized first, because adding the same column names to
		/// Data_Table a second time throws DuplicateNameException. Data_Set is given a new, empty
		/// table of the same name; Data_Table itself is not added to it.
		/// </summary>
		public void InitializeDataset()
		{
			Data_Set.Reset();
			Data_Table.Columns.Add("PrimaryKey");
			Data_Table.Columns.Add("Colour scheme");
			Data_Table.Columns.Add("startRatio");
			Data_Table.Columns.Add("endRatio");
			Data_Table.Columns.Add("ColourStart");
			Data_Table.Columns.Add("ColourEnd");

			Data_Set.Tables.Add(TableName);

			IsDatasetInitialized = true;
		}

		/// <summary>
		/// Opens the save dialog in the default colours directory and saves only when a name was
		/// chosen.
		/// </summary>
		public void SaveDialogSettings()
		{
			string TempFilename_ColourSettings = SaveFileDialogBoxShow(Common.ColourSettingsFilenameFilter, Common.DefaultDirectory_Colours);
			if (TempFilename_ColourSettings != "")
			{
				Save(TempFilename_ColourSettings);
			}
		}

		/// <summary>
		/// Builds one row per colour zone, with its index as PrimaryKey, its two ratios, and its
		/// start and end colours as ARGB integers. Each row is passed to AddRow from SaveData.
		/// Three zones give rows with PrimaryKey 0, 1 and 2.
		/// </summary>
		public void Save(string saveName)
		{
			FileName = saveName;

			int tempMAX_TOTAL = CommonDevices.ColourClass.ColourZones.Count;

			int counter = 0;
			if (!IsDatasetInitialized) { InitializeDataset(); }
			// Clearing first stops rows from an earlier Save on this instance from piling up with
			// the new ones.
			Data_Table.Clear();

			for (counter = 0; counter < tempMAX_TOTAL; counter++)
			{
				cz = (ColourGradient.ColorZone)CommonDevices.ColourClass.ColourZones[counter];
				Row = Data_Table.NewRow();
				Row["PrimaryKey"] = counter;
				Row["startRatio"] = cz.startRatio;
				Row["endRatio"] = cz.endRatio;
				Row["ColourStart"] = cz.ColourStart.ToArgb();
				Row["ColourEnd"] = cz.ColourEnd.ToArgb();

				AddRow(Row);
			}
		}

		/// <summary>
		/// Opens the load dialog in the default colours directory and loads only when a name was
		/// chosen. The loaded palette is not made the scan default.
		/// </summary>
		public void LoadDialogSettings()
		{

			string TempFilename_ColourSettings = LoadFileDialogBoxShow(Common.ColourSettingsFilenameFilter, Common.DefaultDirectory_Colours, "");
			if (TempFilename_ColourSettings != "")
			{
				Load(TempFilename_ColourSettings, false);
			}
		}

		/// <summary>
		/// Rebuilds ColourZones from the rows in saveName, updates the colour panel, and redraws
		/// the colour and C-scan forms. An empty or missing name does nothing. Any exception is
		/// swallowed. Because ColourZones is replaced before the rows are parsed, a bad row leaves
		/// only the zones read up to that point.
		/// </summary>
		public void Load(string saveName, bool SetAsTempDefault)
		{
			try
			{
				if (saveName == "")
					return;

				if (System.IO.File.Exists(saveName))
				{
					FileName = saveName;
					if (!IsDatasetInitialized) { InitializeDataset(); }
					Data_Set.Clear();
					// The file is read into both the data set and Data_Table; only Data_Table's
					// rows are used below.
					Data_Set.ReadXml(FileName);
					Data_Table.ReadXml(FileName);

					System.Data.DataRow[] TempRows = Data_Table.Select();



					int counter_access = 0;
					// Access every colour zone now.
					CommonDevices.ColourClass.ColourZones = new System.Collections.ArrayList();


					foreach (System.Data.DataRow DataRowInfo in TempRows)
					{
						cz = new ColourGradient.ColorZone();
						cz.startRatio = (float)Convert.ToDouble(DataRowInfo["startRatio"]);
						cz.endRatio = (float)Convert.ToDouble(DataRowInfo["endRatio"]);
						cz.ColourStart = System.Drawing.Color.FromArgb(Convert.ToInt32(DataRowInfo["ColourStart"]));
						cz.ColourEnd = System.Drawing.Color.FromArgb(Convert.ToInt32(DataRowInfo["ColourEnd"]));
						CommonDevices.ColourClass.ColourZones.Add(cz);

						try
						{
							// Slot i of the panel's colour array gets the start colour of zone i.
							// A missing form or a short array only skips this slot; the zone is
							// still added.
							Program.ParentForm.ChildForm_ColourForm.colourPanel1.abstractColors[counter_access] = cz.ColourStart;
						}
						catch (Exception)
						{
						}
						counter_access++;
					}
					// Check if the remaining colour has been set.
					try
					{
						if (Program.ParentForm.ChildForm_ColourForm != null) 
						{
							// After the loop, the slot after the last start colour gets the final
							// zone's end colour. For example, 3 zones fill slots 0 to 2 with start
							// colours and slot 3 with the last end colour.
							Program.ParentForm.ChildForm_ColourForm.colourPanel1.abstractColors[counter_access] = cz.ColourEnd;
						}
					}
					catch (Exception)
					{
					}

					try
					{
						Common.ColourPaletteFilename = saveName;
						if (Program.ParentForm.ChildForm_ColourForm != null)
						{
							// With SetAsTempDefault, the combo box shows the scan's colour file
							// name instead, and the just-loaded zones are saved to that file in
							// the default colours directory. A separate SaveColourSettings
							// instance does the save so that this instance's loaded table is
							// untouched.
							if (SetAsTempDefault)
							{
								Program.ParentForm.ChildForm_ColourForm.comboBox_colourSelect.Text = System.IO.Path.GetFileNameWithoutExtension(Common.ColourFileForCurrentScan);

								// Save as DEFAULT now.
								SaveColourSettings ColourSettingsToSave = new SaveColourSettings();
								ColourSettingsToSave.Save(Common.DefaultDirectory_Colours + @"\" + Common.ColourFileForCurrentScan);
							}
							else
							{
								Program.ParentForm.ChildForm_ColourForm.comboBox_colourSelect.Text = System.IO.Path.GetFileNameWithoutExtension(Common.ColourPaletteFilename);
							}
						}
					}
					catch (Exception)
					{
					}

					// The number of divisions equals the number of zones read.
					CommonDevices.ColourClass.NumberOfColourDivisions = counter_access;


					if (Program.ParentForm.ChildForm_ColourForm != null)
					{
						Program.ParentForm.ChildForm_ColourForm.colourPanel1.ColourScaleBitmapRefresh(true);
						Program.ParentForm.ChildForm_ColourForm.colourPanel1.RefreshDrawing();
					}
					if (Program.ParentForm.ChildForm_CScanForm != null) // MULTIFORM
					{
						Program.ParentForm.ChildForm_CScanForm.drawCscan1.ReDraw_Only(true);
						Program.ParentForm.ChildForm_ColourForm.colourPanel1.ColourScaleBitmapRefresh(true);
					}
				}
			}
			catch (Exception)
			{
			}
		}

	}

	/// <summary>
	/// Keeps every A-scan, gate-behaviour, grid, measurement and frequency setting in a single
	/// DataTable row. The column names are the keys in the XML file.
	/// </summary>
	class SaveAScanSettings : SaveData
	{

		public SaveAScanSettings()
		{
			TableName = "AScan_Settings";
			DataSetName = "AScan_Settings_To_save";
			FileName = "";
			FileName = "";
			Data_Set = new System.Data.DataSet(DataSetName);
			Data_Table = new System.Data.DataTable(TableName);
		}

		/// <summary>
		/// Column names must stay as they are, since LoadAScanSettingsStateByFilename reads cells
		/// by these names and older files carry them. Calling this twice on one instance would add
		/// duplicate columns, which is why callers check IsDatasetInitialized.
		/// </summary>
		public void InitializeDataset()
		{
			Data_Set.Reset();

			Data_Table.Columns.Add("PrimaryKey");
			Data_Table.Columns.Add("BufferSize");
			Data_Table.Columns.Add("Rectifier");
			Data_Table.Columns.Add("LPF");
			Data_Table.Columns.Add("HPF");
			Data_Table.Columns.Add("SamplingRate");
			Data_Table.Columns.Add("Gain");
			Data_Table.Columns.Add("TriggerDelay");
			Data_Table.Columns.Add("PulseWidth");
			Data_Table.Columns.Add("DCOffset");
			Data_Table.Columns.Add("Averaging");
			Data_Table.Columns.Add("PulseRepetitiveFrequency");
			Data_Table.Columns.Add("PulseVoltage");
			Data_Table.Columns.Add("Material_Velocity");
			Data_Table.Columns.Add("SyncGate2ToGate1");
			Data_Table.Columns.Add("TrackGate1");
			Data_Table.Columns.Add("SyncMaximumMesurmentToGate");
			Data_Table.Columns.Add("GridType");
            Data_Table.Columns.Add("gridInMilliSeconds");
            Data_Table.Columns.Add("gridInDistanceMM");
            Data_Table.Columns.Add("gridInDistanceMMLockedToZer0");
            Data_Table.Columns.Add("MeasurmentShowThreshold_Enabled");
			Data_Table.Columns.Add("MeasurmentShowThreshold");
            Data_Table.Columns.Add("MeasurmentShowThresholdRatio");
            Data_Table.Columns.Add("MeasurmentColourMax");

            Data_Table.Columns.Add("ProbeFrequencyConfig");
			Data_Table.Columns.Add("GateLogic");
			Data_Table.Columns.Add("Flank_Adjustment");
            Data_Table.Columns.Add("WindowSmoothing");
            Data_Table.Columns.Add("setWindowing_size");

            // V4.1
            Data_Table.Columns.Add("Dynamic_Maximum_Peak_Selection");

            // V5.1
            Data_Table.Columns.Add("Scan_Width");
            Data_Table.Columns.Add("Scan_Height");
            Data_Table.Columns.Add("Scan_Verical_Increment");
            Data_Table.Columns.Add("CScan_SaveEveryPosition");

            // V8.0
            Data_Table.Columns.Add("UT_ProbeFrequenciesText");
            Data_Table.Columns.Add("UT_ProbeFrequencies");
            Data_Table.Columns.Add("UT_HPFrequencies");
            Data_Table.Columns.Add("UT_LPFrequencies");
            Data_Table.Columns.Add("AScan_Strech_Multiplier");
            Data_Table.Columns.Add("GrassFilteringEnabled");
            Data_Table.Columns.Add("SmoothingType");
            Data_Table.Columns.Add("SaveVersion");
            Data_Table.Columns.Add("MeasurmentColourMin");
            Data_Table.Columns.Add("EnvelopeUTSignal");
            Data_Table.Columns.Add("setSoftwareFilterOn");

            // V8.3
            Data_Table.Columns.Add("UT_TransducerMode");

			Data_Set.Tables.Add(TableName);

			IsDatasetInitialized = true;
		}


		
		/// <summary>
		/// Saves the A-scan settings and then the gate list beside them: the gates file is the
		/// settings path with its extension replaced by Common.Extension_gates. For example,
		/// probe.set yields probe followed by that extension. A failure while saving the gates is
		/// ignored.
		/// </summary>
		public void SaveAScanSettingsDialog()
		{
			string TempFilename_AScanSettigs = SaveFileDialogBoxShow(Common.AScanSettingsFilenameFilter, Common.DefaultDirectory_AScanSettings, "");

			if (TempFilename_AScanSettigs != "")
			{
				FileName = TempFilename_AScanSettigs;

				if (FileName != "")
				{
					SaveAScanSettingsByFilename(FileName);
					try
					{
						// Save Gates with it completely.
						SaveGateSettings GateSavingFile = new SaveGateSettings();
						string Filename_NoExt_Settings = System.IO.Path.ChangeExtension(TempFilename_AScanSettigs, null);
						GateSavingFile.SerializeGateSettings(Filename_NoExt_Settings + Common.Extension_gates);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Fills a single row with PrimaryKey 1 from the live device and Common values and passes
		/// it to AddRow. Data_Set.WriteXml runs before that row is built.
		/// </summary>
		public void SaveAScanSettingsByFilename(string Filename)
		{
			if (!IsDatasetInitialized) { InitializeDataset(); }
			Data_Set.WriteXml(Filename);
			Data_Table.Clear();
			System.Data.DataRow dataRow = Data_Table.NewRow();
			dataRow["PrimaryKey"] = 1;
			dataRow["BufferSize"] = CommonDevices.UTDevice.setBufferSizeTEMP;
			dataRow["Rectifier"] = CommonDevices.UTDevice.setRectifier;
			// The LPF column holds set_f_H and the HPF column holds set_f_L; the loader reverses
			// this same pairing, so both sides must change together.
			dataRow["LPF"] = CommonDevices.UTDevice.set_f_H;
			dataRow["HPF"] = CommonDevices.UTDevice.set_f_L;
			dataRow["SamplingRate"] = CommonDevices.UTDevice.setSamplingRate;
			dataRow["Gain"] = CommonDevices.UTDevice.setGain;
			dataRow["TriggerDelay"] = CommonDevices.UTDevice.setTriggerDelay;
			dataRow["PulseWidth"] = CommonDevices.UTDevice.setPulseWidth;
			dataRow["DCOffset"] = Common.DCOffset_new;
			dataRow["Averaging"] = CommonDevices.UTDevice.setAveraging;
			dataRow["PulseRepetitiveFrequency"] = CommonDevices.UTDevice.setPulseRepetitiveFrequency;
			dataRow["PulseVoltage"] = CommonDevices.UTDevice.setPulseVoltage;
            dataRow["Material_Velocity"] = CommonDevices.UTDevice.setMaterialVelocity;
            dataRow["Flank_Adjustment"] = CommonDevices.UTDevice.setFlankErrorFactor;

            dataRow["SyncGate2ToGate1"] = Common.SyncGate2ToGate1;
			dataRow["TrackGate1"] = Common.TrackGate1;
			dataRow["SyncMaximumMesurmentToGate"] = Common.SyncMaximumMesurmentToGate; 
			dataRow["GridType"] = Common.gridType;
			dataRow["gridInMilliSeconds"] = Common.GridInMilliSeconds;
			dataRow["gridInDistanceMM"] = Common.GridInDistanceMM;
            dataRow["gridInDistanceMMLockedToZer0"] = Common.GridInDistanceMMLockedToZero;
            dataRow["MeasurmentShowThreshold_Enabled"] = Common.MeasurmentShowThreshold_Enabled;
			dataRow["MeasurmentShowThreshold"] = Common.MeasurmentShowThreshold;
            dataRow["MeasurmentShowThresholdRatio"] = Common.MeasurmentShowThresholdRatio;
            dataRow["MeasurmentColourMax"] = Common.MeasurmentColourMax;

            dataRow["ProbeFrequencyConfig"] = (int)CommonDevices.UTDevice.ProbeFrequencyIndex;
			dataRow["GateLogic"] = Common.GateTriggerType_Current;
			dataRow["TrackGate1"] = Common.TrackGate1;
			dataRow["SyncGate2ToGate1"] = Common.SyncGate2ToGate1;
			dataRow["SyncMaximumMesurmentToGate"] = Common.SyncMaximumMesurmentToGate;
            dataRow["WindowSmoothing"] = Common.WindowSmoothing;
            dataRow["setWindowing_size"] = CommonDevices.UTDevice.setWindowing_size;

            dataRow["Dynamic_Maximum_Peak_Selection"] = Common.UT_DynamicPeakSelection;

            // UT Frequencies
            dataRow["UT_ProbeFrequenciesText"] = Utilities.ArrayToString(UT.UT.ProbeFreqText, ",");
            dataRow["UT_ProbeFrequencies"] = Utilities.ArrayToString(UT.UT.ProbeFreq, ",");
            dataRow["UT_HPFrequencies"] = Utilities.ArrayToString(UT.UT.HighPassFreq, ",");
            dataRow["UT_LPFrequencies"] = Utilities.ArrayToString(UT.UT.LowPassFreq, ",");
            dataRow["AScan_Strech_Multiplier"] = Common.AScan_Strech_Multiplier;
            dataRow["GrassFilteringEnabled"] = Common.GrassFilteringEnabled;
            dataRow["SmoothingType"] = CommonDevices.UTDevice.setSmoothingType;
            // The loader compares this number against 5 to decide whether to trust SmoothingType.
            dataRow["SaveVersion"] = 8;
            dataRow["MeasurmentColourMin"] = Common.MeasurmentColourMin;
            dataRow["EnvelopeUTSignal"] = CommonDevices.UTDevice.setEnvelopeUTSignal;
            dataRow["setSoftwareFilterOn"] = CommonDevices.UTDevice.setSoftwareFilterOn;

            // V8.3
            dataRow["UT_TransducerMode"] = CommonDevices.UTDevice.UTCrystalType;


			AddRow(dataRow);
		}


		/// <summary>
		/// Loads the chosen settings file, then its gates file. The path with its extension
		/// replaced by Common.Extension_gates is tried first; if that file does not exist, the
		/// extension is appended to the full settings name instead. For example, probe.set tries
		/// probe plus the extension, then probe.set plus the extension.
		/// </summary>
		public void LoadAScanSettingsStateDialog()
		{
			string TempFilename_AScanSettigs = LoadFileDialogBoxShow(Common.AScanSettingsFilenameFilter, Common.DefaultDirectory_AScanSettings, "");
			if (TempFilename_AScanSettigs != "")
			{
				FileName = TempFilename_AScanSettigs;

				if (FileName != "")
				{
					LoadAScanSettingsStateByFilename(FileName,false);
					try
					{
						// Load Gates with it completely.
						SaveGateSettings GateSavingFile = new SaveGateSettings();
						string Filename_NoExt_Settings = System.IO.Path.ChangeExtension(TempFilename_AScanSettigs, null);
						if (System.IO.File.Exists(Filename_NoExt_Settings + Common.Extension_gates))
						{
							GateSavingFile.LoadGateSettings(Filename_NoExt_Settings + Common.Extension_gates);
						}
						else
						{
							GateSavingFile.LoadGateSettings(TempFilename_AScanSettigs + Common.Extension_gates);
						}
					}
					catch (Exception)
					{
					}
				}

			}
		}

		/// <summary>
		/// Applies every setting stored in the first row of Filename to the device and Common, then
		/// refreshes the open forms. A missing file does nothing. Any other failure, including a
		/// file with no rows, is shown in a message box unless DisableErrorMessage is true.
		/// </summary>
		public void LoadAScanSettingsStateByFilename(string Filename, bool DisableErrorMessage)
		{
            try
            {
                if (System.IO.File.Exists(Filename))
                {
                    if (!IsDatasetInitialized) { InitializeDataset(); }
                    Data_Set.Clear();
                    Data_Set.ReadXml(Filename);
                    Data_Table.ReadXml(Filename);

                    // Fields from here to the V2.0 block are read without their own try. A missing
                    // column throws from the DataRow indexer and ends the whole load before
                    // ApplyTheseSettings, with the earlier fields already changed.
                    System.Data.DataRow TempRow = Data_Table.Select()[0];
                    CommonDevices.UTDevice.setRectifier = ReadSettings.Get_Int32(CommonDevices.UTDevice.setRectifier, TempRow["Rectifier"]);
                    CommonDevices.UTDevice.set_f_H = ReadSettings.Get_Int32(CommonDevices.UTDevice.set_f_H, TempRow["LPF"]);
                    CommonDevices.UTDevice.set_f_L = ReadSettings.Get_Int32(CommonDevices.UTDevice.set_f_L, TempRow["HPF"]);
                    CommonDevices.UTDevice.setSamplingRate = ReadSettings.Get_Int32(CommonDevices.UTDevice.setSamplingRate, TempRow["SamplingRate"]);
                    CommonDevices.UTDevice.setGain = ReadSettings.Get_Float(CommonDevices.UTDevice.setGain, TempRow["Gain"]);
                    CommonDevices.UTDevice.setTriggerDelay = ReadSettings.Get_Int32(CommonDevices.UTDevice.setTriggerDelay, TempRow["TriggerDelay"]);
                    CommonDevices.UTDevice.setPulseWidth = ReadSettings.Get_Int32(CommonDevices.UTDevice.setPulseWidth, TempRow["PulseWidth"]);

                    Common.DCOffset_new = ReadSettings.Get_Int32(Common.DCOffset_new, TempRow["DCOffset"]);

                    CommonDevices.UTDevice.setAveraging = ReadSettings.Get_Int32(CommonDevices.UTDevice.setAveraging, TempRow["Averaging"]);
                    CommonDevices.UTDevice.setPulseRepetitiveFrequency = ReadSettings.Get_Int32(CommonDevices.UTDevice.setPulseRepetitiveFrequency, TempRow["PulseRepetitiveFrequency"]);
                    CommonDevices.UTDevice.setPulseVoltage = ReadSettings.Get_Float(CommonDevices.UTDevice.setPulseVoltage, TempRow["PulseVoltage"]);
                    CommonDevices.UTDevice.setBufferSizeTEMP = ReadSettings.Get_Int32(CommonDevices.UTDevice.setBufferSize, TempRow["BufferSize"]);
                    CommonDevices.UTDevice.setMaterialVelocity = ReadSettings.Get_Double(CommonDevices.UTDevice.setMaterialVelocity, TempRow["Material_Velocity"]);
                    CommonDevices.UTDevice.setFlankErrorFactor = ReadSettings.Get_Int32(CommonDevices.UTDevice.setFlankErrorFactor, TempRow["Flank_Adjustment"]);
                    // The flank adjustment is copied into the analysis value as well, so both
                    // start from the loaded factor.
                    Common.FlamkErrorInAnalysis_temp = CommonDevices.UTDevice.setFlankErrorFactor;

                    Common.TrackGate1 = ReadSettings.Get_Boolean(Common.TrackGate1, TempRow["TrackGate1"]);
                    Common.SyncGate2ToGate1 = ReadSettings.Get_Boolean(Common.SyncGate2ToGate1, TempRow["SyncGate2ToGate1"]);
                    Common.SyncMaximumMesurmentToGate = ReadSettings.Get_Boolean(Common.SyncMaximumMesurmentToGate, TempRow["SyncMaximumMesurmentToGate"]);

                    Common.GridInMilliSeconds = ReadSettings.Get_Int32(Common.GridInMilliSeconds, TempRow["gridInMilliSeconds"]);
                    Common.GridInDistanceMM = ReadSettings.Get_Float(Common.GridInDistanceMM, TempRow["gridInDistanceMM"]);
                    Common.GridInDistanceMMLockedToZero = ReadSettings.Get_Float(Common.GridInDistanceMMLockedToZero, TempRow["gridInDistanceMMLockedToZer0"]);
                    Common.gridType = ReadSettings.Get_GridType(Common.gridType, TempRow["gridType"]);

                    Common.MeasurmentShowThreshold_Enabled = ReadSettings.Get_Boolean(Common.MeasurmentShowThreshold_Enabled, TempRow["MeasurmentShowThreshold_Enabled"]);
                    Common.MeasurmentShowThreshold = ReadSettings.Get_Double(Common.MeasurmentShowThreshold, TempRow["MeasurmentShowThreshold"]);
                    Common.MeasurmentColourMax = ReadSettings.Get_Double(Common.MeasurmentColourMax, TempRow["MeasurmentColourMax"]);
                    Common.MeasurmentShowThresholdRatio = ReadSettings.Get_Float(Common.MeasurmentShowThresholdRatio, TempRow["MeasurmentShowThresholdRatio"]);

                    CommonDevices.UTDevice.ProbeFrequencyIndex = (UT.UT.ProbeFrequencEnum)ReadSettings.Get_Int32(((int)CommonDevices.UTDevice.ProbeFrequencyIndex), TempRow["ProbeFrequencyConfig"]);
                    Common.GateTriggerType_Current = ReadSettings.Get_GateLogicType(Common.GateTriggerType_Current, TempRow["GateLogic"]);

                    Common.TrackGate1 = ReadSettings.Get_Boolean(Common.TrackGate1, TempRow["TrackGate1"]);
                    Common.SyncGate2ToGate1 = ReadSettings.Get_Boolean(Common.SyncGate2ToGate1, TempRow["SyncGate2ToGate1"]);
                    Common.SyncMaximumMesurmentToGate = ReadSettings.Get_Boolean(Common.SyncMaximumMesurmentToGate, TempRow["SyncMaximumMesurmentToGate"]);

                    // V2.0 Version.
                    try
                    {
                        CommonDevices.UTDevice.setEnvelopeUTSignal = (EnvelopeType)ReadSettings.Get_Int32(((int)CommonDevices.UTDevice.setEnvelopeUTSignal), TempRow["EnvelopeUTSignal"]);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        Common.WindowSmoothing = ReadSettings.Get_Boolean(Common.WindowSmoothing, TempRow["WindowSmoothing"]);
                        CommonDevices.UTDevice.setWindowing_size = ReadSettings.Get_Int32(CommonDevices.UTDevice.setWindowing_size, TempRow["setWindowing_size"]);
                    }
                    catch (Exception)
                    {
                    }

                    // V4.1 Version.
                    try
                    {
                        Common.UT_DynamicPeakSelection = ReadSettings.Get_Int32(Common.UT_DynamicPeakSelection, TempRow["Dynamic_Maximum_Peak_Selection"]);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Each comma-split string is passed together with the current array to the
                        // Utilities fill helper for that element type.
                        UT.UT.ProbeFreq = Utilities.FillArraySingle(Utilities.StringToArray(System.Convert.ToString(TempRow["UT_ProbeFrequencies"]), new char[] { ',' }), UT.UT.ProbeFreq);
                        UT.UT.HighPassFreq = Utilities.FillArrayInteger(Utilities.StringToArray(System.Convert.ToString(TempRow["UT_HPFrequencies"]), new char[] { ',' }), UT.UT.HighPassFreq);
                        UT.UT.LowPassFreq = Utilities.FillArrayInteger(Utilities.StringToArray(System.Convert.ToString(TempRow["UT_LPFrequencies"]), new char[] { ',' }), UT.UT.LowPassFreq);
                        UT.UT.ProbeFreqText = Utilities.FillArrayString(Utilities.StringToArray(System.Convert.ToString(TempRow["UT_ProbeFrequenciesText"]), new char[] { ',' }), UT.UT.ProbeFreqText);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        Common.AScan_Strech_Multiplier = ReadSettings.Get_Float(Common.AScan_Strech_Multiplier, TempRow["AScan_Strech_Multiplier"]);
                    }
                    catch (Exception)
                    {
                        // A missing or unreadable stretch multiplier is set to 2.
                        Common.AScan_Strech_Multiplier = 2f;
                    }
                    try
                    {
                        Common.GrassFilteringEnabled = ReadSettings.Get_Boolean(Common.GrassFilteringEnabled, TempRow["GrassFilteringEnabled"]);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        // Files written below version 5, or with no SaveVersion, get Peak_Average
                        // smoothing instead of the stored value.
                        if (Convert.ToInt32(TempRow["SaveVersion"]) >= 5)
                        {
                            CommonDevices.UTDevice.setSmoothingType = ReadSettings.Get_SmoothingType(CommonDevices.UTDevice.setSmoothingType, TempRow["SmoothingType"]);
                        }
                        else
                        {
                            CommonDevices.UTDevice.setSmoothingType = SmoothingType.Peak_Average;
                        }
                    }
                    catch (Exception)
                    {
                        CommonDevices.UTDevice.setSmoothingType = SmoothingType.Peak_Average;
                    }

                    try
                    {
                        Common.MeasurmentColourMin = ReadSettings.Get_Double(Common.MeasurmentColourMin, TempRow["MeasurmentColourMin"]);
                        // Keeps the colour range ordered: a minimum at or above the maximum, such
                        // as 80 against 50, is reset to 0.
                        if (Common.MeasurmentColourMin >= Common.MeasurmentColourMax) { Common.MeasurmentColourMin = 0; }
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        // Any negative result becomes 1.
                        CommonDevices.UTDevice.setSoftwareFilterOn = ReadSettings.Get_Int32(-1, TempRow["setSoftwareFilterOn"]);
                        if (CommonDevices.UTDevice.setSoftwareFilterOn < 0) { CommonDevices.UTDevice.setSoftwareFilterOn = 1; }
                    }
                    catch (Exception)
                    {
                    }

                    // V8.3
                    try
                    {
                        // Transducer mode defaults to 0 when the column cannot be read.
                        CommonDevices.UTDevice.UTCrystalType = ReadSettings.Get_Int32(0, TempRow["UT_TransducerMode"]);
                    }
                    catch (Exception)
                    {
                        CommonDevices.UTDevice.UTCrystalType = 0;
                    }

                    // Pushes the newly loaded values through Common.ApplyTheseSettings before the
                    // forms are refreshed below.
                    Common.ApplyTheseSettings(true, true, false, false);
                    IsDatasetInitialized = true;

                    //MULTIFORM
                    if (Program.ParentForm != null)
                    {
		
                        if (Program.ParentForm.ChildForm_UTSettingsForm != null)
                        {
                            // Each form is refreshed only if it is open.
                            // ApplySettings_UTandAnalysis on the scan control runs only when a
                            // parent form exists.
                            Program.ParentForm.ChildForm_UTSettingsForm.uT_Settings1.ResetSettings();
                        }

                        CommonDevices.ScanControlClass.ApplySettings_UTandAnalysis();

                        if (Program.ParentForm.ChildForm_AScanForm != null)
                        {
                            Program.ParentForm.ChildForm_AScanForm.drawAscan1.Invoke_Redraw();
                        }

                        if (Program.ParentForm.ChildForm_CScanSettings_Form != null)
                        {
                            Program.ParentForm.ChildForm_CScanSettings_Form.cScanControls1.ResetTextBoxValues();
                        }

                    }
			
                }
            }
            catch (Exception exError)
            {
                if (DisableErrorMessage == false)
                {
                    // The full exception text, including its stack trace, is shown to the user.
                    System.Windows.Forms.MessageBox.Show(exError.ToString());
                }
            }
		}

	}
}
