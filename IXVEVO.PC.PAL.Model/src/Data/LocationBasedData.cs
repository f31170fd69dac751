/*
 * Holds a serializable set of named measurements for one location, where the first measurement
 * added under a name is the one kept.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    [DataContract]
    public class LocationBasedData
    {
        [DataMember]
        public string LocationName { get; set; }
        [DataMember]
        private Dictionary<string, LocationMeasurement> _values = new Dictionary<string, LocationMeasurement>();

        /// <summary>
        /// A repeated name is silently ignored rather than replacing the stored value or throwing.
        /// </summary>
        public void AddMeasurement(string measurementName, LocationMeasurement locationMeasurement)
        {
            if (!_values.ContainsKey(measurementName))
                _values.Add(measurementName, locationMeasurement);
        }

        /// <summary>
        /// Exposes the live dictionary, so callers can overwrite entries directly.
        /// </summary>
        public Dictionary<string, LocationMeasurement> Measurements { get {return _values;} }

    }
}
