// Stand-in for the crawler's control box behind its FTDI USB link (FTDI_USB.SOLRITRABox): the
// device can't be had here. The box is always connected, and a power cycle is over at once.
namespace FTDI_USB
{
    public class SOLRITRABox
    {
        private volatile bool connected = true;

        public SOLRITRABox()
        {
        }

        public bool IsConnected
        {
            get { return connected; }
        }

        /// <summary>Power off and on again: the box is back up, and connected, at once.</summary>
        public void CyclePower()
        {
            connected = true;
        }

        public void Reconnect()
        {
            connected = true;
        }
    }
}
