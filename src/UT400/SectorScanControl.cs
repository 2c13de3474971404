using System;
using System.Collections.Generic;
using System.Text;
using BitwiseSystems.QuickUsb;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;

using System.Drawing;
using System.Windows.Forms;

using System.IO;
using System.Threading;

using TALTEREX;

namespace UT400
{
    public class SectorScanControl
    {
        public static System.Collections.Generic.Queue<int> scanPositions = new System.Collections.Generic.Queue<int>();

        /// <summary>
        /// Command bytes for the controller interface; in this class Set_KL, Set_KR and Set_D are
        /// the ones sent, each by WriteZScanCalValues ahead of a four-byte float.
        /// </summary>
        public const byte Read_XY = 0x01;
        public const byte Read_Encs = 0x03;
        public const byte Reset_Math_PIC = 0x08;
        public const byte Set_KL = 0x10;
        public const byte Set_KR = 0x11;
        public const byte Set_D = 0x12;

        /// <summary>
        /// Single device handle shared by every instance and static method. It stays null until
        /// OnUSBConnectionChanged creates it, and usb_connected dereferences it, so any hardware
        /// call made before the first constructor runs throws NullReferenceException.
        /// </summary>
        private static CSQuickUsb m_quickusb;

        /// <summary>
        /// Upper bound applied to channel numbers read back in GetMuxChannel. Maximum_Mux_Channel
        /// overwrites it from the hardware, and UpdateReceivers sets it back to 1.
        /// </summary>
        public static int MaxChannels = 8;

        public static int DrawCount = 0;
        public static int maximumPosition = 0;
        public static float timeLapsed = 0;
        public static bool externalTrigger = false;
        /// <summary>
        /// Samples per second, used to convert between sample counts and distance in
        /// NumAScanSamples and CalculateAScanSamples.
        /// </summary>
        public static int SampleRate = 50000000;

        public delegate void DeviceChangeHandler();
        public delegate void OnRangeChangeEventHandler();
        public delegate void OnSweepEventHandler();
        public static event OnSweepEventHandler OnSweep;
        public static event OnRangeChangeEventHandler OnRangeChange;

        public System.Collections.ArrayList scanControlList;
        public static int[][] decimatedScanData = new int[10000][];
        public static int[] ascan2;
        public static int[] ascan3;
        public static int[] ascan4;
        public static int[] ascan5;
        /// <summary>
        /// Public copy of the private sweeping_and_capturing flag, refreshed whenever GetMuxChannel
        /// runs with a controller attached; SendCommand raises OnSweep only while it is true.
        /// </summary>
        public static bool SweepingAndCapturing = false;

        public static ReceiverList<Receiver> receiverList;

        public bool UsbConnected { get { return usb_connected; } }

        /// <summary>
        /// Backed by the static units field, so the value is shared by all instances; the
        /// constructor sets it to "mm".
        /// </summary>
        public static string Units
        {
            get { return units; }
            set { units = value; }
        }

        public static int AScanGrabDuration = 0;

        public static int scannerOrig;
        public static int currentPosition;
        public static float distanceMoved;
        public static int scanSpeed;

        public static int plotStartPos;
        public static int tileSize;
        public static DateTime timeStart;
        public static DateTime timeNow;
        private byte[] dataOut = new byte[1];

        public static int bufferWidth = 150;

        public static bool IdlePorts = true;

        public int profileLength;

        private static byte[] cmd;

        /// <summary>
        /// Binary semaphore; the constructor creates it empty and then releases it once, so the
        /// first WaitOne succeeds straight away.
        /// </summary>
        public static System.Threading.Semaphore decimateSemaphore;

        public static UnitType TimebaseUnits;
        public static UnitType GateOutputUnits;
        public static UnitType ImageXUnits;
        public static UnitType ImageYUnits;

        public static int lastPlotStartPos = 0;

        public enum UnitType
        {
            mm = 0,
            inch = 1,
            us = 2,
            samples = 3,
            MHz = 4
        };


        #region "Device Constants"

        /// <summary>
        /// Bit patterns written to ports A and E. The M-suffixed trigger and idle patterns are used
        /// when no motor controller is detected and the C-suffixed ones when it is; DataReady is
        /// added to the C idle pattern to strobe a byte to the controller.
        /// </summary>
        private static byte PortEIdle = 0x10;

        private static byte PortAIdleS = 0x40;
        private static byte PortAIdleM = 0x00;
        private static byte PortAIdleC = 0x20;

        private static byte TrigPulseS = 0x50;
        private static byte TrigPulseM = 0x10;
        private static byte TrigPulseC = 0x30;

        private static byte DataReady = 0x40;
        private static byte MuxRead = 0x20;
        private static byte MuxReset = 0x40;

        private static byte DAC_Load = 0x01;
        private static byte DAC_Clk = 0x02;
        private static byte DAC_Data = 0x04;

        private static byte SingleXtal = 0x08;

        private static byte ETriggerOff = 0x00;
        private static byte ETriggerOn = 0x02;

        private static byte FIFOReset = 0x10;
        #endregion

        #region "ADC Constants"
        /// <summary>
        /// Port D select codes for the counter and ADC registers. Every use ORs CurrentADCChan into
        /// the code, so the chosen ADC channel bits travel with each register access.
        /// </summary>
        private static byte PortDIdle = 0x9C;
        private static byte XLowRead = 0x9B;
        private static byte XHighRead = 0x99;
        private static byte YLowRead = 0x9A;
        private static byte YHighRead = 0x98;
        private static byte ADCLowRead = 0x1E;
        private static byte ADCHighRead = 0x1C;
        private static byte ResetX = 0x94;
        private static byte ResetY = 0x8C;

        private static byte ADC_Chan_0 = 0x00;
        private static byte ADC_Chan_1 = 0x40;
        private static byte ADC_Chan_2 = 0x20;
        private static byte ADC_Chan_3 = 0x60;
        #endregion

        /// <summary>
        /// Port direction masks that Initialise programs. ALLIN and ALLOUT flip port C between
        /// reading data and driving a byte during the controller handshake.
        /// </summary>
        private static byte DIRA = 0x7F;
        private static byte DIRB = 0x00;
        private static byte DIRC = 0x00;
        private static byte DIRD = 0xFF;
        private static byte DIRE = 0x3E;

        private static byte ALLIN = 0x00;
        private static byte ALLOUT = 0xFF;

        #region "Data Buffers"
        /// <summary>
        /// 40,000,000-byte capture store allocated once by the constructor; LoadBScan fills only
        /// its first 20,000,000 bytes.
        /// </summary>
        public static byte[] sectorScanData;
        public static bool[] filled_tick;
        public static int[] positionsRead;
        #endregion

        #region "BScanControl"

        public static bool usingTextures = true;
        public static Microsoft.DirectX.Direct3D.VertexBuffer vBuffer = null;
        public static Microsoft.DirectX.Direct3D.Device device = null;
        public static Microsoft.DirectX.Direct3D.Texture[] gridTex = null;

        private static byte[] cmdFT = new byte[2];
        #endregion

        #region "ADC Control"
        /// <summary>
        /// Channel bits ORed into every port D code; changed only through the ADCChan setter.
        /// </summary>
        public static byte CurrentADCChan = ADC_Chan_0;

        /// <summary>
        /// Polled by the handshake wait loops, which return early once it is true;
        /// ReadZScanInterfaceInst clears it before it starts.
        /// </summary>
        public static bool Abort_Current_Operation = false;

        #endregion
        bool CheckUSBConnection = false;


        /// <summary>
        /// Resets the shared static state, so each new instance reinitialises values that other
        /// instances also see.
        /// </summary>
        public SectorScanControl()
        {
            // Created with a count of 0 and a maximum of 1, then released once, so it starts
            // available for exactly one holder.
            decimateSemaphore = new System.Threading.Semaphore(0, 1);
            decimateSemaphore.Release();

            positionsRead = new int[bufferWidth];
            for (int g = 0; g < bufferWidth; g++)
            {
                positionsRead[g] = 0;
            }
            
            initialised = false;
            receiverList = new ReceiverList<Receiver>();
            scanControlList = new System.Collections.ArrayList();
            // Runs CalculateAScanSamples while range is still 0: 5960 / 0.0 is positive infinity,
            // so the sample count becomes 0 and the buffer size one 512-byte block, before
            // AScanLength is set to 2048 below.
            MaterialVelocity = 5960;
            units = "mm";
            TimebaseUnits = UnitType.mm;
            GateOutputUnits = UnitType.mm;
            ImageXUnits = UnitType.mm;
            ImageYUnits = UnitType.mm;
            TimebaseUnits = UnitType.mm;
            GateOutputUnits = UnitType.mm;
            ImageXUnits = UnitType.mm;
            ImageYUnits = UnitType.mm;
            // The AScanLength setter raises OnRangeChange if the value differs and a handler is
            // subscribed.
            AScanLength = 2048;
            cmd = new byte[1];
            sweeping_and_capturing = false;
         
            // With range still 0 this evaluates to 0: materialVelocity / range is positive
            // infinity and SampleRate divided by infinity is 0.
            currentDatalength = (int)Math.Ceiling((SampleRate / (materialVelocity / range)));

            sectorScanData = new byte[40000000];
            filled_tick = new bool[bufferWidth];
            for (int f = 0; f < 10000; f++)
            {
                decimatedScanData[f] = new int[profileLength];
            }

            // Creates and opens the device if needed and runs Initialise, so a new instance leaves
            // the hardware programmed when a device is present.
            OnUSBConnectionChanged();//check for USB device

            // Only the first instance registers itself as the shared instance used by
            // ReadZScanInterface.
            if (SSC == null)
                SSC = this;
        }

        /// <summary>
        /// Never returns; it recalculates the buffer size from the receiver list in a tight loop
        /// and blocks the calling thread.
        /// </summary>
        public void Run()
        {
            while (true)
            {
                UpdateReceivers();
            }
        }

        public void Run_cursor()
        {


        }

        #region "Initialisation"
        private static bool motor_controller_connected;
        private static bool sweeping_and_capturing;
        private static bool initialised;
        /// <summary>
        /// Reads IsOpen on the shared handle each time, so it reflects the current open state.
        /// </summary>
        private static bool usb_connected {get{return m_quickusb.IsOpen;}}

        /// <summary>
        /// Reconciles the handle with the hardware. Before initialisation, a missing or closed
        /// handle triggers a connection check; after it, only the device capabilities are
        /// refreshed. The final FindDevices test closes the handle and clears the initialised flag
        /// whenever it returns an empty string.
        /// </summary>
        public void OnUSBConnectionChanged()
        {
                if (!initialised)
                {
                    if (m_quickusb != null)
                    { if (!m_quickusb.IsOpen) { CheckUSBConnection = true; } }
                    else
                    {
                        CheckUSBConnection = true;
                    }
                }
                else
                {
                    GetDeviceCaps();
                }
                // Once set, CheckUSBConnection is not cleared anywhere in this class, so later
                // calls repeat this branch.
                if (CheckUSBConnection)
                {
                    if(m_quickusb == null)
                    {
                        m_quickusb = new CSQuickUsb();
                    }
                    if (!m_quickusb.IsOpen)
                    {
                        // Opens the device named by FindDevices and programs it; Initialise
                        // returns false without touching hardware if the open did not succeed.
                        m_quickusb.Open(m_quickusb.FindDevices());
                        Initialise();
                    }
                    else
                    {
                        // An open handle plus an empty string from FindDevices means the handle is
                        // closed here, and the power flag is cleared in either case.
                        if(m_quickusb.FindDevices() == "")
                        {
                            m_quickusb.Close();
                        }
                        PowerIsOn = false;
                    }
                }

                // After the handle is closed, Initialise finds no connection and runs
                // GetDeviceCaps, which clears the motor controller and power flags.
                if(m_quickusb.FindDevices() == "")
                {
                    m_quickusb.Close();
                    initialised = false;
                    Initialise();
                }
        }
        

        public static int currentDatalength;
        public static int AScanBufferSize;
        private static bool PowerIsOn;

        public bool isInitialised()
        {
            return initialised;
        }

        public bool isPowered()
        {
            return DigitiserPowered();
        }

        /// <summary>
        /// Programs the device once per connection. Already initialised: returns true without
        /// touching hardware. Not connected: returns false after clearing the probe flags.
        /// </summary>
        public bool Initialise()
        {
            byte[] cmd = new byte[5];

            if (!initialised)
            {
                if (UsbConnected)
                {
                    cmd[0] = PortEIdle;
                    cmd[1] = PortEIdle;
                    cmd[2] = 0;
                    cmd[3] = 0;
                    cmd[4] = PortEIdle;
                    m_quickusb.WritePort(Port.E, cmd, 5);
                    // Writes fixed values into device settings 1 to 5; GetAScan_Working_but_slow
                    // later sets setting 3 back to the same value after each read.
                    m_quickusb.WriteSetting(1, 0x0000);
                    m_quickusb.WriteSetting(2, 0xC000);
                    m_quickusb.WriteSetting(3, 0x0050);
                    m_quickusb.WriteSetting(4, 0x0000);
                    m_quickusb.WriteSetting(5, 0x8012);
                    m_quickusb.WritePortDir(Port.A, DIRA);
                    m_quickusb.WritePortDir(Port.B, DIRB);
                    m_quickusb.WritePortDir(Port.C, DIRC);
                    m_quickusb.WritePortDir(Port.D, DIRD);
                    m_quickusb.WritePortDir(Port.E, DIRE);
                    // Shifts an index of 0 into the gain DAC.
                    Gain = 0;
                    // initialised is still false here, so GetDeviceCaps takes its probing branch:
                    // it counts channels, detects the controller, fires once and reads the mux
                    // channel.
                    GetDeviceCaps();

                    // motor_controller_connected was set during GetDeviceCaps by
                    // Maximum_Mux_Channel, which only runs when the digitiser reports power.
                    if (motor_controller_connected)
                    {
                        SendCommand(16, 0, 0);
                        SendCommand(17, 0, 255);
                        ResetMotorController();
                    }

                    initialised = true;
                    return true;
                }
                else
                {
                    initialised = false;
                    GetDeviceCaps();
                    return false;
                }
            }
            else
            {
                initialised = true;
                return true;

            }
        }

        /// <summary>
        /// The uninitialised branch also fires the transmitter and reads the mux channel after
        /// probing. When not connected it clears both flags without touching the device.
        /// </summary>
        public void GetDeviceCaps()
        {
            if (!initialised)
            {
                if (UsbConnected)
                {
                    if (DigitiserPowered())
                    {
                        MaxChannels = Maximum_Mux_Channel();
                        PowerIsOn = true;
                    }
                    else
                        PowerIsOn = false;

                    FireTransmitter();
                    GetMuxChannel();
                }
                else
                {
                    motor_controller_connected = false;
                    PowerIsOn = false;
                }
            }
            else
            {
                if (DigitiserPowered())
                {
                    MaxChannels = Maximum_Mux_Channel();
                    PowerIsOn = true;
                }
                else
                    PowerIsOn = false;
            }
        }

        /// <summary>
        /// Reports power from bit 7 of port A; returns false when the handle is closed.
        /// </summary>
        public bool DigitiserPowered()
        {
            if (UsbConnected)
            {
                byte[] cmd = new byte[1];
                byte[] data = new byte[1];
                m_quickusb.ReadPort(Port.A, out data, 1);
                if ((data[0] & 0x80) == 0)
                {
                    return false;
                }
                else
                    return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Probes for the controller and sets the static motor_controller_connected flag as a side
        /// effect, so FireTransmitter, GetMuxChannel and MuxChannelReset switch behaviour after any
        /// call.
        /// </summary>
        public bool MotorControllerConnected()
        {
            if (UsbConnected)
            {
                byte[] cmd = new byte[1];
                byte[] data = new byte[1];

                cmd[0] = 0x00;
                m_quickusb.WritePort(Port.A, cmd, 1);
                // Port A gets a different direction mask for the read, so the bit tested below is
                // read as an input.
                m_quickusb.WritePortDir(Port.A, 0x5C);

                m_quickusb.ReadPort(Port.A, out data, 1);

                if ((data[0] & 0x20) == 0)
                {
                    motor_controller_connected = false;
                    cmd[0] = PortAIdleM;
                }
                else
                {
                    motor_controller_connected = true;
                    cmd[0] = PortAIdleC;
                }

                // Restores the normal direction and writes the idle pattern matching the result.
                m_quickusb.WritePortDir(Port.A, DIRA);
                m_quickusb.WritePort(Port.A, cmd, 1);

                return motor_controller_connected;
            }
            else
            {
                motor_controller_connected = false;
                return motor_controller_connected;
            }
        }

        /// <summary>
        /// Without a controller it resets both encoders and the mux, then fires repeatedly, keeping
        /// the highest channel seen while the reported channel keeps rising. With a controller it
        /// fires until the channel reads 0 and returns 3.
        /// </summary>
        public int Maximum_Mux_Channel()
        {
            if (UsbConnected)
            {
                byte[] cmd = new byte[1];
                byte[] data = new byte[1];
                int i;
                int MaxChans;
                i = -1;
                MaxChans = 0;

                if (!MotorControllerConnected())
                {
                    if (!ResetDriveEnc())
                    {
                        MessageBox.Show("Encoder Not Reset");
                    }
                    ResetSweepEnc();

                    MuxChannelReset();

                    // Trace: MaxChans -1, reads 0; then 0, reads 1; 1 reads 2; 2 reads 3; 3 reads
                    // 0, which is not greater, so 3 is returned. A reading capped at MaxChannels
                    // also stops the loop.
                    while (MaxChans != i)
                    {
                        MaxChans = i;
                        FireTransmitter();
                        m_quickusb.WritePortDir(Port.C, ALLOUT);
                        cmd = new byte[1];
                        cmd[0] = 0;
                        m_quickusb.WritePort(Port.C, cmd, 1);
                        m_quickusb.WritePortDir(Port.C, ALLIN);
                        i = GetMuxChannel();
                        if (!(i > MaxChans))
                            break;
                    } //while maxchans<>i

                    return MaxChans;
                }

                // With a controller, GetMuxChannel returns 0 unless sweeping and capturing, so
                // this loop can exit without firing.
                while (GetMuxChannel() != 0)
                {
                    FireTransmitter();
                }

                MaxChans = 3;

                return MaxChans;

            }
            else
                return 0; 
        } // function Maximum_Mux_Channel


        /// <summary>
        /// Selects the ADC low-read code on port D, then writes a trigger pulse and the idle
        /// pattern to port A in one two-byte write; the pair chosen depends on whether a controller
        /// is attached.
        /// </summary>
        public static void FireTransmitter()
        {
            cmdFT = new byte[2];
            cmdFT[0] = (byte)(ADCLowRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmdFT, 1);

            if (motor_controller_connected)
            {
                cmdFT[0] = TrigPulseC;
                cmdFT[1] = PortAIdleC;
                m_quickusb.WritePort(Port.A, cmdFT, 2);
            }
            else
            {
                cmdFT[0] = TrigPulseM;
                cmdFT[1] = PortAIdleM;
                m_quickusb.WritePort(Port.A, cmdFT, 2);

            }
        }

        #endregion

        #region "ASCAN"

        /// <summary>
        /// Values 0 to 3 select the matching channel bits; any other value selects channel 0, while
        /// the getter still returns the raw value stored.
        /// </summary>
        public static int ADCChan
        {
            get { return adcchan; }
            set
            {
                adcchan = value;
                switch (adcchan)
                {
                    case 0:
                        CurrentADCChan = ADC_Chan_0;
                        break;
                    case 1:
                        CurrentADCChan = ADC_Chan_1;
                        break;
                    case 2:
                        CurrentADCChan = ADC_Chan_2;
                        break;
                    case 3:
                        CurrentADCChan = ADC_Chan_3;
                        break;

                    default:
                        CurrentADCChan = ADC_Chan_0;
                        break;
                }
            }
        }

        private static byte[] captureBuffer;
        /// <summary>
        /// Sizes captureBuffer to numberOfCaptures × aScanLength bytes; GetAScan reads
        /// captureBuffer.Length, so this must run before it.
        /// </summary>
        public void SetBufferSize(uint numberOfCaptures, uint delayUT, uint aScanLength)
        {
            captureBuffer = new byte[numberOfCaptures * aScanLength];
        }


        private byte[] ascan_TMP;
        private int Delay_Temp;

        private bool IsHalfFull = false;
        private int BytesToRead;
        /// <summary>
        /// Always returns 2048 bytes. It reads 2048 + delay bytes and drops the first delay bytes;
        /// for example, a delay of 100 reads 2148 bytes and copies bytes 100 to 2147. The FIFO is
        /// cleared after every read.
        /// </summary>
        public bool GetAScan(ref byte[] ascan, out uint ascanSize, out int delayOut)
        {
            ascanSize = 2048;
            Delay_Temp = delay;
            delayOut = delay;
            BytesToRead = (int)ascanSize + Delay_Temp;

            if (UsbConnected)
            {
                if (ascan == null)
                {
                    ascan = new byte[ascanSize];
                }

                if(ascan.Length != ascanSize)
                {
                    ascan = new byte[ascanSize];
                }

                // Grows captureBuffer to at least one A-scan; the buffer must already exist
                // because its Length is read here.
                if(captureBuffer.Length < ascanSize)
                {
                    captureBuffer = new byte[ascanSize];
                }

                ascan_TMP = new byte[BytesToRead];

                if (!externalTrigger)
                {
                    // ascan_TMP is freshly zeroed, so the loop runs at least once and repeats,
                    // firing a new shot each time, until the second byte of a read is non-zero.
                    while (ascan_TMP[1] == 0)
                    {
                        m_quickusb.WriteSetting(3, 0x00EA);
                        m_quickusb.Read(ref ascan_TMP, (uint)BytesToRead);
                        ClearAscan();
                        Array.Copy(ascan_TMP, Delay_Temp, ascan, 0, ascanSize);
                        FireTransmitter();
                    }
                }
                else
                {
                    IsHalfFull = false;
                    IsEmpty = true;
                    // External trigger: waits for bit 7 of port E to read 0, then reads a single
                    // block without firing.
                    while (!IsHalfFull)
                    {
                        m_quickusb.ReadPort(Port.E, out dataOut, 1);
                        IsHalfFull = !Utilities.GetBit(dataOut[0], 7);
                    }
                    m_quickusb.Read(ref ascan_TMP, (uint)BytesToRead);
                    ClearAscan();
                    Array.Copy(ascan_TMP, Delay_Temp, ascan, 0, ascanSize);

                    AScanLoopCount++;
                    // The step grows with the loop count: with 2048-byte scans the pointer goes
                    // 2048, 6144, 12288, and it resets to 0 with the count once it reaches
                    // captureBuffer.Length.
                    BufferPointer += ascanSize * AScanLoopCount;
                    if(BufferPointer >= captureBuffer.Length)
                    {
                        AScanLoopCount = 0;
                        BufferPointer = 0;
                    }
                }
                return true;
            }
            else
            {
                ascan = null;
                ascanSize = 0;
                return false;
            }
        }

        bool IsEmpty = true;

        private long BufferPointer;
        private int AScanLoopCount;

        /// <summary>
        /// Reads straight into caller memory, which must hold at least ascanSize bytes and no fewer
        /// than two. With an internal trigger it repeats read, clear and fire until data[1] is
        /// non-zero; with an external trigger it reads once after the FIFO bit is seen.
        /// </summary>
        public unsafe bool GetAScanAsync(byte* data, uint ascanSize)
        {
            if (UsbConnected)
            {
                if (!externalTrigger)
                {
                    data[1] = 0;
                    m_quickusb.WriteSetting(3, 0x00EA);
                    while (data[1] == 0)
                    {
                        m_quickusb.ReadDataAsync(data, (int)ascanSize);
                        ClearAscan();
                        FireTransmitter();
                    }
                }
                else
                {
                    lock (new object())
                    {
                        data[1] = 0;
                        IsHalfFull = false;
                        IsEmpty = false;
                        byte[] fifoBuff = new byte[64];
                        // Port E is read 64 bytes at a time, and the wait ends as soon as any of
                        // them has bit 7 clear.
                        do
                        {
                            m_quickusb.ReadPort(Port.E, out fifoBuff, fifoBuff.Length);
                            for (int i = 0; i < fifoBuff.Length; i++)
                            {
                                IsHalfFull = !Utilities.GetBit(fifoBuff[i], 7);
                                if (IsHalfFull)
                                    break;
                            }
                        }
                        while (!IsHalfFull);
                        data[1] = 0;
                        m_quickusb.ReadDataAsync(data, (int)ascanSize);
                        m_quickusb.WritePort(Port.E, new byte[] {0x02,0x12},2);
                    }
                }

                return true;
            }
            else
            {
                ascanSize = 0;
                return false;
            }
        }

        /// <summary>
        /// Allocates new arrays on every call. After each read it sets setting 3 back to the value
        /// Initialise wrote, and it copies a block only when its second byte is non-zero and
        /// differs from the first.
        /// </summary>
        public bool GetAScan_Working_but_slow(ref byte[] ascan, out uint ascanSize)
        {
            if (UsbConnected)
            {
                ascanSize = 2048;
                Delay_Temp = delay;
                int BytesToRead = (int)ascanSize + Delay_Temp;

                ascan = new byte[ascanSize];
                ascan_TMP = new byte[BytesToRead];


                if (!externalTrigger)
                {
                    while (ascan[1] == 0)
                    {
                        m_quickusb.WriteSetting(3, 0x00EA); //054 - 234
                        m_quickusb.Read(ref ascan_TMP, (uint)BytesToRead);
                        m_quickusb.WriteSetting(3, 0x0050);

                        if (ascan_TMP[1] != 0 && ascan_TMP[0] != ascan_TMP[1])
                            Array.Copy(ascan_TMP, Delay_Temp, ascan, 0, ascanSize);
                        ClearAscan();
                        FireTransmitter();
                    }
                }
                else
                {
                    byte[] Fifozerocheck = new byte[1];
                    m_quickusb.ReadPort(Port.E, out Fifozerocheck, 1);
                    // In external mode it returns false at once when bit 7 of port E is set,
                    // rather than waiting.
                    if (Utilities.GetBit(Fifozerocheck[0], 7))
                    {
                        ascan = null;
                        ascanSize = 0;
                        return false;
                    }

                    m_quickusb.WriteSetting(3, 0x00EA); //054 - 234
                    m_quickusb.Read(ref ascan_TMP, (uint)BytesToRead);
                    m_quickusb.WriteSetting(3, 0x0050);


                    if (ascan_TMP[1] != 0 && ascan_TMP[0] != ascan_TMP[1])
                        Array.Copy(ascan_TMP, Delay_Temp, ascan, 0, ascanSize); 
                    ClearAscan();
                    return true;
                }
                if (ascan_TMP[0] == ascan_TMP[1])
                {
                    ascan = null;
                    ascanSize = 0;
                    return false;
                }
                else
                    return true;
            }
            else
            {
                ascan = null;
                ascanSize = 0;
                return false;
            }
        }
        private static int ascanLength;
        private static int numAScanSamples;
        public static int materialVelocity;
        public static double offset;
        private static string units;

        public static void GetAScanMultiplexed(out byte[] ascan)
        {
            ascan = new byte[1];
        }

        //Retrieves channel setting
        public static int GetMuxChannel()
        {
            // Returns the low three bits of port C, capped at MaxChannels; for example 0x0D gives
            // 5, or 3 when MaxChannels is 3. With a controller attached it reads only while
            // sweeping and capturing, otherwise returning 0.
            byte[] cmd, data;
            if (motor_controller_connected)
            {
                SweepingAndCapturing = sweeping_and_capturing;
                if (sweeping_and_capturing)
                {
                    cmd = new byte[1];
                    data = new byte[1];
                    m_quickusb.WritePortDir(Port.C, ALLIN);

                    cmd[0] = (byte)(PortAIdleC + DataReady);
                    m_quickusb.WritePort(Port.A, cmd, 1);

                    m_quickusb.ReadPort(Port.C, out data, 1);

                    cmd[0] = PortAIdleC;
                    m_quickusb.WritePort(Port.A, cmd, 1);

                    if ((data[0] & 7) < MaxChannels)
                        return (data[0] & 7);
                    else
                        return MaxChannels;
                }
                else
                    return 0;
            }

            byte[] cmd1 = new byte[1];
            byte[] data1 = new byte[1];
            m_quickusb.WritePortDir(Port.C, ALLIN);

            cmd1[0] = MuxRead;
            m_quickusb.WritePort(Port.A, cmd1, 1);

            m_quickusb.ReadPort(Port.C, out data1, 1);
            cmd1[0] = PortAIdleM;
            m_quickusb.WritePort(Port.A, cmd1, 1);

            if ((data1[0] & 7) < MaxChannels)
                return (data1[0] & 7);
            else
                return MaxChannels;
        }

        /// <summary>
        /// Has no effect when a controller is attached.
        /// </summary>
        public static void MuxChannelReset()
        {
            byte[] cmd = new byte[1];

            if (!motor_controller_connected)
            {
                cmd[0] = MuxReset;
                m_quickusb.WritePort(Port.A, cmd, 1);
            }
        }

        /// <summary>
        /// OnRangeChange is raised before the new value is stored, so a handler reading AScanLength
        /// still sees the old length.
        /// </summary>
        public static int AScanLength
        {
            get { return ascanLength; }
            set
            {
                if (value != ascanLength)
                {
                    if (OnRangeChange != null)
                        OnRangeChange.Invoke();
                }
                ascanLength = value;
            }
        }

        /// <summary>
        /// Derives range from the sample count: 2048 samples at 50,000,000 per second and a
        /// velocity of 5960 gives 2048 / 50e6 × 5960 ≈ 0.2441.
        /// </summary>
        public static int NumAScanSamples
        {
            get { return numAScanSamples; }
            set
            {
                numAScanSamples = value;
                range = numAScanSamples * (1d / SampleRate) * materialVelocity;
                CalculateAScanBufferSize();
            }
        }

        /// <summary>
        /// Computes ceil(SampleRate × range / velocity): with range 0.05 and velocity 5960, 5960 /
        /// 0.05 = 119200 and 50,000,000 / 119200 ≈ 419.46, so 420 samples.
        /// </summary>
        public static void CalculateAScanSamples()
        {
            numAScanSamples = (int)Math.Ceiling(SampleRate / (materialVelocity / range));
            CalculateAScanBufferSize();
        }
 
        /// <summary>
        /// Rounds samples plus delay up to whole 512-byte blocks and always adds one: 420 + 100 =
        /// 520 gives 520 / 512 = 1, plus 1 is 2, so 1024. An exact multiple such as 512 still gives
        /// 1024.
        /// </summary>
        public static void CalculateAScanBufferSize()
        {
            int BufferSet;
            BufferSet = (numAScanSamples + Delay) / 512;
            BufferSet++;
            if (BufferSet > 0)
                AScanLength = BufferSet * 512;

            AScanBufferSize = AScanLength;
            
        }

        /// <summary>
        /// Adds the receiver delay and two spare blocks: 420 + 0 + 115 = 535 gives 1 + 2 = 3
        /// blocks, so 1536. Unlike the other overload, it leaves AScanBufferSize unchanged.
        /// </summary>
        public static void CalculateAScanBufferSize(int channelDelay)
        {
            int BufferSet;
            BufferSet = (numAScanSamples + Delay + channelDelay) / 512;
            BufferSet+=2;
            
            if (BufferSet > 0)
                AScanLength = BufferSet * 512;

        }

        /// <summary>
        /// Instance property over a static field, so setting it through any instance changes the
        /// velocity for all of them and recalculates the sample count.
        /// </summary>
        public int MaterialVelocity
        {
            get { return materialVelocity; }
            set
            {
                materialVelocity = value;
                CalculateAScanSamples();
            }
        }

        public double Offset
        {
            get { return offset; }
            set
            {
                offset = value;
            }
        }

        private static int delay;

        /// <summary>
        /// Changing the delay recalculates the sample count and the buffer size.
        /// </summary>
        public static int Delay
        {
            get { return delay; }
            set
            {
                delay = value;
                CalculateAScanSamples();
            }
        }
        public static double range;

        /// <summary>
        /// The setter divides by 1000 but the getter returns the stored value, so setting 50 reads
        /// back as 0.05.
        /// </summary>
        public static double Range
        {
            get { return range; }
            set
            {
                range = value / 1000d;
                CalculateAScanSamples();
            }
        }
        private static double gain;

        /// <summary>
        /// Does nothing while the handle is closed, leaving gain unchanged. Otherwise it clocks a
        /// 10-bit index into the DAC through port A, most significant bit first, and then stores
        /// the value rounded down.
        /// </summary>
        public static double Gain
        {
            get { return gain; }
            set
            {
                if (usb_connected)
                {
                    int i, N;
                    int index = 0;
                    byte[] cmd = new byte[1];
                    byte B = 0;
                    B = PortAIdleC;
                    cmd[0] = B;
                    m_quickusb.WritePort(Port.A, cmd, 1);
                    m_quickusb.WritePortDir(Port.A, DIRA);

                    // Example: a value of 10 gives floor(45.7) = 45, which is sent as 0000101101;
                    // only the low 10 bits are sent, so any index above 1023 loses its upper bits.
                    index = (int)Math.Floor(4.57 * value);

                    cmd[0] = (byte)(B + DAC_Load);
                    m_quickusb.WritePort(Port.A, cmd, 1);

                    // Each bit is presented on DAC_Data and latched by raising and then dropping
                    // DAC_Clk while DAC_Load stays high; a 0 bit pulses the clock with the data
                    // line low.
                    for (i = 0x09; i >= 0; i--)
                    {
                        N = 1 << i;

                        if ((index & N) != 0)
                        {
                            cmd[0] = (byte)(B + DAC_Load + DAC_Data);
                            m_quickusb.WritePort(Port.A, cmd, 1);
                            cmd[0] = (byte)(B + DAC_Load + DAC_Data + DAC_Clk);
                            m_quickusb.WritePort(Port.A, cmd, 1);
                            cmd[0] = (byte)(B + DAC_Load + DAC_Data);
                            m_quickusb.WritePort(Port.A, cmd, 1);
                            cmd[0] = (byte)(B + DAC_Load);
                            m_quickusb.WritePort(Port.A, cmd, 1);
                        }
                        else
                        {
                            cmd[0] = (byte)(B + DAC_Load + DAC_Clk);
                            m_quickusb.WritePort(Port.A, cmd, 1);
                            cmd[0] = (byte)(B + DAC_Load);
                            m_quickusb.WritePort(Port.A, cmd, 1);
                        }
                    }

                    cmd[0] = B;
                    m_quickusb.WritePort(Port.A, cmd, 1);

                    gain = (int)Math.Floor(value);
                }
            }
        }

        #endregion

        #region "Multiplex_Support"

        /// <summary>
        /// Sets MaxChannels to 1 and sizes the A-scan buffer for the largest receiver delay plus
        /// half its filter order, truncated: a LocalDelay of 100 with FilterOrder 31 contributes
        /// 115.
        /// </summary>
        public void UpdateReceivers()
        {
            MaxChannels = 1;

            int maxLocalDelay = 0;
            int maxChannel = 0;
            foreach(Receiver r in receiverList)
            {
                if(r.LocalDelay > maxLocalDelay)
                {
                    maxLocalDelay = r.LocalDelay + (int)(r.FilterOrder / 2f);
                }

                if(r.Channel > maxChannel)
                {
                    maxChannel = r.Channel;
                }
            }

            CalculateAScanBufferSize(maxLocalDelay);
        }

        private int lastPos = 0;
        private int lastScanEncVal = 0;
        public bool Replaying = false;

        private int section = 0;

        #endregion

        #region "DDA"

        public static bool doingAmplitude = false;

        public static uint[,] data;
        private static int adcchan;
        public static System.Drawing.Point EncVals;
        #endregion

        #region "ZScan Control"

        public static float zPlaneCoordinate = 0;

        /// <summary>
        /// Shared instance used by the static ReadZScanInterface: the first instance constructed,
        /// or one created lazily if none exists yet.
        /// </summary>
        private static SectorScanControl SSC; 

        private static Microsoft.DirectX.Vector2[] rectangleVectors;
        private static Microsoft.DirectX.Vector2[] textureVectors;
        private static int vertexLoop = 0;
        
        /// <summary>
        /// Writes four pre-transformed vertices from vertexIndexStart in the order top-left,
        /// top-right, bottom-left, bottom-right, with texture corners from 0 to 1 and the offsets
        /// added to X and Y. The array needs at least vertexIndexStart + 4 entries.
        /// </summary>
        private static void setupSingleSurface(ref CustomVertex.TransformedTextured[] vertsSingleSurface, System.Drawing.RectangleF surfaceDescription, int vertexIndexStart, int OffsetX, int OffsetY)
        {
            rectangleVectors = new Vector2[4];
            textureVectors = new Vector2[4];

            rectangleVectors[0].X = surfaceDescription.X;
            rectangleVectors[0].Y = surfaceDescription.Y;

            textureVectors[0].X = 0.0f;
            textureVectors[0].Y = 0.0f;

            rectangleVectors[1].X = surfaceDescription.Right;
            rectangleVectors[1].Y = surfaceDescription.Y;

            textureVectors[1].X = 1.0f;
            textureVectors[1].Y = 0.0f;

            rectangleVectors[2].X = surfaceDescription.X;
            rectangleVectors[2].Y = (surfaceDescription.Y + surfaceDescription.Height);

            textureVectors[2].X = 0.0f;
            textureVectors[2].Y = 1.0f;

            rectangleVectors[3].X = surfaceDescription.Right;
            rectangleVectors[3].Y = (surfaceDescription.Y + surfaceDescription.Height);

            textureVectors[3].X = 1.0f;
            textureVectors[3].Y = 1.0f;

            for (vertexLoop = vertexIndexStart; vertexLoop < (vertexIndexStart + 4); vertexLoop++)
            {
                vertsSingleSurface[vertexLoop].X = rectangleVectors[vertexLoop - vertexIndexStart].X + OffsetX;
                vertsSingleSurface[vertexLoop].Y = rectangleVectors[vertexLoop - vertexIndexStart].Y + OffsetY;
                vertsSingleSurface[vertexLoop].Z = zPlaneCoordinate;
                vertsSingleSurface[vertexLoop].Tv = textureVectors[vertexLoop - vertexIndexStart].Y;
                vertsSingleSurface[vertexLoop].Tu = textureVectors[vertexLoop - vertexIndexStart].X;
                // Rhw of 1 with transformed vertices places them in screen coordinates without
                // further transformation.
                vertsSingleSurface[vertexLoop].Rhw = 1.0f;
            }
            rectangleVectors = null;
            textureVectors = null;
        }

        /// <summary>
        /// Reads the high byte, then the low byte, through port C and then returns port D to idle,
        /// or to the ADC low-read code when IdlePorts is false. Bytes 0x12 and 0x34 give 4660; the
        /// result lies in 0 to 65535.
        /// </summary>
        public static int ReadSweepEnc()
        {
            byte[] cmd = new byte[1];
            byte[] dataH, dataL;
            dataH = new byte[1];
            dataL = new byte[1];

                cmd[0] = (byte)(YHighRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
                m_quickusb.ReadPort(Port.C, out dataH, 1);

                cmd[0] = (byte)(YLowRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
                m_quickusb.ReadPort(Port.C, out dataL, 1);

                if (IdlePorts)
                {
                    cmd[0] = (byte)(PortDIdle | CurrentADCChan);
                    m_quickusb.WritePort(Port.D, cmd, 1);
                }
                else
                {
                    cmd[0] = (byte)(ADCLowRead | CurrentADCChan);
                    m_quickusb.WritePort(Port.D, cmd, 1);
                }
                return (int)dataL[0] + 256 * (int)dataH[0];

        }

        /// <summary>
        /// Writes the reset code and then the resting port D code in a single two-byte write;
        /// returns false without writing when the handle is closed.
        /// </summary>
        public static bool ResetSweepEnc()
        {
            byte[] cmd = new byte[2];
            if (usb_connected)
            {
                cmd[0] = (byte)(ResetY | CurrentADCChan);
                if (IdlePorts)
                    cmd[1] = (byte)(PortDIdle | CurrentADCChan);
                else
                    cmd[1] = (byte)(ADCLowRead | CurrentADCChan);

                m_quickusb.WritePort(Port.D, cmd, 2);
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Same reads as ReadSweepEnc, returned unassembled as [low, high].
        /// </summary>
        public static byte[] ReadSweepEncBytes()
        {
            byte[] cmd = new byte[1];
            byte[] dataH, dataL;
            dataH = new byte[1];
            dataL = new byte[1];

            byte[] dataByte = new byte[2];

            cmd[0] = (byte)(YHighRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataH, 1);

            cmd[0] = (byte)(YLowRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataL, 1);

            if (IdlePorts)
            {
                cmd[0] = (byte)(PortDIdle | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }
            else
            {

                cmd[0] = (byte)(ADCLowRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }

            dataByte[0] = dataL[0];
            dataByte[1] = dataH[0];

            return dataByte;
        }

        /// <summary>
        /// Drive-axis counterpart of ReadSweepEnc, using the X codes with the same high-then-low
        /// order and port D restore.
        /// </summary>
        public static int ReadDriveEnc()
        {

            byte[] cmd = new byte[1];
            byte[] dataH, dataL;
            dataH = new byte[1];
            dataL = new byte[1];

            cmd[0] = (byte)(XHighRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataH, 1);

            cmd[0] = (byte)(XLowRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataL, 1);

            if (IdlePorts)
            {
                cmd[0] = (byte)(PortDIdle | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }
            else
            {
                cmd[0] = (byte)(ADCLowRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }

            return ((int)dataL[0] + 256 * (int)dataH[0]);

        }

        public static bool ResetDriveEnc()
        {
            byte[] cmd = new byte[2];
            if (usb_connected)
            {
                cmd[0] = (byte)(ResetX | CurrentADCChan);
                if (IdlePorts)
                    cmd[1] = (byte)(PortDIdle | CurrentADCChan);
                else
                    cmd[1] = (byte)(ADCLowRead | CurrentADCChan);

                m_quickusb.WritePort(Port.D, cmd, 2);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// byte[0] = low byte
        /// byte[1] = high byte
        /// </summary>
        /// <returns></returns>
        public static byte[] ReadDriveEncBytes()
        {
            byte[] cmd = new byte[1];
            byte[] dataH, dataL;
            dataH = new byte[1];
            dataL = new byte[1];
            byte[] dataByte = new byte[2];

            cmd[0] = (byte)(XHighRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataH, 1);

            cmd[0] = (byte)(XLowRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataL, 1);

            if (IdlePorts)
            {
                cmd[0] = (byte)(PortDIdle | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }
            else
            {
                cmd[0] = (byte)(ADCLowRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }

            dataByte[0] = dataL[0];
            dataByte[1] = dataH[0];

            return dataByte;


        }

        /// <summary>
        /// Sends the bitwise AND of both reset codes, 0x84, with the channel bits, followed by the
        /// resting code.
        /// </summary>
        public static bool ResetZScan()
        {
            byte[] cmd = new byte[2];
            if (usb_connected)
            {
                cmd[0] = (byte)((ResetX & ResetY) | CurrentADCChan);
                if (IdlePorts)
                    cmd[1] = (byte)(PortDIdle | CurrentADCChan);
                else
                    cmd[1] = (byte)(ADCLowRead | CurrentADCChan);

                m_quickusb.WritePort(Port.D, cmd, 2);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Reads Y high, X high, Y low and X low, in that order, then assembles each axis as low +
        /// 256 × high. Port D is idled only when IdlePorts is true; otherwise it is left on the
        /// last select code.
        /// </summary>
        public static System.Drawing.Point ReadZScan()
        {
            Point p = new Point();
            byte[] cmd = new byte[1];
            byte[] upperY;
            byte[] lowerY = new byte[1];
            byte[] upperX;
            byte[] lowerX = new byte[1];

                cmd[0] = (byte)(YHighRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
                m_quickusb.ReadPort(Port.C, out upperY, 1);

                cmd[0] = (byte)(XHighRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
                m_quickusb.ReadPort(Port.C, out upperX, 1);

                cmd[0] = (byte)(YLowRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
                m_quickusb.ReadPort(Port.C, out lowerY, 1);

                cmd[0] = (byte)(XLowRead | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
                m_quickusb.ReadPort(Port.C, out lowerX, 1);

                if (IdlePorts)
                {
                    cmd[0] = (byte)(PortDIdle | CurrentADCChan);
                    m_quickusb.WritePort(Port.D, cmd, 1);
                }

                p.X = (int)lowerX[0] + 256 * (int)upperX[0];
                p.Y = (int)lowerY[0] + 256 * (int)upperY[0];

                return p;
        }

        /// <summary>
        /// Pulses port A to 0 and then back to the controller idle pattern.
        /// </summary>
        public static void ResetZScanInterface()
        {
            if (usb_connected)
            {
                byte[] cmd = new byte[1];
                m_quickusb.WritePortDir(Port.A, DIRA);
                cmd[0] = 0;
                m_quickusb.WritePort(Port.A, cmd, 1);
                cmd[0] = PortAIdleC;
                m_quickusb.WritePort(Port.A, cmd, 1);
            }
        }

        /// <summary>
        /// Static entry point that creates an instance on first use; that constructor also
        /// reinitialises the shared state.
        /// </summary>
        public static System.Drawing.Point ReadZScanInterface(int Command)
        {
            if (SSC == null)
                SSC = new SectorScanControl();
            return SSC.ReadZScanInterfaceInst(Command);
        }

        /// <summary>
        /// Sends Command once with the full handshake, then reads two signed 16-bit values, X then
        /// Y. It returns (0,0), or a point with only X filled, if the connection drops or
        /// Abort_Current_Operation is set while it waits.
        /// </summary>
        private System.Drawing.Point ReadZScanInterfaceInst(int Command)
        {
            Abort_Current_Operation = false;
            System.Drawing.Point p = new System.Drawing.Point(0, 0);
            if (usb_connected)
            {
                byte[] cmd = new byte[1];
                byte[] cmd2 = new byte[1];
                byte[] cmd3 = new byte[1];
                byte[] data = new byte[1];
                byte[] tmp = new byte[2];

                cmd3[0] = (byte)(PortDIdle | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd3, 1);

                m_quickusb.WritePortDir(Port.A, DIRA);
                
                // Only the first pass sends the command; the second pass just reads the next two
                // bytes.
                for (int i = 1; i <= 2; i++)
                {
                    if (i == 1)
                    {
                        m_quickusb.WritePortDir(Port.C, ALLOUT);
                        cmd3[0] = (byte)(Command);
                        m_quickusb.WritePort(Port.C, cmd3, 1);
                        cmd3[0] = (byte)(PortAIdleC + DataReady);
                        m_quickusb.WritePort(Port.A, cmd3, 1);
                        do
                        {
                            Application.DoEvents();
                            if (!usb_connected | Abort_Current_Operation)
                            {
                                return p;
                            }
                            m_quickusb.ReadPort(Port.E, out cmd3, 1);
                        }
                        while ((cmd3[0] & 0x01) != 0x01);

                        cmd3[0] = PortAIdleC;
                        m_quickusb.WritePort(Port.A, cmd3, 1);
                        m_quickusb.WritePortDir(Port.C, ALLIN);
                        do
                        {
                            Application.DoEvents();
                            if (!usb_connected | Abort_Current_Operation)
                            {
                                return p;
                            }
                            m_quickusb.ReadPort(Port.E, out cmd3, 1);
                        }
                        while ((cmd3[0] & 0x01) == 0x01);
                    }

                     // Each byte is fetched by raising DataReady, reading port C and dropping the
                     // strobe; the first byte goes into tmp[1] and the second into tmp[0].
                     cmd3[0] = (byte)(PortAIdleC + DataReady);
                    m_quickusb.WritePort(Port.A, cmd3, 1);
                    m_quickusb.ReadPort(Port.C, out cmd, 1);
                    tmp[1] = cmd[0];

                    cmd3[0] = PortAIdleC;
                    m_quickusb.WritePort(Port.A, cmd3, 1);
                    cmd3[0] = (byte)(PortAIdleC + DataReady);
                    m_quickusb.WritePort(Port.A, cmd3, 1);
                    m_quickusb.ReadPort(Port.C, out cmd2, 1);
                    tmp[0] = cmd2[0];

                    cmd3[0] = PortAIdleC;
                    m_quickusb.WritePort(Port.A, cmd3, 1);
                    switch (i)
                    {
                        case 1:
                            // On a little-endian machine tmp[0] is the low byte, so bytes 0xFF
                            // then 0x38 give 0xFF38, which is -200.
                            p.X = (int)BitConverter.ToInt16(tmp, 0);
                            break;

                        case 2:
                            p.Y = (int)BitConverter.ToInt16(tmp, 0);
                            break;

                        case 3:
                            EncVals.X = (int)BitConverter.ToInt16(tmp, 0);
                            break;

                        case 4:
                            EncVals.Y = (int)BitConverter.ToInt16(tmp, 0);
                            break;
                    }//switch
                }//for
            }
            return p;
        }

        /// <summary>
        /// Waits for bit 0 of port E to be set, pumping window messages; returns early on
        /// disconnect or abort. Reuses the shared static cmd buffer.
        /// </summary>
        public static void WaitForACK()
        {
            do
            {
                Application.DoEvents();
                if (!usb_connected | Abort_Current_Operation)
                {
                    return;
                }
                m_quickusb.ReadPort(Port.E, out cmd, 1);
            }
            while ((cmd[0] & 0x01) != 0x01);
        }


        public static void WaitForNack()
        {
            do
            {
                Application.DoEvents();
                if (!usb_connected | Abort_Current_Operation)
                {
                    return;
                }
                m_quickusb.ReadPort(Port.E, out cmd, 1);
            }
            while ((cmd[0] & 0x01) == 0x01);
        }

        /// <summary>
        /// Assumes port C is already an output, as SendCommand(byte) leaves it, and that the static
        /// cmd buffer holds at least one byte.
        /// </summary>
        public static void SendByte(byte B)
        {
            cmd[0] = B;
            m_quickusb.WritePort(Port.C, cmd, 1);

            cmd[0] = (byte)(PortAIdleC + DataReady);
            m_quickusb.WritePort(Port.A, cmd, 1);

            WaitForACK();

            cmd[0] = PortAIdleC;
            m_quickusb.WritePort(Port.A, cmd, 1);

            WaitForNack();
        }

        /// <summary>
        /// Leaves port C as an output so that SendByte can follow without changing its direction.
        /// </summary>
        public static void SendCommand(byte C)
        {
            byte[] cmd = new byte[1];

            m_quickusb.WritePortDir(Port.A, DIRA);
            m_quickusb.WritePortDir(Port.C, ALLOUT);

            cmd[0] = C;
            m_quickusb.WritePort(Port.C, cmd, 1);

            cmd[0] = (byte)(PortAIdleC + DataReady);
            m_quickusb.WritePort(Port.A, cmd, 1);

            WaitForACK();

            cmd[0] = PortAIdleC;
            m_quickusb.WritePort(Port.A, cmd, 1);

            WaitForNack();
        }

        /// <summary>
        /// Sends the command byte and then the four bytes of K converted to a single-precision
        /// float, in BitConverter's byte order, so precision beyond float is lost.
        /// </summary>
        public static void SendDouble(double K, byte com)
        {
            byte[] cmd = new byte[4];
            byte[] m = BitConverter.GetBytes((float)K);

            SendCommand(com);
            SendByte(m[0]);
            SendByte(m[1]);
            SendByte(m[2]);
            SendByte(m[3]);

        }

        /// <summary>
        /// Sends the three calibration values in the order KL, KR, D, then returns port C to its
        /// default direction.
        /// </summary>
        public static void WriteZScanCalValues(System.Drawing.PointF K, double d)
        {
            SendDouble(K.X, Set_KL);
            SendDouble(K.Y, Set_KR);
            SendDouble(d, Set_D);
            if (usb_connected)
            {
                m_quickusb.WritePortDir(Port.C, DIRC);//set prot c as input
            }
        }

        /// <summary>
        /// Reads the ADC word as high then low through port C; port D is idled afterwards only when
        /// IdlePorts is true.
        /// </summary>
        public static int ReadADC()
        {
            byte[] cmd = new byte[1];
            byte[] dataH, dataL;
            dataH = new byte[1];
            dataL = new byte[1];

            cmd[0] = (byte)(ADCHighRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataH, 1);

            cmd[0] = (byte)(ADCLowRead | CurrentADCChan);
            m_quickusb.WritePort(Port.D, cmd, 1);
            m_quickusb.ReadPort(Port.C, out dataL, 1);

            if(IdlePorts)
            {
                cmd[0] = (byte)(PortDIdle | CurrentADCChan);
                m_quickusb.WritePort(Port.D, cmd, 1);
            }

            return (int)dataL[0] + 256*(int)dataH[0];

        }

        /// <summary>
        /// Sends a command byte followed by high and low bytes, each with the ACK/NACK handshake.
        /// Returns false if there is no connection or controller, or if the connection drops during
        /// the transfer; the inner wait loops stop when the handle closes.
        /// </summary>
        public static bool SendCommand(byte Command, byte Hibyte, byte Lowbyte)
        {
            if (usb_connected && motor_controller_connected)
            {
                byte[] cmd = new byte[1];

                m_quickusb.WritePortDir(Port.A, DIRA);
                m_quickusb.WritePortDir(Port.C, ALLOUT);

                cmd[0] = Command;
                m_quickusb.WritePort(Port.C, cmd, 1);

                cmd[0] = (byte)(PortAIdleC + DataReady);
                m_quickusb.WritePort(Port.A, cmd, 1);

                do
                {
                    if (!usb_connected)
                        break;
                    m_quickusb.ReadPort(Port.E, out cmd, 1);
                }
                while ((cmd[0] & 0x01) != 0x01);

                cmd[0] = PortAIdleC;
                m_quickusb.WritePort(Port.A, cmd, 1);

                do
                {
                    if(!usb_connected)
                        break;
                    m_quickusb.ReadPort(Port.E, out cmd, 1);
                }
                while ((cmd[0] & 0x01) == 0x01);

                cmd[0] = Hibyte;
                m_quickusb.WritePort(Port.C, cmd, 1);
                
                cmd[0] = (byte)(PortAIdleC + DataReady);
                m_quickusb.WritePort(Port.A, cmd, 1);

                do
                {
                    if (!usb_connected)
                        break;
                    m_quickusb.ReadPort(Port.E, out cmd, 1);
                }
                while ((cmd[0] & 0x01) != 0x01);

                cmd[0] = PortAIdleC;
                m_quickusb.WritePort(Port.A, cmd, 1);

                do
                {
                    if (!usb_connected)
                        break;
                    m_quickusb.ReadPort(Port.E, out cmd, 1);
                }
                while ((cmd[0] & 0x01) == 0x01);

                cmd[0] = Lowbyte;
                m_quickusb.WritePort(Port.C, cmd, 1);
                
                cmd[0] = (byte)(PortAIdleC + DataReady);
                m_quickusb.WritePort(Port.A, cmd, 1);

                do
                {
                    if (!usb_connected)
                        break;
                    m_quickusb.ReadPort(Port.E, out cmd, 1);
                }
                while ((cmd[0] & 0x01) != 0x01);

                cmd[0] = PortAIdleC;
                m_quickusb.WritePort(Port.A, cmd, 1);

                // The last wait keeps raising OnSweep while SweepingAndCapturing is true and pumps
                // messages, so handlers run until the controller clears bit 0.
                do
                 {
                     if (SweepingAndCapturing && OnSweep != null)
                         OnSweep.Invoke();

                     Application.DoEvents();
                     if (!usb_connected)
                         break;
                    m_quickusb.ReadPort(Port.E, out cmd, 1);
                 }
                 while ((cmd[0] & 0x01) == 0x01);

                if (!usb_connected)
                    return false;

                m_quickusb.WritePortDir(Port.C, DIRC);//set prot c as input

                return true;

            }
            else
                return false;
        }

        /// <summary>
        /// Pulses port A low and back to the controller idle pattern after setting port A to
        /// output.
        /// </summary>
        public static bool ResetMotorController()
        {
            if (usb_connected)
            {
                byte[] cmd = new byte[1];

                m_quickusb.WritePortDir(Port.A, DIRA);//port a output

                cmd[0] = 0;
                m_quickusb.WritePort(Port.A, cmd, 1);
                cmd[0] = PortAIdleC;
                m_quickusb.WritePort(Port.A, cmd, 1);

                return true;
            }
            else
                return false;
        }

        public static void LoadBScan(string FileName)
        {
            // Reads up to 20,000,000 bytes into sectorScanData and clears the rest of that span.
            // The file must already exist.
            int SizeOfCapture = 20 * 1000 * 1000;
            FileStream fs = new FileStream(FileName, FileMode.Open);
            int BytesRead = 0;
            int n;
            // FileStream.Read may return fewer bytes than asked, so reading repeats until the span
            // is full or Read returns 0.
            while (BytesRead < SizeOfCapture && (n = fs.Read(sectorScanData, BytesRead, SizeOfCapture - BytesRead)) > 0)
                BytesRead += n;
            Array.Clear(sectorScanData, BytesRead, SizeOfCapture - BytesRead);
            fs.Close();
        }




        #endregion

        #region "Timebase Control"
        /// <summary>
        /// Read-modify-write of port E, so only the SingleXtal bit is passed to
        /// Bit_Operations.SetBits and the other bits are written back as read.
        /// </summary>
        public void SwitchCrystalMode(bool SingleCrystal)
        {
            if(UsbConnected)
            {
                byte[] cmd = new byte[1];
                m_quickusb.ReadPort(Port.E, out cmd, 1);
                cmd[0] = (byte)(Bit_Operations.SetBits(cmd[0], SingleXtal, SingleCrystal));
                m_quickusb.WritePort(Port.E, cmd, 1);
            }

        }

        /// <summary>
        /// Returns early when the mode already matches. externalTrigger changes only when the
        /// handle is open, so a call made while disconnected leaves the mode as it was. The FIFO is
        /// cleared after the switch.
        /// </summary>
        public void SwitchTriggerMode(bool ExtTrigger)
        {
            if (ExtTrigger == externalTrigger)
                return;

            if (UsbConnected)
            {
                byte[] cmd = new byte[1];
                m_quickusb.ReadPort(Port.E, out cmd, 1);
                if (ExtTrigger)
                {
                    cmd[0] = (byte)(Bit_Operations.SetBits(cmd[0], ETriggerOn, ExtTrigger));
                    externalTrigger = true;
                }
                else
                {
                    cmd[0] = (byte)(Bit_Operations.SetBits(cmd[0], ETriggerOn, ExtTrigger));
                    externalTrigger = false;
                }
                m_quickusb.WritePort(Port.E, cmd, 1);
                ClearAscan();
            }
        }

        /// <summary>
        /// Called after every A-scan read and after a trigger mode change, so no samples from an
        /// earlier shot remain in the FIFO.
        /// </summary>
        private void ClearAscan()
        {
            if (UsbConnected)
            {
                byte[] cmd = new byte[1];
                m_quickusb.ReadPort(Port.E, out cmd, 1);
                // Pulses the FIFO reset bit low then high by read-modify-write, leaving the other
                // port E bits as they were.
                cmd[0] = (byte)(Bit_Operations.SetBits(cmd[0], FIFOReset, false));
                m_quickusb.WritePort(Port.E, cmd, 1);
                cmd[0] = (byte)(Bit_Operations.SetBits(cmd[0], FIFOReset, true));
                m_quickusb.WritePort(Port.E, cmd, 1);
            }
        }

        #endregion

        #region "Draw Functions"

        /// <summary>
        /// Plots by stepping in fractions of a pixel, 1 / bitmap width per step (0.005 for a
        /// 200-pixel-wide bitmap), and skips points outside the bitmap. A non-vertical line is
        /// drawn only when X1 &lt; X2.
        /// </summary>
        private static void drawLine(int X1, int Y1, int X2, int Y2, Bitmap AscanImage, Color pixelColor)
        {
            int resolution = AscanImage.Width;
            float increment = 0;
            int newX = X1;
            int newY = Y1;
            float floatX;
            float floatY;
            increment = 0;

            float gradient = 0;
            floatX = (float)X1;
            floatY = (float)Y1;

            // The first pass uses an increment of 0, so the starting point is plotted before any
            // step is taken.
            if (X1 != X2)
            {
                while (newX < X2)
                {
                    gradient = (float)(Y2 - Y1) / (float)(X1 - X2);
                    floatX += increment;
                    floatY -= increment * gradient;
                    newX = (int)floatX;
                    newY = (int)floatY;
                    increment = 1.0f / resolution;
                    if ((newX < AscanImage.Width) && (newY < AscanImage.Height) && (newX > -1) && (newY > -1))
                        AscanImage.SetPixel(newX, newY, pixelColor);
                }//while
            }//if
            else  //if (X1 != X2)
            {
                // Vertical lines are normalised so Y runs upward from the smaller end; equal
                // endpoints draw nothing.
                if (Y2 < Y1)
                {
                    int a = Y1;
                    Y1 = Y2;
                    Y2 = a;
                    floatY = Y1;
                    newY = Y1;
                }//if Y2
                while (newY < Y2)
                {
                    floatY += increment;
                    newX = X1;
                    newY = (int)floatY;
                    increment = 1.0f / resolution;
                    if ((newX < AscanImage.Width) && (newY < AscanImage.Height) && (newX > -1) && (newY > -1))
                        AscanImage.SetPixel(newX, newY, pixelColor);
                }//while
            }// else if line is perfectly vertical
        }//draw_line

        #endregion

        ~SectorScanControl()
        {
        }
    }
}
