using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.BL.Server
{
    /// <summary>
    /// Server Time data holder
    /// </summary>
    public class ServerTime
    {
        #region Properties

        /// <summary>
        /// Time and TimeInMillis are set independently; nothing here keeps them consistent.
        /// </summary>
        public DateTime Time { get; set; }
        public long TimeInMillis { get; set; }

        #endregion
    }
}
