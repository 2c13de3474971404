using System.Windows.Forms;

namespace TALTEREX.CustomCursors
{
    /// <summary>
    /// Cursors of the 3-D views.
    /// </summary>
    public class CursorTools
    {
        /// <summary>
        /// Shown while the right button rotates a 3-D view.
        /// </summary>
        public Cursor _3DCursor
        {
            get { return Cursors.SizeAll; }
        }
    }
}
