using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// Values of one measured item, keyed by measurement name ("Hits", "Response Time", ...) and
    /// value type. A value never set reads as NaN, the model's "no value".
    /// </summary>
    [DataContract]
    public class Measurements
    {
        [DataMember]
        private Dictionary<string, MeasurementValues> _values = new Dictionary<string, MeasurementValues>();

        /// <summary>
        /// The values of one measurement, or null when none of them was set.
        /// </summary>
        public MeasurementValues this[string measurementName]
        {
            get
            {
                MeasurementValues values;
                return _values.TryGetValue(measurementName, out values) ? values : null;
            }
        }

        public void SetMeasurementValue(string measurementName, MeasurementValueType valueType, double value)
        {
            MeasurementValues values;
            if (!_values.TryGetValue(measurementName, out values))
            {
                values = new MeasurementValues();
                _values.Add(measurementName, values);
            }
            values[valueType] = value;
        }

        public double GetMeasurementValue(string measurementName, MeasurementValueType valueType)
        {
            var values = this[measurementName];
            return values == null ? double.NaN : values[valueType];
        }
    }

    /// <summary>
    /// One slot per MeasurementValueType; NaN marks a slot not set.
    /// </summary>
    [DataContract]
    public class MeasurementValues
    {
        [DataMember]
        private double[] _values = NewSlots();

        private static double[] NewSlots()
        {
            var slots = new double[Enum.GetValues(typeof(MeasurementValueType)).Length];
            for (var i = 0; i < slots.Length; i++)
            {
                slots[i] = double.NaN;
            }
            return slots;
        }

        public double this[MeasurementValueType valueType]
        {
            get { return _values[(int)valueType]; }
            set { _values[(int)valueType] = value; }
        }
    }
}
