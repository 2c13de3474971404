namespace TALTEREX 
{
    /// <summary>
    /// class to implement timing out functions. Can be extended for more complex behaviour with additional
    /// enums for the ABORT_TYPE.
    /// </summary>
	class TimeOut
	{
        #region members
		public CancelType HowToTimeOut;
		public int TimeOutAt;
		private int TimeOutCount;
        #endregion


        /// <summary>
        /// Specify how to cancel. !Extra types of timeouts can be enumerated!
        /// </summary>
		public enum CancelType : int {CancelAll, CancelCScan};

        /// <summary>
        /// constructor method that takes count of cycles until it cancels
        /// </summary>
        /// <param name="TimeCycles"></param>
        /// <param name="TimeOutType"></param>
		public TimeOut(int TimeCycles, CancelType TimeOutType)
		{
			this.TimeOutAt = TimeCycles;
			this.HowToTimeOut = TimeOutType;
		}

        /// <summary>
        /// reset timeout counter
        /// </summary>
		public void Reset()
		{
			// Must be called to re-arm; past the limit, every further Increment fires the timeout
			// again.
			this.TimeOutCount =0;
		}

        /// <summary>
        /// Increment time count and call timeout if count is up.
        /// </summary>
        /// <returns>if timeout occurs</returns>
		public bool Increment()
		{
			this.TimeOutCount++;
			// Example: with TimeOutAt 3, the calls return false, false, then true on the third. A
			// TimeOutAt of 0 or less fires on the first call.
			if (TimeOutCount >= TimeOutAt)
			{
				this.InvokeTimeOut();
				return true;
			}
			return false;
		}

        /// <summary>
        /// Handles event behaviour based on perameter HowToTimeOut
        /// </summary>
		private void InvokeTimeOut()
		{
			switch (this.HowToTimeOut) 
			{
				// Both types clear the same flags and differ only in the log text.
				case CancelType.CancelAll:
					Common.GetDataFlag = false;
                    Common.DoScan = false;
                    Program.LogDebugLine.Invoke("Common.GetDataFlag InvokeTimeOut");
                    break;
				case CancelType.CancelCScan:
					Common.GetDataFlag = false;
                    Common.DoScan = false;
                    Program.LogDebugLine.Invoke("Common.GetDataFlag CancelCScan");
                    break;
			}
		}
	}
}
