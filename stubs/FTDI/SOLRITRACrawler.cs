// Stand-in for the crawler's motion controller behind its FTDI USB link (FTDI_USB.SOLRITRACrawler):
// the device can't be had here. This crawler is always there, accepts every command and carries
// it out at once, keeping its own head and tractor positions, direction, speeds, limit-switch and
// scan-data-valid flags, firmware version and head calibration.
using System;

namespace FTDI_USB
{
    public class SOLRITRACrawler
    {
        /// <summary>Firmware version this crawler answers.</summary>
        private const int FirmwareVersion = 6;
        /// <summary>Head calibration: 10 pulses per mm over a 600 mm head.</summary>
        private const int PulsesPerMM = 10;
        private const int HeadLengthInPulses = 600 * PulsesPerMM;
        /// <summary>A nudge moves the head 1 mm; a nudge over a distance moves it 10 mm.</summary>
        private const int NudgeStepInPulses = 1 * PulsesPerMM;
        private const int NudgeDistanceInPulses = 10 * PulsesPerMM;
        /// <summary>Joystick axes run 0..200 with 100 at the centre.</summary>
        private const int JoystickCentre = 100;

        private readonly object locker = new object();
        private bool open = true;
        private int headPosition;
        private int tractorPosition;
        private bool leftToRight = true;
        private int tractorPeriodUs;
        private bool useLimitSwitches = true;
        private bool scanDataValid;
        /// <summary>Stick position of the last joystick command; the centre stops the crawler.</summary>
        private int joystickX = JoystickCentre;
        private int joystickY = JoystickCentre;

        public SOLRITRACrawler()
        {
        }

        public void Close()
        {
            lock (locker) { open = false; }
        }

        public void Reconnect()
        {
            lock (locker) { open = true; }
        }

        /// <summary>Every command is done at once, so the crawler is always ready.</summary>
        public bool WaitReady(int timeoutMs = 0)
        {
            return true;
        }

        /// <summary>Answers -1 (no answer) while the link is closed.</summary>
        public void GetVersion(out int version)
        {
            lock (locker) { version = open ? FirmwareVersion : -1; }
        }

        public int GetPulsesPerMM_Calibration()
        {
            return PulsesPerMM;
        }

        public int GetNumberOfPulses_Calibration()
        {
            return HeadLengthInPulses;
        }

        public int ConvertNumberOfMMtoPulses(double mm)
        {
            return (int)Math.Round(mm * PulsesPerMM);
        }

        /// <summary>Drives the tractors by a signed number of pulses (negative = backwards).</summary>
        public void Tractor(int pulses)
        {
            lock (locker) { tractorPosition += pulses; }
        }

        public void SetTractorSpeed(int periodUs)
        {
            lock (locker) { tractorPeriodUs = periodUs; }
        }

        public bool SetBridgeSpeed(int highTime)
        {
            return true;
        }

        /// <summary>
        /// Takes the host's direction (TALTEREX.Common.Direction) for the next nudges.
        /// </summary>
        public void ApplyDirection()
        {
            object direction = Type.GetType("TALTEREX.Common, TALTEREX")?.GetField("Direction")?.GetValue(null);
            if (direction != null)
            {
                lock (locker) { leftToRight = direction.ToString() == "LeftToRight"; }
            }
        }

        public void SOLRITRA_ChangeDirection(bool beforePresetRun)
        {
            lock (locker) { leftToRight = !leftToRight; }
        }

        public bool Nudge()
        {
            lock (locker) { MoveHead(leftToRight ? NudgeStepInPulses : -NudgeStepInPulses, useLimitSwitches); }
            return true;
        }

        public bool NudgeDistance()
        {
            lock (locker) { MoveHead(leftToRight ? NudgeDistanceInPulses : -NudgeDistanceInPulses, useLimitSwitches); }
            return true;
        }

        public void SOLRITRA_NudgeScanHead_Stop()
        {
        }

        /// <summary>Drives the head home to 0 and resets the position counter.</summary>
        public void DoZeroReset()
        {
            lock (locker)
            {
                headPosition = 0;
                leftToRight = false;
            }
        }

        /// <summary>
        /// One sweep of the head: amountToMove mm plus the offset (in quarter mm) in the given direction.
        /// </summary>
        public void Scanline(int highTime, int lowTime, int amountToMove, float saveEveryPosition, bool leftToRight, bool disengageSensors, byte offsetQuarterMm)
        {
            lock (locker)
            {
                this.leftToRight = leftToRight;
                int pulses = amountToMove * PulsesPerMM + offsetQuarterMm * PulsesPerMM / 4;
                MoveHead(leftToRight ? pulses : -pulses, useLimitSwitches && !disengageSensors);
            }
        }

        /// <summary>Diagnostic sweep over the whole head; the next sweep goes the other way.</summary>
        public void ScanOverFullLength()
        {
            lock (locker)
            {
                MoveHead(leftToRight ? HeadLengthInPulses : -HeadLengthInPulses, true);
                leftToRight = !leftToRight;
            }
        }

        /// <summary>Calibration sweep: out to the far end and back home.</summary>
        public void Calibrate()
        {
            lock (locker)
            {
                headPosition = 0;
                leftToRight = false;
            }
        }

        public void UseLimitSwitches(bool use)
        {
            lock (locker) { useLimitSwitches = use; }
        }

        public void SetScanDataValid_SetToFalsed()
        {
            lock (locker) { scanDataValid = false; }
        }

        public bool SetScanDataValid_SetToTrue()
        {
            lock (locker) { scanDataValid = true; }
            return true;
        }

        /// <summary>Dual mode: x drives the head, y the tractors, one pulse per step off centre.</summary>
        public void JoystickV2(short x, short y)
        {
            lock (locker)
            {
                joystickX = x;
                joystickY = y;
                MoveHead(x - JoystickCentre, useLimitSwitches);
                tractorPosition += y - JoystickCentre;
            }
        }

        /// <summary>Single mode: y drives the tractors; x only steers them.</summary>
        public void JoystickV1(short x, short y)
        {
            lock (locker)
            {
                joystickX = x;
                joystickY = y;
                tractorPosition += y - JoystickCentre;
            }
        }

        /// <summary>The limit switches stop the head at both ends of the head.</summary>
        private void MoveHead(int pulses, bool stopAtLimits)
        {
            headPosition += pulses;
            if (stopAtLimits)
            {
                headPosition = Math.Max(0, Math.Min(HeadLengthInPulses, headPosition));
            }
        }
    }
}
