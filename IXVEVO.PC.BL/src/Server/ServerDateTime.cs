/*
 * Gives the current time as the server sees it by keeping a fixed offset between the local clock
 * and the server clock. The offset is measured once at type initialization. If that fails, a
 * MinValue marker stays and the first read of Now measures again, letting that failure reach the
 * caller.
 */
#region Imports

using IXVEVO.PC.BL.LegacyApi;
using System;

#endregion

namespace IXVEVO.PC.BL.Server
{
    public static class ServerDateTime
    {
        private static TimeSpan _serverTimeDiff;

        static ServerDateTime()
        {
            _serverTimeDiff = TimeSpan.MinValue;

            try
            {
                IServerBL serverBl = BLRegistry.Resolve<IServerBL>();
                DateTime serverTime = serverBl.GetTime().Time;
                _serverTimeDiff = DateTime.Now - serverTime;
            }
            catch (Exception)
            {
                // ignore, will try lazy initialize when Now will be called

            }
        }

        /// <summary>
        /// Current time in respect of the same time of server
        /// </summary>
        public static DateTime Now
        {
            get
            {
                if (_serverTimeDiff == TimeSpan.MinValue)
                {
                    IServerBL serverBl = BLRegistry.Resolve<IServerBL>();
                    DateTime serverTime = serverBl.GetTime().Time;
                    _serverTimeDiff = DateTime.Now - serverTime;
                }

                // Local 12:00:05 against server 12:00:00 stores 5 seconds, so a later local
                // 12:10:05 reads as 12:10:00.
                return DateTime.Now - _serverTimeDiff;
            }
        }
    }
}
