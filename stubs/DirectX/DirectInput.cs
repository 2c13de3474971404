// Stands in for Managed DirectX 9 (plain stand-in, no input devices): DirectInput. No game
// controller is attached, so Manager.GetDevices lists none and the program uses its on-screen
// joystick; a device can't be created for a controller that isn't there.
using System;
using System.Collections;
using System.Threading;

namespace Microsoft.DirectX.DirectInput
{
    public enum DeviceClass { GameControl = 4 }

    [Flags]
    public enum EnumDevicesFlags { AttachedOnly = 1 }

    [Flags]
    public enum CooperativeLevelFlags { NonExclusive = 2, Background = 8 }

    [Flags]
    public enum DeviceObjectTypeFlags { Axis = 3 }

    public enum ParameterHow { ById = 2 }

    public enum DeviceDataFormat { Joystick = 1 }

    /// <summary>An attached input device as listed by Manager.GetDevices.</summary>
    public struct DeviceInstance
    {
        public Guid InstanceGuid { get; set; }
        public string ProductName { get; set; }
    }

    /// <summary>The devices found by an enumeration.</summary>
    public class DeviceList : IEnumerable
    {
        private readonly ArrayList devices = new ArrayList();

        public IEnumerator GetEnumerator()
        {
            return devices.GetEnumerator();
        }
    }

    public static class Manager
    {
        /// <summary>The attached devices of a class: there are none here.</summary>
        public static DeviceList GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
        {
            return new DeviceList();
        }
    }

    public struct InputRange
    {
        public int Min;
        public int Max;

        public InputRange(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }

    public struct DeviceObjectInstance
    {
        public int ObjectId { get; set; }
    }

    public class DeviceProperties
    {
        public bool AxisModeAbsolute { get; set; }

        public void SetRange(ParameterHow parameterHow, int obj, InputRange range) { }
    }

    public struct JoystickState
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public int Rx { get; set; }

        public byte[] GetButtons()
        {
            return new byte[128];
        }
    }

    /// <summary>An input device; only attached devices can be created, and none is attached.</summary>
    public class Device : IDisposable
    {
        public Device(Guid deviceGuid)
        {
            throw new DirectXException("DIERR_DEVICENOTREG: no input device " + deviceGuid + " is attached.");
        }

        public IEnumerable Objects
        {
            get { return new ArrayList(); }
        }

        public DeviceProperties Properties { get; } = new DeviceProperties();

        public JoystickState CurrentJoystickState
        {
            get { return new JoystickState(); }
        }

        public void SetDataFormat(DeviceDataFormat df) { }

        public void SetEventNotification(WaitHandle deviceEvent) { }

        public void SetCooperativeLevel(IntPtr hwnd, CooperativeLevelFlags flags) { }

        public void Acquire() { }

        public void Dispose() { }
    }
}
