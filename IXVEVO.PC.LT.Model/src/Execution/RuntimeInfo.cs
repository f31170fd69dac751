/*
 * Holds two run-time values: how many times the time slot was prolonged and which
 * PostRunTimeSlotActions value applies. Both come from the constructor and stay writable with no
 * range check, so a negative count is kept as given.
 */
using System.Xml.Serialization;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model.Execution
{
    public class RuntimeInfo
    {
        private PostRunTimeSlotActions _slashTimeSlot;
        private int _timesTSProlonged;

        public RuntimeInfo(int timesTSProlonged, PostRunTimeSlotActions slashTS)
        {
            this._timesTSProlonged = timesTSProlonged;
            this._slashTimeSlot = slashTS;
        }

        public int TimesTSProlonged
        {
            get { return this._timesTSProlonged; }
            set { this._timesTSProlonged = value; }
        }

        public PostRunTimeSlotActions SlashTimeSlot
        {
            get { return this._slashTimeSlot; }
            set { this._slashTimeSlot = value; }
        }
    }
}
