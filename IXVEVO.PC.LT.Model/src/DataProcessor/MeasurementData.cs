/*
 * Holds summary statistics for one measurement on one machine within a group: minimum, maximum,
 * average, median, standard deviation, count and sum, tagged with a MeasurementType. Every value
 * is set once in the constructor and then read through getters. TrendingData.AddMeasurementData
 * creates these and adds them to its list.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    /// <summary>
    /// Field-based formatters such as BinaryFormatter store the private fields by name, so renaming
    /// or retyping a field changes the serialized form.
    /// </summary>
    [Serializable]
    public class MeasurementData
    {
        private MeasurementType _measurementType;
        private string _groupName;
        private string _name;
        private Double _minimum;
        private Double _maximum;
        private Double _average;
        private Double _median;
        private Double _stdDeviation;
        private Double _count;
        private Double _sum;
        private string _machineName;

        /// <summary>
        /// machineName is the fourth argument, ahead of the statistics, although it is assigned
        /// last. Count is a Double like the other figures.
        /// </summary>
        public MeasurementData(MeasurementType measurementType, string groupName, string name, string machineName, Double minimum,
            Double maximum, Double average, Double median, Double stdDeviation,Double count,Double sum)
        {
            _measurementType = measurementType;
            _groupName = groupName;
            _name = name;
            _minimum = minimum;
            _maximum = maximum;
            _average = average;
            _median = median;
            _stdDeviation = stdDeviation;
            _count = count;
            _sum = sum;
            _machineName = machineName;
        }

        public MeasurementType MeasurementType
        {
            get { return _measurementType; }
        }

        public string GroupName
        {
            get { return _groupName; }
        }

        public string Name
        {
            get { return _name; }
        }

        public Double Minimum
        {
            get { return _minimum; }
        }

        public Double Maximum
        {
            get { return _maximum; }
        }

        public Double Average
        {
            get { return _average; }
        }
        public Double Median
        {
            get { return _median; }
        }

        public Double StdDeviation
        {
            get { return _stdDeviation; }
        }

		public Double Count
		{
            get { return _count; }
		}

		public Double Sum
		{
            get { return _sum; }
		}

        public string MachineName
        {
            get { return _machineName; }
        }
    }
}
