/*
 * Saves and restores the shared multi-channel configuration in
 * Common.MultiChannelConfig_Current_Settings as an XML file, at a given path or one picked through
 * the base class dialogs. Those dialogs return an empty string on cancel, which the save and load
 * methods treat as nothing to do.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using static TALTEREX.CommonEnums;

namespace TALTEREX
{
    internal class SaveMultiChannelOptions : SaveData
    {
        #region Class Constructors

        public SaveMultiChannelOptions() : base() { }
        #endregion


        #region Class Functions
        public void SaveMultiChannelConfig(string saveName)
        {
            if (saveName != "")
            {
                XmlSerializer bs = new XmlSerializer(typeof(CommonEnums.MultiChannelConfig));
                // FileMode.Create overwrites any existing file at this path.
                FileStream fs = new FileStream(saveName, FileMode.Create);
                bs.Serialize(fs, Common.MultiChannelConfig_Current_Settings);
                fs.Close();
            }
        }

        public void LoadMultiChannelConfig(string saveName)
        {
            if (saveName != "")
            {
                if (File.Exists(saveName))
                {
                    FileStream fs = new FileStream(saveName, FileMode.Open);

                    try
                    {
                        XmlSerializer bs = new XmlSerializer(typeof(CommonEnums.MultiChannelConfig));
                        // On a deserialization error the catch leaves the current settings
                        // unchanged.
                        Common.MultiChannelConfig_Current_Settings = (CommonEnums.MultiChannelConfig)bs.Deserialize(fs);
                    }
                    catch (Exception)
                    {

                    }
                    fs.Close();
                    // AddGate is cleared once the file has been read, whether or not it parsed.
                    Common.AddGate = false;
                }
            }
        }

        public void Save_with_DialogSettings()
        {
            // An empty initial directory makes the base dialog start in
            // Common.DefaultDirectory_AutoSave.
            string filename = SaveFileDialogBoxShow(Common.MultiChannelConfigFilenameFilter, "");
            SaveMultiChannelConfig(filename);
        }

        public void Load_with_DialogSettings()
        {
            string filename = LoadFileDialogBoxShow(Common.MultiChannelConfigFilenameFilter);
            LoadMultiChannelConfig(filename);
        }


        #endregion
    }
}
