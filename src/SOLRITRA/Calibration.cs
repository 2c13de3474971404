/*
 * Runs a device calibration through the shared SOLRITRA procedures and maps a measured scan head
 * length to a size category. CalibrateDevice sets Common.RMSinUSE for the length of the
 * calibration call, keeps the result in CalibrationString, then clears RMSinUSE and
 * StillCalibrating. DecideScanHeadSize needs no instance state.
 */
using System.Windows.Forms;
using TALTEREX;

namespace SOLRITRA
{
    class Calibration
    {
        byte[] ScanHeadLengthByPulses = new byte[4];
        byte[] ScanHeadPulsesPerMM = new byte[4];
        public string CalibrationString;
        byte[] data_clearBuffer = new byte[1];
        int numberOfBytesToClear;

        public string CalibrateDevice()
        {
            // RMSinUSE stays set for the whole calibration call and is cleared only after that
            // call returns.
            Common.RMSinUSE = true;
            CalibrationString = CommonDevices.SOLRITRAProcedures.CalibrateDevice();

            Common.RMSinUSE = false;
            // StillCalibrating is cleared only after the result has been stored, so the returned
            // string matches CalibrationString.
            Common.StillCalibrating = false;
            return CalibrationString;
        }

        public bool CheckIfSameSOLRITRA()
        {
           // The answer comes straight from the shared procedures object, and no field of this
           // class is read.
           return CommonDevices.SOLRITRAProcedures.CheckIfCalibrated();
        }

        /// <summary>
        /// Length in millimetres. The bands leave gaps: 200 or less, 701 to 749, 951 to 999 and
        /// above 1150 all give ScanHead_NOTFOUND. For example, 725 matches nothing, while 400 and
        /// 500 both give SOLRITRA_450.
        /// </summary>
        public static Common.ScanHeadLength DecideScanHeadSize(int TotalLength)
        {
            if(TotalLength > 200 && TotalLength < 400)
            {
                return Common.ScanHeadLength.SOLRITRA_300;
            }else if(TotalLength >= 400 && TotalLength <= 500)
            {
                return Common.ScanHeadLength.SOLRITRA_450;
            }else if(TotalLength > 500 && TotalLength <= 700)
            {
                return Common.ScanHeadLength.SOLRITRA_600;
            }
            else if (TotalLength >= 750 && TotalLength <= 950)
            {
                return Common.ScanHeadLength.SOLRITRA_ARC_24_36;
            }
            else if (TotalLength >= 1000 && TotalLength <= 1150)
            {
                return Common.ScanHeadLength.SOLRITRA_ARC_36_48;
            }

            return Common.ScanHeadLength.ScanHead_NOTFOUND;

        }
    }
}
