/*
 * Declares five void delegate types nested in the partial scan form, fixing signatures for methods
 * taking nothing, a string, or a bool.
 */
namespace TALTEREX
{
    using System.Windows.Forms;
    using SOLRITRA;

    public partial class CScanForm: BaseChildForm
    {
        public delegate void FillComboBoxLayerSelectorDelegate();
        public delegate void PauseScanDelegate();
        public delegate void ResetScrollPositionDelegate();
        /// <summary>
        /// Any method matching this delegate must take exactly one string and return nothing.
        /// </summary>
        public delegate void SetTextDelegate(string text);
        public delegate void StopScanDelegate(bool displayStopInformation);
    }
}
