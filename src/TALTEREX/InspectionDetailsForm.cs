using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// The inspection details window: shows Common.InspectionDetails, writes edits back to it
    /// (it is saved with the scan and by the automatic save) and saves/loads it on its own.
    /// </summary>
    public partial class InspectionDetailsForm : BaseChildForm
    {
        /// <summary>
        /// One shown field: its box, how to read it from and write it to Common.InspectionDetails.
        /// Set is null for read-only fields.
        /// </summary>
        private class DetailRow
        {
            public Control Box;
            public Func<string> Get;
            public Action<string> Set;
        }

        private readonly List<DetailRow> rows = new List<DetailRow>();

        /// <summary>
        /// Set while the boxes are filled, so their change events write nothing back.
        /// </summary>
        private bool filling;

        public InspectionDetailsForm()
        {
            InitializeComponent();

            AddRow("User", () => Common.InspectionDetails.User, s => Common.InspectionDetails.User = s);
            AddRow("Inspection company", () => Common.InspectionDetails.InspectionCompany, s => Common.InspectionDetails.InspectionCompany = s);
            AddRow("Client", () => Common.InspectionDetails.Client, s => Common.InspectionDetails.Client = s);
            AddRow("Scan name", () => Common.InspectionDetails.ScanName, s => Common.InspectionDetails.ScanName = s);
            AddRow("Reference X", () => Common.InspectionDetails.Ref_X.ToString(), s => { int v; if (int.TryParse(s, out v)) Common.InspectionDetails.Ref_X = v; });
            AddRow("Reference Y", () => Common.InspectionDetails.Ref_Y.ToString(), s => { int v; if (int.TryParse(s, out v)) Common.InspectionDetails.Ref_Y = v; });
            AddRow("Start time", () => Common.InspectionDetails.StartTime.ToString(), null);
            AddRow("Stop time", () => Common.InspectionDetails.StopTime.ToString(), null);
            AddRow("Logo", () => Common.InspectionDetails.Logo, s => Common.InspectionDetails.Logo = s);

            ComboBox assetType = new ComboBox();
            assetType.DropDownStyle = ComboBoxStyle.DropDownList;
            assetType.Items.AddRange(Enum.GetNames(typeof(AssetType)));
            AddRow("Asset type", assetType, () => Common.InspectionDetails.Asset_Type.ToString(),
                s => Common.InspectionDetails.Asset_Type = (AssetType)Enum.Parse(typeof(AssetType), s));

            AddNumber("Pipe start angle (degrees)", () => Common.InspectionDetails.Pipe_StartAngle_degrees, v => Common.InspectionDetails.Pipe_StartAngle_degrees = v);
            AddNumber("Pipe sweep angle (degrees)", () => Common.InspectionDetails.Pipe_SweepAngle_degrees, v => Common.InspectionDetails.Pipe_SweepAngle_degrees = v);
            AddNumber("Pipe diameter (mm)", () => Common.InspectionDetails.PipeDiameter_mm, v => Common.InspectionDetails.PipeDiameter_mm = v);
            AddNumber("Tank course", () => Common.InspectionDetails.TankCourse, v => Common.InspectionDetails.TankCourse = (float)v);
            AddNumber("Tank diameter", () => Common.InspectionDetails.TankDiameter, v => Common.InspectionDetails.TankDiameter = v);
            AddNumber("Tank height", () => Common.InspectionDetails.TankHeight, v => Common.InspectionDetails.TankHeight = v);
            AddRow("Annular", () => Common.InspectionDetails.Annular, s => Common.InspectionDetails.Annular = s);
            AddRow("Row", () => Common.InspectionDetails.Row, s => Common.InspectionDetails.Row = s);
            AddRow("Plate", () => Common.InspectionDetails.Plate, s => Common.InspectionDetails.Plate = s);
            AddNumber("Scan direction (degrees)", () => Common.InspectionDetails.ScanDirectionDegrees, v => Common.InspectionDetails.ScanDirectionDegrees = v);
            AddRow("Comment", () => Common.InspectionDetails.Comment, s => Common.InspectionDetails.Comment = s);
            AddRow("Asset notes", () => Common.InspectionDetails.Notes_Asset, s => Common.InspectionDetails.Notes_Asset = s);

            FillTextDetails();
        }

        private void AddRow(string caption, Func<string> get, Action<string> set)
        {
            TextBox box = new TextBox();
            box.ReadOnly = set == null;
            AddRow(caption, box, get, set);
        }

        /// <summary>
        /// A number that does not parse is not written back.
        /// </summary>
        private void AddNumber(string caption, Func<double> get, Action<double> set)
        {
            AddRow(caption, () => get().ToString(), s => { double v; if (double.TryParse(s, out v)) set(v); });
        }

        private void AddRow(string caption, Control box, Func<string> get, Action<string> set)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            box.Anchor = AnchorStyles.Left | AnchorStyles.Right;

            DetailRow row = new DetailRow { Box = box, Get = get, Set = set };
            EventHandler changed = delegate
            {
                if (!filling && row.Set != null)
                {
                    row.Set(box.Text);
                }
            };
            if (box is ComboBox)
            {
                ((ComboBox)box).SelectedIndexChanged += changed;
            }
            else
            {
                box.TextChanged += changed;
            }
            rows.Add(row);

            tableLayoutPanel1.RowCount = rows.Count;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.Controls.Add(label, 0, rows.Count - 1);
            tableLayoutPanel1.Controls.Add(box, 1, rows.Count - 1);
        }

        /// <summary>
        /// Shows Common.InspectionDetails (after it was loaded or set elsewhere).
        /// </summary>
        public void FillTextDetails()
        {
            filling = true;
            try
            {
                foreach (DetailRow row in rows)
                {
                    row.Box.Text = row.Get() ?? "";
                }
            }
            finally
            {
                filling = false;
            }
        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            new SaveInspectionDetails().SaveDialogSettings();
        }

        private void button_Load_Click(object sender, EventArgs e)
        {
            new SaveInspectionDetails().LoadDialogSettings();
            FillTextDetails();
        }
    }
}
