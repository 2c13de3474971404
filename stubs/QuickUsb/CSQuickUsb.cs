// Stand-in for the QuickUSB module and its .NET wrapper (BitwiseSystems.QuickUsb.CSQuickUsb, Port):
// the device can't be had here. One module is attached; its ports keep what is written.
// The digitiser behind it is powered: its power line (port A, bit 7) reads high. Nothing
// else drives the module: other input pins read 0 and data reads return a silent A-scan (every
// sample at the mid level 128).

namespace BitwiseSystems.QuickUsb
{
    /// <summary>The module's general-purpose I/O ports.</summary>
    public enum Port
    {
        A,
        B,
        C,
        D,
        E
    }

    public class CSQuickUsb
    {
        /// <summary>Name of the one attached module.</summary>
        private const string ModuleName = "QUSB-0";
        /// <summary>A-scan sample level with no echo.</summary>
        private const byte Silence = 128;
        /// <summary>Port A input pin on which the digitiser reports its power.</summary>
        private const byte DigitiserPower = 0x80;

        private readonly object locker = new object();
        private string openModule;
        private readonly byte[] portValues = new byte[5];
        private readonly byte[] portDirections = new byte[5];

        public bool IsOpen
        {
            get { lock (locker) { return openModule != null; } }
        }

        /// <summary>Name of the first attached module ("" when none).</summary>
        public string FindDevices()
        {
            return ModuleName;
        }

        public bool Open(string deviceName)
        {
            lock (locker)
            {
                if (deviceName != ModuleName)
                {
                    return false;
                }
                openModule = deviceName;
                return true;
            }
        }

        public void Close()
        {
            lock (locker) { openModule = null; }
        }

        public bool WriteSetting(int address, int value)
        {
            lock (locker)
            {
                if (openModule == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>A set bit makes that pin an output.</summary>
        public bool WritePortDir(Port port, byte directionMask)
        {
            lock (locker)
            {
                if (openModule == null)
                {
                    return false;
                }
                portDirections[(int)port] = directionMask;
                return true;
            }
        }

        /// <summary>Writes the bytes to the port one after the other; the port keeps the last.</summary>
        public bool WritePort(Port port, byte[] data, int length)
        {
            lock (locker)
            {
                if (openModule == null)
                {
                    return false;
                }
                if (length > 0)
                {
                    portValues[(int)port] = data[length - 1];
                }
                return true;
            }
        }

        /// <summary>Output pins read back what was written; input pins read 0 but the power line.</summary>
        public bool ReadPort(Port port, out byte[] data, int length)
        {
            data = new byte[length];
            lock (locker)
            {
                if (openModule == null)
                {
                    return false;
                }
                byte value = (byte)(portValues[(int)port] & portDirections[(int)port]);
                if (port == Port.A)
                {
                    value |= (byte)(DigitiserPower & ~portDirections[(int)port]);
                }
                for (int i = 0; i < length; i++)
                {
                    data[i] = value;
                }
                return true;
            }
        }

        public bool Read(ref byte[] data, uint length)
        {
            if (!IsOpen)
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                data[i] = Silence;
            }
            return true;
        }

        public unsafe bool ReadDataAsync(byte* data, int length)
        {
            if (!IsOpen)
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                data[i] = Silence;
            }
            return true;
        }
    }
}
