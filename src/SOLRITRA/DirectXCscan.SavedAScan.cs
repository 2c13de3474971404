/*
 * Reads one saved A-scan record for a C-scan position from a temporary memory-mapped file and
 * hands it to the A-scan display, either directly or through the analysis stage. showAScan is the
 * entry point: it returns during live capture or window setup, then picks a reader by
 * Common.SaveVersion_Of_CurrentFile. The file starts with a header of two Int32 values, version
 * and buffer length, plus a third, the display resolution, for versions other than 1. Fixed-length
 * records follow, and a record's offset is raster index times buffer length plus the header size.
 * The readers share the class's stream, reader and position fields and several Common flags, and
 * leave the record in Common.tempAscanData. The file also draws 10 by 10 black markers at the
 * stored minimum coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
using TALTEREX;
using static TALTEREX.CommonDevices;
using UT;
using System.IO.MemoryMappedFiles;


namespace SOLRITRA
{
    #region Class for DirectX Stuff ====================================================================
	public partial class DirectXCscan
	{
        #region ShowAScan ==========================================================

        /// <summary>
        /// Loads the record under PositionInMM into Common.tempAscanData without drawing it.
        /// Returns 1 after a record is read and 0 when the file is missing, the point maps to no
        /// raster, the header is empty or has a negative length, or the offset lies past the end.
        /// Unlike the Show methods, it derives the raster from the point itself rather than from
        /// Common.CScanMousePosition_Raster, and it also fills Common.tempAscanData_Rainbow from
        /// the analysis step.
        /// </summary>
        private int GetAScan_RAW(PointF PositionInMM, BScan_Direction BScanOrientation)
        {
            int CScanPositionInLinearArray = 0;
            if (System.IO.File.Exists(Common.SaveAScanData_TempFile))
            {
                DataReadDirection _DataReadDirection;     
                CScanPositionInLinearArray = CScanPositionRasterForAScanFromPoint(PositionInMM, out _DataReadDirection, BScanOrientation);
                // A negative raster means the point lies outside the stored raster, so nothing is
                // read.
                if (CScanPositionInLinearArray < 0)
                    return 0;
                if (OpenAScanFileStream(Common.SaveAScanData_TempFile))
                {
                    // Only the first 12 bytes are mapped here, which is enough for the longest
                    // header; version 1 files use just the first 8.
                    AScanBinaryReader = new System.IO.BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));
                    if (AScanBinaryReader.BaseStream.Length == 0) { return 0; }
                    SaveAScan_Version = AScanBinaryReader.ReadInt32();
                    SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();
                    // A negative length cannot size a record, so it marks the data unavailable
                    // before it could be cast to a uint resolution below.
                    if (SaveAScan_LengthOfBuffer < 0)
                    {
                        Common.LoadedAScanDataUNAVAILABLE=true;
                        return 0;
                    }
                    switch (SaveAScan_Version)
                    {
                        // A version 1 header holds only version and buffer length, so the buffer
                        // length doubles as the resolution and records start at byte 8; e.g.
                        // raster 3 with buffer 256 gives 3 * 256 + 8 = 776.
                        case 1:
                            UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                            SaveAScan_BufferPosition = (long)CScanPositionInLinearArray * SaveAScan_LengthOfBuffer + 8;
                            break;
                        default:
                            // Every other version resizes the device buffer to the stored length
                            // before the third header value is read.
                            UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                            UTDevice.applyBufferLength();
                            UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                            // Later versions add a third Int32 (display resolution), so records
                            // start at byte 12. Example: raster 10, buffer 512 gives 5132. The
                            // product is taken as long, so very large raster times buffer values
                            // do not overflow int.
                            SaveAScan_BufferPosition = (long)CScanPositionInLinearArray * SaveAScan_LengthOfBuffer + 12;
                            break;
                    }
                    // The header view is closed before a second view is mapped at the record
                    // offset.
                    AScanBinaryReader.Close();
                    System.IO.FileInfo AScanFileInfo = new System.IO.FileInfo(Common.SaveAScanData_TempFile);
                    // An offset at or beyond the file length has no record behind it, so the
                    // stream is closed and 0 returned.
                    if (SaveAScan_BufferPosition >= AScanFileInfo.Length)
                    {
                        Common.LoadedAScanDataUNAVAILABLE = true;
                        CloseAScanFileStream();
                        return 0;
                    }
                    // Maps a view covering exactly one record, starting at the computed offset.
                    AScanBinaryReader = new System.IO.BinaryReader(AScanStream_Mem_Map.CreateViewStream(SaveAScan_BufferPosition, SaveAScan_LengthOfBuffer));
                    if (SaveAScan_BufferPosition < AScanFileInfo.Length)
                    {
                        Common.tempAscanData = AScanBinaryReader.ReadBytes(SaveAScan_LengthOfBuffer);
                        // A record of two bytes or fewer flags the data unavailable, but the
                        // method still goes on and returns 1.
                        if (Common.tempAscanData.Length <= 2)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }
                    }
                    // Only files saved as version 2 or later are reformatted by the analysis stage
                    // before processing.
                    if (Common.SaveVersion_Of_CurrentFile >= 2)
                    {
                        CommonDevices.Analyse.FormatCaptureBuffer(ref Common.tempAscanData, true);
                    }
                    // The processed signal is fetched after every successful read, whatever the
                    // save version.
                    Common.tempAscanData_Rainbow = CommonDevices.Analyse.ProcessAScanSignal_Get();

                    AScanBinaryReader.Close();

                    AScanFileInfo = null;

                    // The mapping is closed after each read, so every call reopens the file.
                    CloseAScanFileStream();

                    return 1;
                }

            }
            return 0;
        }

        /// <summary>
        /// Entry point for showing the saved A-scan at a C-scan position. overrideLockOn lets the
        /// call proceed even while Common.LockOnThisAScan holds the display on one A-scan; both
        /// readers that take it check it.
        /// </summary>
        public void showAScan(PointF PositionInMM, bool overrideLockOn)
        {
            if (Common.DoScan && Common.GetDataFlag && !Common.PauseScan) // GetData Flag, prevents the use of DirectData, then uses Previous/MemoryMapped Files
            {
                return;
            }
            if (Common.SetingUpWindows)
            {
                return;
            }
            if (!Common.GetDataFlag || Common.PauseScan) // Don't draw A-Scan, while doing a scan, data is coming faster than the file can be touched
            {
                // lock(this) serializes calls through this entry point; ShowSavedAScan_Version2
                // also takes its own _ShowAScan_Lock inside.
                lock (this)
                {
                    // ShowingAScan is true while the reader runs; it is set back to false after a
                    // normal return, but not if the reader throws.
                    Common.ShowingAScan = true;
                    #region Split the AScan to Multiple Processors
                    // Saves of version 2 and above use the reader with the analysis stage; version
                    // 1 and any other value, including 0 or negative, fall to ShowSavedAScan.
                    if (Common.SaveVersion_Of_CurrentFile >= 2)
                    {
                        ShowSavedAScan_Version2(PositionInMM, overrideLockOn);
                    }
                    else if (Common.SaveVersion_Of_CurrentFile == 1)
                    {
                        ShowSavedAScan(PositionInMM, overrideLockOn);
                    }
                    else
                    {
                        ShowSavedAScan(PositionInMM, overrideLockOn);
                    }
                    #endregion Split the AScan to Multiple Processors
                    Common.ShowingAScan = false;
                }
            }
        }
        /// <summary>
        /// Reads a record with the version 1 layout for Common.CScanMousePosition_Raster and hands
        /// the bytes straight to the display without analysis. PositionInMM is used only for the
        /// bounds check; the record read comes from the shared raster position.
        /// </summary>
        private void ShowSavedAScan(PointF PositionInMM, bool overrideLockOn)
        {
            #region Check if we are busy doing a Scan or setting the window states or anything else
            // Any of these states blocks the read: live capture, window-state loading, C-scan
            // animation, a lock on the current A-scan unless overridden, or a mouse drag scrolling
            // the C-scan.
            if (Common.GetDataFlag || Common.LoadingWindowStates || Common.CScan_AnimationInProgress || (!overrideLockOn && Common.LockOnThisAScan) || Common.MouseDownForCscanScolling)
            {
                return;
            }
            #endregion Check if we are busy doing a Scan or setting the window states or anything else
            // Bounds are inclusive and in millimetres, 0 to CScanLength along Y and 0 to
            // CScanWidth along X, so a point exactly on the far edge is still read.
            if (PositionInMM.Y >= 0 && PositionInMM.X >= 0 && PositionInMM.Y <= Common.CScanLength && PositionInMM.X <= Common.CScanWidth)
            {
                DataUnavailable = false;
                if (!Common.GetDataFlag)
                {
                    #region Show the A-Scan from Memory Mapped File
                    // Cleared first so the flag reports availability for this position alone.
                    Common.LoadedAScanDataUNAVAILABLE = false;
                    // Any exception while reading is caught and ignored; it does not set
                    // DataUnavailable, so the gate and draw steps still run with whatever the
                    // buffer already held.
                    try
                    {
                        if (System.IO.File.Exists(Common.SaveAScanData_TempFile))
                        {
                            OpenAScanFileStream(Common.SaveAScanData_TempFile);
                            if (AScanBinaryReader.BaseStream.Length == 0)
                            {
                                // An empty file sets DataUnavailable, which skips both the gate
                                // step and the draw step below.
                                DataUnavailable = true;
                            }
                            else
                            {
                                AScanBinaryReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                                SaveAScan_Version = AScanBinaryReader.ReadInt32();
                                SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();
                                UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                                // This path always assumes the 8-byte version 1 header, whatever
                                // version the file reports; e.g. raster 10 with buffer 1000 gives
                                // 10 * 1000 + 8 = 10008.
                                SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 8;
                                // When the offset is past the end, Common.tempAscanData keeps the
                                // record loaded before it, and only the flag marks it unavailable.
                                if (SaveAScan_BufferPosition < AScanBinaryReader.BaseStream.Length)
                                {
                                    AScanBinaryReader.BaseStream.Seek(SaveAScan_BufferPosition, System.IO.SeekOrigin.Begin);
                                    Common.tempAscanData = AScanBinaryReader.ReadBytes(SaveAScan_LengthOfBuffer);
                                }
                                else
                                {
                                    Common.LoadedAScanDataUNAVAILABLE = true;
                                }
                                // Also flags a record too short to plot, such as one cut off at
                                // the end of the file.
                                if (Common.tempAscanData.Length <= 2)
                                {
                                    Common.LoadedAScanDataUNAVAILABLE = true;
                                }
                            }
                            CloseAScanFileStream();
                        }
                        else
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    #endregion Show the A-Scan from Memory Mapped File

                    #region Gates and other things
                    try
                    {
                        // The gates file is opened only when the record file held data.
                        if (!DataUnavailable && System.IO.File.Exists(Common.SaveAScanData_TempFile_Gates))
                        {
                            AScanStream_Gates = new System.IO.FileStream(Common.SaveAScanData_TempFile_Gates, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            AScanBinaryReader_Gates = new System.IO.BinaryReader(AScanStream_Gates);
                            if (AScanBinaryReader_Gates.BaseStream.Length == 0)
                            {
                                DataUnavailable = true;
                            }
                            else
                            {
                                AScanBinaryReader_Gates.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                                SaveAScan_Gates_Version = AScanBinaryReader_Gates.ReadInt32();
                                SaveAScan_Gates_NumberOfGates = AScanBinaryReader_Gates.ReadInt32();
                                // Gate counts above 100 are replaced by 2 before any offset is
                                // computed.
                                if (SaveAScan_Gates_NumberOfGates > 100)
                                {
                                    SaveAScan_Gates_NumberOfGates = 2;
                                }
                                readGateLoop = 0;
                                while (readGateLoop < SaveAScan_Gates_NumberOfGates)
                                {
                                    // Gate records are 16 bytes each, grouped per raster after an
                                    // 8-byte header; e.g. raster 4 with 2 gates puts gate 1 at 4 *
                                    // 32 + 1 * 16 + 8 = 152. The result is written to
                                    // SaveAScan_BufferPosition, the same field that held the
                                    // record offset.
                                    SaveAScan_BufferPosition = Common.CScanMousePosition_Raster
                                    * (SaveAScan_Gates_NumberOfGates * 16) +
                                    readGateLoop * 16 + 8;

                                    readGateLoop++;
                                }
                            }
                            AScanStream_Gates.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    #endregion Gates and other things

                    #region DrawAScan
                    // DataUnavailable reflects only empty files here; a missing or short record is
                    // signalled through Common.LoadedAScanDataUNAVAILABLE, and the buffer is still
                    // passed to the display.
                    if (!DataUnavailable && Program.ParentForm.ChildForm_AScanForm != null)
                    {
                        Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = Common.tempAscanData;
                        // The measurement shown with the A-scan is taken from the C-scan position
                        // at the same moment the data is set.
                        Common.MeasurmentCurrent = Common.CScanMeasurmentFromPosition;
                        try
                        {
                            // Exceptions from the redraw are caught and ignored.
                            Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Invoke_Redraw.Invoke();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    #endregion DrawAScan
                }
            }
            else
            {
                // Outside the C-scan, the display is marked empty, the linear mouse position is
                // reset to 0 and the form is redrawn.
                if (!Common.GetDataFlag)
                {
                    Common.LoadedAScanDataUNAVAILABLE = true;
                    Common.CScanMousePosition_Linear = 0;
                    if (Program.ParentForm.ChildForm_AScanForm != null)
                    {
                        Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Invoke_Redraw.Invoke();
                    }
                }
            }
        }
        #region Save A-Scan V1
        /// <summary>
        /// Reads the record for Common.CScanMousePosition_Raster using the header layout of its
        /// version and draws it, passing versions 2 and 3 through the analysis stage. PositionInMM
        /// is a Point here and, as in ShowSavedAScan, serves only for the bounds check.
        /// </summary>
        private void GetAScanBytes(Point PositionInMM)
        {
            #region Check if we are busy doing a Scan or setting the window states or anything else
            // Unlike the other readers, a lock on the current A-scan always blocks this one; there
            // is no override and no check for C-scan scrolling.
            if (Common.GetDataFlag || Common.LoadingWindowStates || Common.CScan_AnimationInProgress || Common.LockOnThisAScan)
            {
                return;
            }
            #endregion Check if we are busy doing a Scan or setting the window states or anything else
            if (PositionInMM.Y >= 0 && PositionInMM.X >= 0 && PositionInMM.Y <= Common.CScanLength && PositionInMM.X <= Common.CScanWidth && !Common.GetDataFlag)
            {
                #region Show the A-Scan from Memory Mapped File
                Common.LoadedAScanDataUNAVAILABLE = false;
                if (System.IO.File.Exists(Common.SaveAScanData_TempFile))
                {
                    if (OpenAScanFileStream(Common.SaveAScanData_TempFile))
                    {
                        AScanBinaryReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                        SaveAScan_Version = AScanBinaryReader.ReadInt32();
                        SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();
                        // Versions 2 and 3 resize the device buffer and read the display
                        // resolution from the third header Int32; an unknown version skips both
                        // but still assumes the 12-byte header.
                        switch (SaveAScan_Version)
                        {
                            case 1:
                                UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                                SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 8;
                                break;
                            case 2:
                                UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                UTDevice.applyBufferLength();
                                UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 12;
                                break;
                            case 3:
                                UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                UTDevice.applyBufferLength();
                                UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 12;
                                break;
                            default:
                                SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 12;
                                break;
                        }
                        if (SaveAScan_BufferPosition < AScanBinaryReader.BaseStream.Length)
                        {
                            AScanBinaryReader.BaseStream.Seek(SaveAScan_BufferPosition, System.IO.SeekOrigin.Begin);
                            Common.tempAscanData = AScanBinaryReader.ReadBytes(SaveAScan_LengthOfBuffer);
                        }
                        else
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }

                        if (Common.tempAscanData.Length <= 2)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                        }
                        CloseAScanFileStream();
                    }
                }
                else
                {
                    Common.LoadedAScanDataUNAVAILABLE = true;
                }
                #endregion Show the A-Scan from Memory Mapped File                 

                #region Gates and other things
                // Gate data is read only for files of version 1 or lower.
                if (SaveAScan_Version <= 1)
                {
                    try
                    {
                        if (System.IO.File.Exists(Common.SaveAScanData_TempFile_Gates))
                        {
                            AScanStream_Gates = new System.IO.FileStream(Common.SaveAScanData_TempFile_Gates, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            AScanBinaryReader_Gates = new System.IO.BinaryReader(AScanStream_Gates);
                            AScanBinaryReader_Gates.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                            SaveAScan_Gates_Version = AScanBinaryReader_Gates.ReadInt32();
                            if (SaveAScan_Gates_Version <= 1)
                            {
                                SaveAScan_Gates_NumberOfGates = AScanBinaryReader_Gates.ReadInt32();
                                readGateLoop = 0;
                                while (readGateLoop < SaveAScan_Gates_NumberOfGates)
                                {
                                    SaveAScan_BufferPosition = Common.CScanMousePosition_Raster
                                    * (SaveAScan_Gates_NumberOfGates * 16) +
                                    readGateLoop * 16 + 8;

                                    readGateLoop++;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Exceptions from closing the gates stream are ignored so that the draw step
                    // still runs.
                    try
                    {
                        AScanStream_Gates.Close();
                    }
                    catch (Exception)
                    { }
                }
                #endregion Gates and other things

                #region Draw A-Scan
                if (Program.ParentForm.ChildForm_AScanForm != null)
                {
                    // Only versions 1, 2 and 3 draw anything; any other version reads the record
                    // but leaves the display as it was.
                    switch (SaveAScan_Version)
                    {
                        case 1: // Old Version with fixed length buffers
                            Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = Common.tempAscanData;
                            Common.MeasurmentCurrent = Common.CScanMeasurmentFromPosition;
                            try
                            {
                                Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Invoke_Redraw.Invoke();
                            }
                            catch (Exception)
                            {
                            }
                            break;
                        case 2: // New Version with Variable lenght buffers
                            // AnalysisComplete and AnalysisInProgress are set for the duration of
                            // the analysis and swapped back once the draw has run.
                            Common.AnalysisComplete = false;
                            Common.AnalysisInProgress = true;
                            // The analysis buffer is rebuilt when its length no longer matches
                            // AnalysisBufferSize times the resolution; e.g. 4 buffers at
                            // resolution 512 need 2048 entries, so a file with another resolution
                            // triggers applyAllSettings first.
                            if (AnalyseData.analysisBuffer.Length != (Common.AnalysisBufferSize * UT.UT.Resolution))
                            {
                                CommonDevices.Analyse.applyAllSettings(false);
                            }
                            CommonDevices.Analyse.FormatCaptureBuffer(ref Common.tempAscanData, true);
                            UT.UT.CopyBuffer = true;
                            if (Common.tempAscanData != null)
                            {
                                CommonDevices.Analyse.ProcessAScanSignal(true);
                            }
                            // GetDataFlag is false on this path because of the guard, so
                            // drawAScanData copies AnalyseData.DrawBuffer to the display and
                            // redraws it.
                            drawAScanData(Common.GetDataFlag);
                            Common.AnalysisComplete = true;
                            Common.AnalysisInProgress = false;
                            break;
                        case 3:
                            Common.AnalysisComplete = false;
                            Common.AnalysisInProgress = true;
                            if (AnalyseData.analysisBuffer.Length != (Common.AnalysisBufferSize * UT.UT.Resolution))
                            {
                                CommonDevices.Analyse.applyAllSettings(false);
                            }
                            CommonDevices.Analyse.FormatCaptureBuffer(ref Common.tempAscanData, true);
                            UT.UT.CopyBuffer = true;
                            // Version 3 processes the signal without the null check on the buffer
                            // that version 2 makes.
                            CommonDevices.Analyse.ProcessAScanSignal(true);
                            drawAScanData(Common.GetDataFlag);
                            Common.AnalysisComplete = true;
                            Common.AnalysisInProgress = false;
                            break;
                    }
                }
                #endregion Draw A-Scan
            }
        }
        #endregion  Save A-Scan V1
        #region Saved A-Scan V2
        /// <summary>
        /// Main reader for saves of version 2 and above. It updates the thickness reading and
        /// raster position, then under _ShowAScan_Lock maps the header, closes the file, checks the
        /// record offset against the file length and reopens the file to map one record. It then
        /// runs the record through the analysis stage before drawAScanData copies the result to the
        /// display. During a paused scan it blanks the display instead.
        /// </summary>
        private void ShowSavedAScan_Version2(PointF PositionInMM, bool overrideLockOn)
        {
            #region Check if we are busy doing a Scan or setting the window states or anything else
            // A paused scan lets this reader run even with GetDataFlag set, which ShowSavedAScan
            // does not allow.
            if ((Common.GetDataFlag && !Common.PauseScan) || Common.LoadingWindowStates || Common.CScan_AnimationInProgress || (!overrideLockOn && Common.LockOnThisAScan))
            {
                return;
            }
            #endregion Check if we are busy doing a Scan or setting the window states or anything else
            // These two calls run before the file check, so the thickness reading is updated even
            // when no A-scan file exists.
            GetThicknessReading(PositionInMM, Common.CurrentCScanLayer_2D);
            CScanPositionRasterForAScan();
            if (!System.IO.File.Exists(Common.SaveAScanData_TempFile))
            {
                Common.LoadedAScanDataUNAVAILABLE = true;
                return;
            }
            // The lock is held for the whole read and draw; the early returns inside release it
            // but skip the final GC.Collect.
            lock (this._ShowAScan_Lock)
            {
                // A drag-scroll of the C-scan skips the whole update but still reaches GC.Collect.
                if (!Common.MouseDownForCscanScolling)
                {
                    if (PositionInMM.Y >= 0 && PositionInMM.X >= 0 && PositionInMM.Y <= Common.CScanLength && PositionInMM.X <= Common.CScanWidth)
                    {
                        // With GetDataFlag set, only a paused scan leads into the else branch
                        // further down.
                        if (!Common.GetDataFlag)
                        {
                            #region Show the A-Scan from Memory Mapped File
                            Common.LoadedAScanDataUNAVAILABLE = false;
                            if (System.IO.File.Exists(Common.SaveAScanData_TempFile))
                            {
                                if (OpenAScanFileStream(Common.SaveAScanData_TempFile))
                                {
                                    AScanBinaryReader = new System.IO.BinaryReader(AScanStream_Mem_Map.CreateViewStream(0, 12));
                                    if (AScanBinaryReader.BaseStream.Length == 0) { return; }
                                    SaveAScan_Version = AScanBinaryReader.ReadInt32();
                                    SaveAScan_LengthOfBuffer = AScanBinaryReader.ReadInt32();
                                    if (SaveAScan_LengthOfBuffer < 0)
                                    {
                                        Common.LoadedAScanDataUNAVAILABLE = true;
                                        return;
                                    }
                                    switch (SaveAScan_Version)
                                    {
                                        case 1:
                                            UT.UT.Resolution = (uint)SaveAScan_LengthOfBuffer;
                                            SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 8;
                                            break;
                                        default:
                                            UTDevice.setBufferSize = SaveAScan_LengthOfBuffer;
                                            UTDevice.applyBufferLength();
                                            UT.UT.Resolution_Display = (uint)AScanBinaryReader.ReadInt32();
                                            // The display resolution is also stored as the
                                            // device's temporary buffer size.
                                            UTDevice.setBufferSizeTEMP = (int)UT.UT.Resolution_Display;
                                            // The first factor is cast to long, so the offset of a
                                            // far raster in a large file does not overflow int.
                                            // Example: raster 5,000,000 with buffer 1024 is
                                            // 5,120,000,012, beyond int range.
                                            SaveAScan_BufferPosition = (long)Common.CScanMousePosition_Raster * SaveAScan_LengthOfBuffer + 12;
                                            break;
                                    }
                                    // The file is closed between the header and record reads, and
                                    // the length below is taken from the file on disk rather than
                                    // from the mapping.
                                    AScanBinaryReader.Close();
                                    AScanBinaryReader.Dispose();
                                    CloseAScanFileStream();

                                    System.IO.FileInfo AScanFileInfo = new System.IO.FileInfo(Common.SaveAScanData_TempFile);
                                  
                                    // An offset at or past the end of the file means this raster was
                                    // never written; stop before a view is created beyond the
                                    // mapped size.
                                    if (SaveAScan_BufferPosition >= AScanFileInfo.Length)
                                    {
                                        Common.LoadedAScanDataUNAVAILABLE = true;
                                        AScanFileInfo = null;
                                        return;
                                    }
                                     
                                    OpenAScanFileStream(Common.SaveAScanData_TempFile);
                                    AScanBinaryReader = new System.IO.BinaryReader(AScanStream_Mem_Map.CreateViewStream(SaveAScan_BufferPosition, SaveAScan_LengthOfBuffer));
                                    if (SaveAScan_BufferPosition < AScanFileInfo.Length)
                                    {
                                        Common.tempAscanData = AScanBinaryReader.ReadBytes(SaveAScan_LengthOfBuffer);
                                        // Records of two bytes or fewer count as unavailable, but
                                        // the buffer is still passed on to the draw step.
                                        if (Common.tempAscanData.Length <= 2)
                                        {
                                            Common.LoadedAScanDataUNAVAILABLE = true;
                                        }
                                    }
                                    else
                                    {
                                        Common.LoadedAScanDataUNAVAILABLE = true;                                            
                                    }
                                    AScanFileInfo = null;
                                    
                                    AScanBinaryReader.Close();
                                    AScanBinaryReader.Dispose();
                                    CloseAScanFileStream();
                                }
                                else
                                {
                                    Common.LoadedAScanDataUNAVAILABLE = true;
                                }
                            }
                            else
                            {
                                Common.LoadedAScanDataUNAVAILABLE = true;
                            }
                            #endregion Show the A-Scan from Memory Mapped File          

                            #region Gates and other things
                            // The gate step runs only for files of version 1 or lower.
                            if (SaveAScan_Version <= 1)
                            {
                                try
                                {
                                    if (System.IO.File.Exists(Common.SaveAScanData_TempFile_Gates))
                                    {
                                        if (OpenAScanFileStream(Common.SaveAScanData_TempFile))
                                        {
                                            AScanBinaryReader_Gates.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                                            SaveAScan_Gates_Version = AScanBinaryReader_Gates.ReadInt32();
                                            if (SaveAScan_Gates_Version <= 1)
                                            {
                                                SaveAScan_Gates_NumberOfGates = AScanBinaryReader_Gates.ReadInt32();
                                                readGateLoop = 0;
                                                while (readGateLoop < SaveAScan_Gates_NumberOfGates)
                                                {
                                                    SaveAScan_BufferPosition = Common.CScanMousePosition_Raster
                                                    * (SaveAScan_Gates_NumberOfGates * 16) +
                                                    readGateLoop * 16 + 8;

                                                    readGateLoop++;
                                                }
                                            }

                                            CloseAScanFileStream();
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    // The null test lets the close be skipped when no gates stream
                                    // has ever been opened.
                                    if (AScanStream_Gates != null)
                                    {
                                        AScanStream_Gates.Close();
                                    }
                                }
                                catch (Exception)
                                { }
                            }
                            #endregion Gates and other things

                            #region Draw A-Scan
                            if (Program.ParentForm.ChildForm_AScanForm != null)
                            {
                                switch (SaveAScan_Version)
                                {
                                    case 1: // Old Version with fixed length buffers
                                        Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = Common.tempAscanData;
                                        Common.MeasurmentCurrent = Common.CScanMeasurmentFromPosition;
                                        try
                                        {
                                            Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Invoke_Redraw.Invoke();
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    // Every version other than 1 goes through the analysis stage;
                                    // unlike GetAScanBytes, a mismatched buffer here also
                                    // reapplies the UT device settings.
                                    default: // New Version with Variable lenght buffers
                                        Common.AnalysisComplete = false;
                                        Common.AnalysisInProgress = true;
                                        if (AnalyseData.analysisBuffer.Length != (Common.AnalysisBufferSize * UT.UT.Resolution))
                                        {
                                            CommonDevices.Analyse.applyAllSettings(false);
                                            CommonDevices.UTDevice.applyAllSettings(true);
                                        }
                                        // With no buffer, formatting and processing are skipped,
                                        // but drawAScanData still copies whatever
                                        // AnalyseData.DrawBuffer holds.
                                        if (Common.tempAscanData != null)
                                        {
                                            CommonDevices.Analyse.FormatCaptureBuffer(ref Common.tempAscanData, true);
                                            UT.UT.CopyBuffer = true;
                                            CommonDevices.Analyse.ProcessAScanSignal(true);
                                        }
                                        drawAScanData(Common.GetDataFlag);
                                        Common.AnalysisComplete = true;
                                        Common.AnalysisInProgress = false;
                                        break;
                                }
                            }
                            #endregion Draw A-Scan
                        }
                        else if (Common.DoScan && Common.PauseScan)
                        {
                            // Reached when GetDataFlag is set during a paused scan. The display is
                            // cleared to one-element placeholders, updated, then refilled from
                            // AnalyseData.DrawBuffer by drawAScanData(false).
                            // LoadedAScanDataUNAVAILABLE is true only while this runs.
                            Common.LoadedAScanDataUNAVAILABLE = true;
                            Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = new byte[1];
                            Program.ParentForm.ChildForm_AScanForm.DrawAscan1.MaxPositionData = new int[1][];
                            Program.ParentForm.ChildForm_AScanForm.DrawAscan1.UpdateData();
                            drawAScanData(false);
                            Common.LoadedAScanDataUNAVAILABLE = false;
                        }
                    }
                    else
                    {
                        // Outside the C-scan bounds, the display is marked empty, the linear
                        // position is reset to 0 and the form is redrawn, as in ShowSavedAScan.
                        if (!Common.GetDataFlag)
                        {
                            Common.LoadedAScanDataUNAVAILABLE = true;
                            Common.CScanMousePosition_Linear = 0;
                            if (Program.ParentForm.ChildForm_AScanForm != null)
                            {
                                Program.ParentForm.ChildForm_AScanForm.drawAscan1.Invoke_Redraw.Invoke();
                            }
                        }
                    }
                }
                // A full generation 2 collection runs after every update that reaches the end of
                // the lock.
                System.GC.Collect(2);
            }
        }
        /// <summary>
        /// Copies the analysis results into the A-scan display and redraws it; nothing happens
        /// while CapturingData is true. Otherwise the display's data and max-position arrays are
        /// first reset to one-element placeholders. They are refilled from AnalyseData only when
        /// Common.DrawAscan is set and the form is visible, so a hidden form keeps the
        /// placeholders.
        /// </summary>
        public void drawAScanData(bool CapturingData)
        {
            if (!CapturingData)
            {
                Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = new byte[1];
                Program.ParentForm.ChildForm_AScanForm.DrawAscan1.MaxPositionData = new int[1][];
                if (Common.DrawAscan && Program.ParentForm.ChildForm_AScanForm != null && Program.ParentForm.ChildForm_AScanForm.Visible)
                {
                    // Data has just been set to one byte, so it is reallocated here unless
                    // DrawBuffer also has length 1.
                    if (Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data.Length != AnalyseData.DrawBuffer.Length)
                    {
                        Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data = new byte[AnalyseData.DrawBuffer.Length];
                    }
                    AnalyseData.DrawBuffer.CopyTo(Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Data, 0);
                    // GateAverage takes the analysis threshold alongside the trace.
                    Program.ParentForm.ChildForm_AScanForm.DrawAscan1.GateAverage = AnalyseData.Threshold;
                    if(AnalyseData.MaxPositionData!=null)
                    {                       
                        // The outer array is sized to AnalyseData.MaxPositionData; inner entries
                        // that are null in the source stay null.
                        Program.ParentForm.ChildForm_AScanForm.DrawAscan1.MaxPositionData=new int[AnalyseData.MaxPositionData.Length][];
                        maxLoop=0;
                        while(maxLoop<AnalyseData.MaxPositionData.Length)
                        {
                            if (AnalyseData.MaxPositionData[maxLoop]!=null)
                            {
                                Program.ParentForm.ChildForm_AScanForm.DrawAscan1.MaxPositionData[maxLoop]=new int[AnalyseData.MaxPositionData[maxLoop].Length];
                            }
                            maxLoop++;
                        }
                        // CopyTo on a jagged array copies the inner array references, so
                        // afterwards the display shares each inner array with AnalyseData.
                        AnalyseData.MaxPositionData.CopyTo(Program.ParentForm.ChildForm_AScanForm.DrawAscan1.MaxPositionData, 0);

                    }
                    Program.ParentForm.ChildForm_AScanForm.DrawAscan1.Invoke_Redraw.Invoke();
                }
            }
        }
        #endregion Saved A-Scan V2
        #endregion ShowAScan
        #region Draw Minimum Rectangle ==========================================================
        /// <summary>
        /// Fills MinimumRect in black through the Direct3D device on currentControl; callers set
        /// MinimumRect before calling.
        /// </summary>
        private void DrawMinimumRectangle()
        {           
            CommonDirectX.FillRectangle_PS(ref d3dDevice, currentControl, MinimumRect, Color.Black);
        }
        /// <summary>
        /// Draws a 10 by 10 black square with its top-left corner at each point in
        /// Common.CScan_Minimum_Coordinates, in list order. MinimumRect, TempMinPos and
        /// MinimumRectangleCount are class fields reused on each pass, so the loop's state stays
        /// visible to other members.
        /// </summary>
        private void DrawMinimumRectangles()
        {
            MinimumRectangleCount = 0;
            while (MinimumRectangleCount < Common.CScan_Minimum_Coordinates.Count)
            {
                // Each element is cast to Point, so an element of any other type throws
                // InvalidCastException.
                TempMinPos = (Point)Common.CScan_Minimum_Coordinates[MinimumRectangleCount];
                MinimumRect.X = TempMinPos.X;
                MinimumRect.Y = TempMinPos.Y;
                MinimumRect.Width = 10;
                MinimumRect.Height = 10;
                DrawMinimumRectangle();
                MinimumRectangleCount++;
            }
        }

        /// <summary>
        /// Runs the same drawing loop over Common.CScan_Minimum_Coordinates as
        /// DrawMinimumRectangles, with the same 10 by 10 squares and shared fields.
        /// </summary>
        private void ListMinimumRectangles()
        {
            MinimumRectangleCount = 0;
            while (MinimumRectangleCount < Common.CScan_Minimum_Coordinates.Count)
            {
                TempMinPos = (Point)Common.CScan_Minimum_Coordinates[MinimumRectangleCount];

                MinimumRect.X = TempMinPos.X;
                MinimumRect.Y = TempMinPos.Y;
                MinimumRect.Width = 10;
                MinimumRect.Height = 10;
                DrawMinimumRectangle();
                MinimumRectangleCount++;
            }
        }

        #endregion Draw Minimum Rectangle

        #region Draw X-Bscan, Draw Y_B-Scan ================================================

        public void Draw_X_BScan_Thread()
        {
        }
        #endregion Draw Two B-Scans

    }
    #endregion Class for DirectX Stuff ================================================================
}
