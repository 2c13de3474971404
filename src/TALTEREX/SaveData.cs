using System;
using System.Windows.Forms;
using System.Data;
using System.IO;

namespace TALTEREX
{
    /// <summary>
    /// A base data management class used by many other classes that offers basic features.
    /// </summary>
    public class SaveData
    {
        #region Class Variables
        /// <summary>
        /// An empty or null InitialDirectory falls back to the auto-save folder. The chosen full
        /// path is stored in Common.SaveLoad_Directory as the last save/load location.
        /// </summary>
        protected string SaveFileDialogBoxShow(string filterName, string InitialDirectory)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = filterName;
            saveFileDialog.SupportMultiDottedExtensions = true;
            if (InitialDirectory == "" || InitialDirectory == null)
            {
                saveFileDialog.InitialDirectory = Common.DefaultDirectory_AutoSave;
            }
            else
            {
                saveFileDialog.InitialDirectory = InitialDirectory;
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                Common.SaveLoad_Directory = Path.GetFullPath (saveFileDialog.FileName);
                return saveFileDialog.FileName;
            }
            else
            {
                // An empty string means the user cancelled. Callers check for "" before touching
                // the file.
                return "";
            }
        }

        public string SaveFileDialogBoxShow(string filterName, string InitialDirectory, string fileName)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // The folder is created before the dialog opens, so the dialog can start inside it
            // even on the first run.
            if (Directory.Exists(InitialDirectory) == false) { Directory.CreateDirectory(InitialDirectory); }
            saveFileDialog.InitialDirectory = InitialDirectory;
            saveFileDialog.FileName = fileName;
            saveFileDialog.Filter = filterName;
            saveFileDialog.SupportMultiDottedExtensions = true;

            return SaveFileDialogBox(ref saveFileDialog);
        }

        protected string SaveFileDialogBox(ref  SaveFileDialog sfd)
        {

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                return sfd.FileName;
            }
            else
            {
                return "";
            }

        }

        protected string LoadFileDialogBoxShow(string filterName)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.AutoUpgradeEnabled = true;
            openFileDialog.InitialDirectory = Common.Path_of_Application_Executable;
            openFileDialog.Filter = filterName;

            return LoadFileDialogBox(ref openFileDialog);
        }

        /// <summary>
        /// InitialDirectory is accepted but not applied. The dialog opens wherever Windows last
        /// left it, with only fileName preset.
        /// </summary>
        public string LoadFileDialogBoxShow(string filterName, string InitialDirectory, string fileName)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.AutoUpgradeEnabled = true;

            openFileDialog.FileName = fileName;
            openFileDialog.Filter = filterName;

            return LoadFileDialogBox(ref openFileDialog);
        }

        protected string LoadFileDialogBox(ref OpenFileDialog ofd)
        {
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                return ofd.FileName;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The Data Table that is used to hold data
        /// </summary>
        public DataTable Data_Table;
        /// <summary>
        /// The dataset that is used to hold related DataTables
        /// </summary>
        public DataSet Data_Set;
        /// <summary>
        /// The name of the data table. This is the same name as the one that 
        /// will be used for the XML store.
        /// </summary>
        public string TableName;
        /// <summary>
        /// The name of the DataSet that will be holding the table if there are 
        /// to be more than one
        /// </summary>
        public string DataSetName;
        /// <summary>
        /// The name of the filename that the dataset will be saved as.
        /// </summary>
        public string FileName;
        /// <summary>
        /// If the data set has been initialized
        /// </summary>
        public bool IsDatasetInitialized;
        /// <summary>
        /// Internal Row number save and manipulator, used in conjunction with 
        /// FindRow, CheckExistance, and RemoveRow.
        /// </summary>
        public int RowNumberTemp;
        #endregion

        #region Class Functions

        protected void AddRow(DataRow Row)
        {
            //Add colum to data table from the Row arguement and save the file.
            Data_Table.Rows.Add(Row);
            // Data_Table is removed from the set and added back in its place. This puts it back in
            // case LoadState or InitializeDataset left a different table under TableName.
            Data_Set.Tables.Remove(TableName);
            Data_Set.Tables.Add(Data_Table);
            Data_Set.WriteXml(FileName);
        }
        protected void AddRowOnly(DataRow Row)
        {
            //Adds a row but doesn't write to file
            Data_Table.Rows.Add(Row);
            // This is the same table swap as AddRow but without writing. A WriteRowOnly call has
            // to follow for the change to reach disk.
            Data_Set.Tables.Remove(TableName);
            Data_Set.Tables.Add(Data_Table);

        }
        protected void WriteRowOnly()
        {
            //Write to file No data added
            Data_Set.WriteXml(FileName);
        }
        protected void RemoveRow(int RowNumber)
        {
            // RowNumber is a position in Data_Table.Rows. Positions after it shift down by one.
            Data_Table.Rows.RemoveAt(RowNumber);
        }
        protected int FindRow(string ColumnID, string token)
        {
            RowNumberTemp = 0;

            foreach (DataRow Row in Data_Table.Rows)
            {
                try
                {
                    // Rows whose column is DBNull or not a string throw on the cast and are
                    // skipped. The counter still advances, so the index stays in line with Rows.
                    if ((string)Row[ColumnID] == token)
                    {
                        return RowNumberTemp;
                    }
                }
                catch (Exception)
                {

                }
                RowNumberTemp++;
            }
            return -1;
        }
        //Load the Program State
        internal bool LoadState()
        {
            // A missing file returns false and leaves IsDatasetInitialized unchanged, so the first
            // save creates the file.
            string filename = FileName;
            if (System.IO.File.Exists(filename))
            {
                // Clear keeps the schema and only drops rows. ReadXml then fills the table from
                // the file.
                Data_Set.Clear();
                Data_Set.ReadXml(filename);

                DataTableCollection Tables;
                Tables = Data_Set.Tables;
                // This is null if the file has no element named TableName. Later row access would
                // then throw.
                Data_Table = Tables[TableName];
                IsDatasetInitialized = true;
                return true;
            }
            else
                return false;
        }

        protected bool CheckExistance(string ColumnID, string token, bool Remove)
        {
            bool retval = false;
            RowNumberTemp = 0;
            // Matches are recorded first and removed afterwards, because removing rows inside the
            // foreach would break the enumeration.
            bool[] RowFound = new bool[Data_Table.Rows.Count];

            foreach (DataRow Row in Data_Table.Rows)
            {
                try
                {
                    if ((string)Row[ColumnID] == token)
                    {
                        RowFound[RowNumberTemp] = true;
                        retval = true;
                    }
                    else
                    {
                        RowFound[RowNumberTemp] = false;
                    }
                }
                catch (Exception)
                {

                }
                RowNumberTemp++;
            }
            if (Remove && retval)
            {
                // Rows are removed from the highest index down, so earlier indices stay valid
                // while later ones are deleted.
                for (int Rows = RowFound.Length - 1; Rows >= 0; Rows--)
                {
                    if (RowFound[Rows] == true)
                    {
                        RemoveRow(Rows);
                    }
                }
            }

            return retval;
        }
        #endregion
    }
}
