/*
 * Power cycling is passed straight to the shared CommonDevices.RMSbox object; the class also
 * declares a lock object, a frequency field and the Windows performance-counter imports.
 */
using System.Xml.XPath;
using Microsoft.Win32;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Runtime.InteropServices;

namespace TALTEREX
{
    class CB_Procedures
    {
        private object _Lock_Power = new object();
        private long CPU_Frequency;

        /// <summary>
        /// Win32 high-resolution counter calls, which fill the ref argument with a tick count or
        /// ticks per second.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceCounter(ref long cycles);
        [DllImport("kernel32.dll")]
        private static extern short QueryPerformanceFrequency(ref long cycles);

        public void PowerCycle()
        {
            CommonDevices.RMSbox.CyclePower();           
        }
    }
}
