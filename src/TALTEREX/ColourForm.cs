using System;
using System.IO;
using System.Windows.Forms;

namespace TALTEREX
{
    /// <summary>
    /// The colour window: the C-scan colour scale (colourPanel1) and the choice of a saved palette
    /// from the Colours folder.
    /// </summary>
    public partial class ColourForm : BaseChildForm
    {
        public ColourForm()
        {
            InitializeComponent();
            FillColourSelect();
        }

        /// <summary>
        /// Lists the palettes (*.ColourSettings) in the Colours folder by name. The box's text may
        /// also show a name that is not listed, e.g. "Default" after the divisions were changed.
        /// </summary>
        private void FillColourSelect()
        {
            string text = comboBox_colourSelect.Text;
            comboBox_colourSelect.Items.Clear();
            try
            {
                if (Directory.Exists(Common.DefaultDirectory_Colours))
                {
                    foreach (string file in Directory.GetFiles(Common.DefaultDirectory_Colours, "*" + Common.ColourSettingsState))
                    {
                        comboBox_colourSelect.Items.Add(Path.GetFileNameWithoutExtension(file));
                    }
                }
            }
            catch (Exception)
            {
            }
            comboBox_colourSelect.Text = text;
        }

        private void comboBox_colourSelect_DropDown(object sender, EventArgs e)
        {
            // Palettes saved since the last look are listed too.
            FillColourSelect();
        }

        /// <summary>
        /// Only a choice made by the user loads a palette; callers setting Text load nothing.
        /// </summary>
        private void comboBox_colourSelect_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (comboBox_colourSelect.SelectedItem == null)
            {
                return;
            }
            colourPanel1.LoadColours(Common.DefaultDirectory_Colours + comboBox_colourSelect.SelectedItem + Common.ColourSettingsState, true);
        }
    }
}
