/*
 * Builds one row per entry in Captions into the designer's table panel, then copies
 * Common.InspectionDetails into the boxes. Each box's change event sends its text back through
 * SetDetail, keyed by the caption held in its Tag, so the strings in Captions, AddRow, GetDetail
 * and SetDetail must match exactly. FillTextDetails raises the filling flag while it writes the
 * boxes, so those writes are not sent back into the details. Call FillTextDetails again after the
 * details change elsewhere to refresh what is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// The inspection details window: shows Common.InspectionDetails and writes edits back to it.
    /// The details are saved with the scan, by the automatic save and from the File menu.
    /// </summary>
    public partial class InspectionDetailsForm : BaseChildForm
    {
        /// <summary>
        /// The shown fields, in order. Each box's Tag holds its caption, which names its field in
        /// GetDetail and SetDetail.
        /// </summary>
        private static readonly string[] Captions =
        {
            "User",
            "Inspection company",
            "Client",
            "Scan name",
            "Reference X",
            "Reference Y",
            "Start time",
            "Stop time",
            "Logo",
            "Asset type",
            "Pipe start angle (degrees)",
            "Pipe sweep angle (degrees)",
            "Pipe diameter (mm)",
            "Tank course",
            "Tank diameter",
            "Tank height",
            "Annular",
            "Row",
            "Plate",
            "Scan direction (degrees)",
            "Comment",
            "Asset notes"
        };

        /// <summary>
        /// Boxes in the same order as Captions; its count gives AddRow the row index for each new
        /// row, and FillTextDetails walks it.
        /// </summary>
        private readonly List<Control> boxes = new List<Control>();

        /// <summary>
        /// Set while the boxes are filled, so their change events write nothing back.
        /// </summary>
        private bool filling;

        public InspectionDetailsForm()
        {
            // Must run first, because AddRow adds rows to tableLayoutPanel1, which is created
            // here.
            InitializeComponent();

            foreach (string caption in Captions)
            {
                AddRow(caption);
            }
            // Runs after every row exists, so each box gets its value; the change events it raises
            // are ignored while filling is set.
            FillTextDetails();
        }

        /// <summary>
        /// Adds a caption and its box: a list for the asset type, a text box for the others (read
        /// only for the start and stop times, which the scan sets).
        /// </summary>
        private void AddRow(string caption)
        {
            Control box;
            // Only this exact caption gets a list; any other caption, even a near match, gets a
            // text box.
            if (caption == "Asset type")
            {
                ComboBox assetType = new ComboBox();
                assetType.DropDownStyle = ComboBoxStyle.DropDownList;
                // The items are the enum's names, so the name GetDetail writes into Text selects
                // the matching item, and SetDetail can parse the chosen name back.
                assetType.Items.AddRange(Enum.GetNames(typeof(AssetType)));
                assetType.SelectedIndexChanged += new EventHandler(DetailBox_Changed);
                box = assetType;
            }
            else
            {
                TextBox textBox = new TextBox();
                // SetDetail has no case for these two captions, so even if their text changes
                // nothing is written back.
                textBox.ReadOnly = caption == "Start time" || caption == "Stop time";
                textBox.TextChanged += new EventHandler(DetailBox_Changed);
                box = textBox;
            }
            box.Tag = caption;
            box.Anchor = AnchorStyles.Left | AnchorStyles.Right;

            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;

            boxes.Add(box);
            // The new row index is boxes.Count - 1; for example, the third caption goes to row 2,
            // with the auto-sized label in column 0 and the box filling the 100% column 1.
            tableLayoutPanel1.RowCount = boxes.Count;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.Controls.Add(label, 0, boxes.Count - 1);
            tableLayoutPanel1.Controls.Add(box, 1, boxes.Count - 1);
        }

        private void DetailBox_Changed(object sender, EventArgs e)
        {
            // Skips writes caused by FillTextDetails itself.
            if (!filling)
            {
                Control box = (Control)sender;
                // For the list, Text is the selected enum name.
                SetDetail((string)box.Tag, box.Text);
            }
        }

        /// <summary>
        /// Shows Common.InspectionDetails (after it was loaded or set elsewhere).
        /// </summary>
        public void FillTextDetails()
        {
            filling = true;
            // The finally ensures filling is cleared even if GetDetail throws; if it stayed set,
            // no later edit would be written back.
            try
            {
                foreach (Control box in boxes)
                {
                    // Turns null string fields into an empty box; numeric fields are shown with
                    // ToString in the current culture.
                    box.Text = GetDetail((string)box.Tag) ?? "";
                }
            }
            finally
            {
                filling = false;
            }
        }

        private static string GetDetail(string caption)
        {
            switch (caption)
            {
                case "User": return Common.InspectionDetails.User;
                case "Inspection company": return Common.InspectionDetails.InspectionCompany;
                case "Client": return Common.InspectionDetails.Client;
                case "Scan name": return Common.InspectionDetails.ScanName;
                case "Reference X": return Common.InspectionDetails.Ref_X.ToString();
                case "Reference Y": return Common.InspectionDetails.Ref_Y.ToString();
                case "Start time": return Common.InspectionDetails.StartTime.ToString();
                case "Stop time": return Common.InspectionDetails.StopTime.ToString();
                case "Logo": return Common.InspectionDetails.Logo;
                case "Asset type": return Common.InspectionDetails.Asset_Type.ToString();
                case "Pipe start angle (degrees)": return Common.InspectionDetails.Pipe_StartAngle_degrees.ToString();
                case "Pipe sweep angle (degrees)": return Common.InspectionDetails.Pipe_SweepAngle_degrees.ToString();
                case "Pipe diameter (mm)": return Common.InspectionDetails.PipeDiameter_mm.ToString();
                case "Tank course": return Common.InspectionDetails.TankCourse.ToString();
                case "Tank diameter": return Common.InspectionDetails.TankDiameter.ToString();
                case "Tank height": return Common.InspectionDetails.TankHeight.ToString();
                case "Annular": return Common.InspectionDetails.Annular;
                case "Row": return Common.InspectionDetails.Row;
                case "Plate": return Common.InspectionDetails.Plate;
                case "Scan direction (degrees)": return Common.InspectionDetails.ScanDirectionDegrees.ToString();
                case "Comment": return Common.InspectionDetails.Comment;
                case "Asset notes": return Common.InspectionDetails.Notes_Asset;
                // A caption with no case shows an empty box.
                default: return "";
            }
        }

        /// <summary>
        /// Writes an edited box into its field. A number that does not parse is not written.
        /// </summary>
        private static void SetDetail(string caption, string text)
        {
            int whole;
            double number;
            // Both parses run on every call, whatever the caption: "12" passes both, "12.5" only
            // the double parse, "abc" neither. Both use the current culture.
            bool isWhole = int.TryParse(text, out whole);
            bool isNumber = double.TryParse(text, out number);

            // Text fields are written whatever the parse results are.
            switch (caption)
            {
                case "User": Common.InspectionDetails.User = text; break;
                case "Inspection company": Common.InspectionDetails.InspectionCompany = text; break;
                case "Client": Common.InspectionDetails.Client = text; break;
                case "Scan name": Common.InspectionDetails.ScanName = text; break;
                case "Logo": Common.InspectionDetails.Logo = text; break;
                // The list offers only AssetType names, so the name parsed here comes from
                // Enum.GetNames.
                case "Asset type": Common.InspectionDetails.Asset_Type = (AssetType)Enum.Parse(typeof(AssetType), text); break;
                case "Annular": Common.InspectionDetails.Annular = text; break;
                case "Row": Common.InspectionDetails.Row = text; break;
                case "Plate": Common.InspectionDetails.Plate = text; break;
                case "Comment": Common.InspectionDetails.Comment = text; break;
                case "Asset notes": Common.InspectionDetails.Notes_Asset = text; break;
            }

            // Reference X and Y take only whole numbers; "12.5" leaves the stored value unchanged.
            if (isWhole)
            {
                switch (caption)
                {
                    case "Reference X": Common.InspectionDetails.Ref_X = whole; break;
                    case "Reference Y": Common.InspectionDetails.Ref_Y = whole; break;
                }
            }

            // A box whose text does not parse keeps the last stored value, and the box shows the
            // typed text until FillTextDetails runs again.
            if (isNumber)
            {
                switch (caption)
                {
                    case "Pipe start angle (degrees)": Common.InspectionDetails.Pipe_StartAngle_degrees = number; break;
                    case "Pipe sweep angle (degrees)": Common.InspectionDetails.Pipe_SweepAngle_degrees = number; break;
                    case "Pipe diameter (mm)": Common.InspectionDetails.PipeDiameter_mm = number; break;
                    // TankCourse is a float, so the parsed double is narrowed and may lose
                    // precision.
                    case "Tank course": Common.InspectionDetails.TankCourse = (float)number; break;
                    case "Tank diameter": Common.InspectionDetails.TankDiameter = number; break;
                    case "Tank height": Common.InspectionDetails.TankHeight = number; break;
                    case "Scan direction (degrees)": Common.InspectionDetails.ScanDirectionDegrees = number; break;
                }
            }
        }
    }
}
