/*
 * Declares one instance method that takes a Type and has an empty body.
 */
using System;
using System.Windows.Forms;
using System.Runtime;

namespace TALTEREX
{
    class DisplayClassAtributes
    {
        public void DisplayClassAttributes(Type myType) {
         }
    }
}
