/*
 * Holds the percentile values for one measurement in a group: the 25th, the 75th and each of the
 * 90th through 99th. All values are set once in the constructor and read through getters.
 * TrendingData.SetPercentileData creates these and adds them to its list.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    /// <summary>
    /// Field-based formatters store the private fields by name, so renaming a field changes the
    /// serialized form.
    /// </summary>
    [Serializable]
    public class PercentileData
    {
        private string _groupName;
        private string _measurementName;
        private Double _p25;
        private Double _p75;
        private Double _p90;
        private Double _p91;
        private Double _p92;
        private Double _p93;
        private Double _p94;
        private Double _p95;
        private Double _p96;
        private Double _p97;
        private Double _p98;
        private Double _p99;

        /// <summary>
        /// The parameter order puts p95 before p94, and each value is assigned to its field by
        /// name. A positional caller that passes them in numeric order therefore gets P94 and P95
        /// swapped; SetPercentileData in TrendingData passes them in this order.
        /// </summary>
        public PercentileData(string groupName, string measurementName, Double p25, Double p75, Double p90,
            Double p91, Double p92, Double p93, Double p95, Double p94, Double p96, Double p97, Double p98, Double p99)
        {
            _groupName = groupName;
            _measurementName = measurementName;
            _p25 = p25;
            _p75 = p75;
            _p91 = p91;
            _p90 = p90;
            _p92 = p92;
            _p93 = p93;
            _p95 = p95;
            _p94 = p94;
            _p96 = p96;
            _p97 = p97;
            _p98 = p98;
            _p99 = p99;
        }

        public string GroupName
        {
            get { return _groupName; }
        }

        public string MeasurementName
        {
            get { return _measurementName; }
        }

        public Double P25
        {
            get { return _p25; }
        }

		public Double P75
		{
            get { return _p75; }
		}

        public Double P90
        {
            get { return _p90; }
        }

		public Double P91
		{
            get { return _p91; }
		}

		public Double P92
		{
            get { return _p92; }
		}

		public Double P93
		{
            get { return _p93; }
		}

		public Double P94
		{
            get { return _p94; }
		}

		public Double P95
		{
            get { return _p95; }
		}

		public Double P96
		{
            get { return _p96; }
		}

		public Double P97
		{
            get { return _p97; }
		}

		public Double P98
		{
            get { return _p98; }
		}

		public Double P99
		{
            get { return _p99; }
		}

    }
}
