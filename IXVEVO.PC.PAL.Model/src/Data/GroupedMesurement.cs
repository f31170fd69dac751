using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// A user-defined group of actions and transactions measured as one item; stringId holds the
    /// group's name.
    /// </summary>
    [DataContract]
    public class GroupedMesurement : BaseMeasurement
    {
        public GroupedMesurement() { }

        public GroupedMesurement(BaseMeasurement measurement) : base(measurement) { }

        public override String Name { get; set; }

        public override String stringId { get; set; }
    }
}
