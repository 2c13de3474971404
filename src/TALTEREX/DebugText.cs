using System;

using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace TALTEREX
{
    /// <summary>
    /// debugText has an empty body, so calls neither print nor inspect anything.
    /// </summary>
    class DebugText
    {
        /// <summary>
        /// Print text relating to a delegate.
        /// </summary>
        /// <param name="del"></param>
        /// <param name="args"></param>
        public static void debugText(Delegate del, String args)
        {
        }
    }
}
