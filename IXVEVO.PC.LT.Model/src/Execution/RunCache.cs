/*
 * Holds the reservation, topology, load test and controller details of one run together with its
 * start time and reservation window. The constructor sets every value, and each can be replaced
 * later through its property. Nothing is validated or derived except IsCachable, which depends
 * only on the controller name.
 */
#region usings

using System;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LTOM.Model;

#endregion

namespace IXVEVO.PC.LT.Model.Execution
{
    public class RunCache
    {
        #region ctor

        /// <summary>
        /// Copies each argument into its field; resStartTime and resEndTime become
        /// ReservationStartTime and ReservationEndTime, and nothing checks that the window is
        /// ordered or contains startTime.
        /// </summary>
        public RunCache(int reservationId, int topologyId, int loadtestId, string loadTestName, string controllerName, DateTime startTime, DateTime resStartTime, DateTime resEndTime)
        {
            this._reservationId = reservationId;
            this._topologyId = topologyId;
            this._loadtestId = loadtestId;
            this._loadTestName = loadTestName;
            this._controllerName = controllerName;
            this._startTime = startTime;
            this._reservationStartTime = resStartTime;
            this._reservationEndTime = resEndTime;
        }
        #endregion

        #region Propertirs

        public int TopologyId
        {
            get
            {
                return _topologyId;
            }
            set
            {
                _topologyId = value;
            }
        }

        public int ReservationId
        {
            get
            {
                return _reservationId;
            }
            set
            {
                _reservationId = value;
            }
        }

        public int LoadtestId
        {
            get
            {
                return _loadtestId;
            }
            set
            {
                _loadtestId = value;
            }
        }

        public DateTime ReservationEndTime
        {
            get
            {
                return _reservationEndTime;
            }
            set
            {
                this._reservationEndTime = value;
            }
        }
        public DateTime ReservationStartTime
        {
            get
            {
                return _reservationStartTime;
            }
            set
            {
                this._reservationStartTime = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }
        public String ControllerName
        {
            get
            {
                return _controllerName;
            }
            set
            {
                _controllerName = value;
            }
        }

        public String LoadTestName
        {
            get
            {
                return _loadTestName;
            }
            set
            {
                _loadTestName = value;
            }
        }

        /// <summary>
        /// Computed on each read from ControllerName: null or empty gives false, so a cache built
        /// with controller name "ctrl-1" reports true, and setting ControllerName to null
        /// afterwards makes it report false.
        /// </summary>
        public Boolean IsCachable
        {
            get
            {
                return !String.IsNullOrEmpty(ControllerName);
            }
        }
        #endregion

        #region fields

        /// <summary>
        /// Backing fields for the properties; each holds exactly what the constructor or a setter
        /// last stored.
        /// </summary>
        private int _reservationId;
        private int _topologyId;
        private int _loadtestId;
        private String _loadTestName;
        private String _controllerName;
        private DateTime _startTime;
        private DateTime _reservationStartTime;
        private DateTime _reservationEndTime;
        #endregion
    }
}
