using System;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using System.Security;

namespace TALTEREX
{
    /// <summary>
    /// Inherits from SaveData class. Used to save the position, active window,
    /// and window status
    /// </summary>
    public class SavePreferences : SaveData
    {
        //Windows Messages
        public const int WM_MDINEXT = 0x0224;

        /// <summary>
        /// Row and RowTemp are fields rather than locals, so LoadWindowState leaves its last match
        /// behind and is not reentrant. Row is reset to null at the start of each call.
        /// </summary>
        private DataRow Row;
        private DataRow RowTemp;
        private int RowLoop;

        //Import for SendMessage 
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity]
        //External Function
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        //Function to activate an MDI form, even if it's child form
        public void ActivateMdiChild(ref MDIParent1 ParentMDIForm, Form childToActivate)
        {
            //check arguments
            if (ParentMDIForm.ActiveMdiChild != childToActivate)
            {
                //get a reference to MDIClient control
                MdiClient MdiClientWindow = GetMDIClient(ref ParentMDIForm);

                // Calling WM_MDINEXT with a neighbour's handle makes Windows activate the child
                // next to it. Passing the previous child lands on the requested one.
                Control prevChild = null;

                //get the index of form to activate
                int indexToActivate = MdiClientWindow.Controls.IndexOf(childToActivate);

                //check if nothing to activate
                if (indexToActivate < 0)
                    return;

                //get the previous or the first control
                if (indexToActivate == 0)
                    prevChild = MdiClientWindow.Controls[0];
                else
                    prevChild = MdiClientWindow.Controls[indexToActivate - 1];

                //active next or first child using SendMessage function
                SendMessage(MdiClientWindow.Handle, WM_MDINEXT, prevChild.Handle,(IntPtr) (indexToActivate == 0 ? 1 : 0));
            }
        }

        //function to get reference to MDIClient Control
        public MdiClient GetMDIClient(ref MDIParent1 ParentMDIForm)
        {

            //loop in form controls to find control of type MDIClient
            foreach (Control ctl in ParentMDIForm.Controls)
            {
                // The MdiClient is the control that hosts every MDI child. A form with
                // IsMdiContainer set always has one among its Controls.
                if (ctl is MdiClient)
                    return (MdiClient)ctl;
            }

            /*if nothing found, it should generate an exception because
             * each MDI form always has of type "MdiClient"
             */
            throw new InvalidOperationException("No MDIClient !!!");
        }


        /// <summary>
        /// Default Constructor. TableName = "Window_States",
        /// DataSetName = "Application_Preferences",
        /// FileName = "ApplicationState.config"
        /// </summary>
        public SavePreferences()
        {
            // TableName is also the element name in the XML file. Renaming it makes files that
            // were saved before unreadable.
            TableName = "Window_States";
            DataSetName = "Application_Preferences";
            FileName = "ApplicationState.config";
            // FileName is a relative path, so the file ends up in the current working directory,
            // not necessarily next to the executable.
            FileName = "ApplicationState.config";
            Data_Set = new DataSet(DataSetName);
            Data_Table = new DataTable(TableName);
        }

        /// <summary>
        /// Initializes the Dataset. Creates the table colums and saves to disk.
        /// </summary>
        public void InitializeDataset()
        {
            // Reset clears the tables of Data_Set, but Data_Table is a separate object. Calling
            // this twice adds the columns twice, and the second Columns.Add throws a
            // DuplicateNameException.
            Data_Set.Reset();

            Data_Table.Columns.Add("WindowID");
            Data_Table.Columns.Add("Visible");
            Data_Table.Columns.Add("LeftPosition_Ratio");
            Data_Table.Columns.Add("TopPosition_Ratio");
            Data_Table.Columns.Add("Width_Ratio");
            Data_Table.Columns.Add("Height_Ratio");

            // This adds a new, empty table with the same name, not Data_Table itself. AddRow later
            // removes it by name and puts Data_Table in its place.
            Data_Set.Tables.Add(TableName);
            Data_Set.WriteXml(FileName);

            IsDatasetInitialized = true;
        }

        /// <summary>
        /// Saves the state of a window. Saves it's ratios and visibility state
        /// </summary>
        /// <param name="Form">The form who's state is saved</param>
        /// <param name="Attrib"></param>
        public void SaveWindowState(BaseChildForm Form, CommonWindows.WindowAttributes Attrib)
        {
            try
            {
                // The first save creates the columns and writes an empty file. It only runs when
                // LoadState found no file.
                if (!IsDatasetInitialized)
                    InitializeDataset();

                DataRow row = Data_Table.NewRow();


                // Both branches dereference Form. When Form is null, the NullReferenceException is
                // swallowed by the empty catch, so nothing is saved.
                if (Form != null)
                {
                    row["WindowID"] = Attrib.Name;
                    row["LeftPosition_Ratio"] = Form.WindowRatio.LeftRatio;
                    row["TopPosition_Ratio"] = Form.WindowRatio.TopRatio;
                    row["Width_Ratio"] = Form.WindowRatio.WidthRatio;
                    row["Height_Ratio"] = Form.WindowRatio.HeightRatio;
                    row["Visible"] = Attrib.Visible; 
                }
                else
                {
                    row["Visible"] = Attrib.Visible;
                    row["WindowID"] = Attrib.Name;
                    row["LeftPosition_Ratio"] = Form.WindowRatio.LeftRatio;
                    row["TopPosition_Ratio"] = Form.WindowRatio.TopRatio;
                    row["Width_Ratio"] = Form.WindowRatio.WidthRatio;
                    row["Height_Ratio"] = Form.WindowRatio.HeightRatio;
                }

                // Every earlier row with the same WindowID is deleted before the new one is added,
                // which keeps at most one row per window. AddRow then writes the whole file on
                // each save.
                CheckExistance("WindowID", Attrib.Name, true);
                AddRow(row);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Loads the state of possibly an already open form. If it's not open it
        /// is opened through the parent. If the form has never been saved then
        /// the ratios are not loaded.
        /// </summary>
        /// <param name="Form"></param>
        /// <param name="Parent"></param>
        /// <param name="HideFormOverride">Override for shown windows. If true then all windows are shown regardless of visibility state saved</param>
        /// <returns>Presumably the form passed to the function altered or opened  </returns>
        public BaseChildForm LoadWindowState(ref CommonWindows.WindowAttributes Attrib, BaseChildForm Form, MDIParent1 Parent, bool HideFormOverride)
        {
            try
            {
                Row = null;
                try
                {
                    // The match is by name, on the first row whose WindowID equals Attrib.Name. If
                    // none is found, RowLoop equals Rows.Count and Row stays null.
                    if (Data_Table.Rows.Count > 0)
                    {
                        RowLoop = 0;
                        while (RowLoop < Data_Table.Rows.Count)
                        {
                            RowTemp = Data_Table.Rows[RowLoop];

                            if (Attrib.Name.ToString() == RowTemp["WindowID"].ToString())
                                break;

                            RowLoop++;
                        }
                        if (RowLoop < Data_Table.Rows.Count)
                        {
                            Row = Data_Table.Rows[RowLoop];
                        }
                    }
                }
                catch (Exception)
                {
                }

                // If the caller has no instance, the parent opens one. OpenForm2's second argument
                // is false, and the window's position is decided below.
                if (Form == null)
                {
                    Parent.OpenForm2(Attrib, false, out Form);
                }

                try
                {
                    if (Row != null)
                    {
                        // Each field is parsed separately, so one bad or missing value only skips
                        // that ratio and the rest are still applied.
                        try
                        {
                            Form.WindowRatio_LeftRatio = System.Convert.ToDouble(Row["LeftPosition_Ratio"]);
                        }
                        catch (System.Exception)
                        {
                        }
                        try
                        {
                            Form.WindowRatio_TopRatio = System.Convert.ToDouble(Row["TopPosition_Ratio"]);
                        }
                        catch (System.Exception)
                        {
                        }
                        try
                        {
                            Form.WindowRatio_HeightRatio = System.Convert.ToDouble(Row["Height_Ratio"]);
                        }
                        catch (System.Exception)
                        {
                        }
                        try
                        {
                            Form.WindowRatio_WidthRatio = System.Convert.ToDouble(Row["Width_Ratio"]);
                        }
                        catch (System.Exception)
                        {
                        }
                        try
                        {
                            Attrib.Visible = System.Convert.ToBoolean(Row["Visible"]);
                        }
                        catch (System.Exception)
                        {
                        }

                        // When HideFormOverride is true, the ratios and the visibility flag are
                        // read into the form and Attrib but not applied on screen.
                        if (!HideFormOverride)
                        {
                            if (Attrib.Visible == false)
                            {
                                // The window is kept hidden while it is placed. DoEvents and
                                // Update let the pending layout messages run before the next
                                // window is restored.
                                Form.Visible = false;
                                Form.LoadWindowPositionByRatios();
                                Form.Visible = false;
                                Form.LoadWindowPositionByRatios();
                                Application.DoEvents();
                                Form.Update();
                            }
                            else
                            {
                                Form.LoadWindowPositionByRatios();
                                Form.LoadWindowPositionByRatios();
                                // A visible window is placed first and then shown. This way it
                                // doesn't flash at its default position.
                                Form.BringToFront();
                                Attrib.Visible = true;
                                Form.Visible = true;
                                Application.DoEvents();
                            }
                        }

                    }
                    else if (!HideFormOverride)
                    {
                        // A window that was never saved is placed from its current ratios,
                        // activated through the MDI client, and shown on top.
                        Form.LoadWindowPositionByRatios();
                        ActivateMdiChild(ref Parent, Form);
                        Form.SendToBack();
                        Form.Update();               
                        Form.Visible = true;
                        Form.LoadWindowPositionByRatios();
                        Form.BringToFront();
                        Attrib.Visible = true;
                        Form.Visible = true;
                        Application.DoEvents();
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure here is reported to the user. A window that was never saved still
                    // gets activated, so it isn't left behind the others.
                    MessageBox.Show(ex.ToString());
                    if (Row == null)
                        ActivateMdiChild(ref Parent, Form);
                }
            }
            catch (Exception)
            {
            }
            // The result is null only if Form was null and OpenForm2 returned no form.
            return Form;
        }

        
    }
}
