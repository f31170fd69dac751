/*
 * Gathers trend statistics for one point in time, given by ToTime. Per-measurement summary rows
 * and per-measurement percentile rows are each appended to their own list. Both lists are returned
 * by reference, so callers read, and can change, the stored lists.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    [Serializable]
    public class TrendingData
    {
        private int _toTime;
        readonly List<PercentileData> _percentileData = new List<PercentileData>();
        readonly List<MeasurementData> _measurementData = new List<MeasurementData>();

        public void AddMeasurementData(MeasurementType measurementType, string groupName, string measurementName,
            string machineName, Double minimum, Double maximum, Double average, Double median, Double stdDeviation, Double count, Double sum)
        {
            _measurementData.Add(new MeasurementData(measurementType, groupName, measurementName, machineName,
                                        minimum, maximum, average, median, stdDeviation, count, sum));
        }

        /// <summary>
        /// Appends rather than replaces, so two calls for the same group and measurement give two
        /// entries. p95 and p94 are passed in swapped positions to match the PercentileData
        /// constructor, which takes p95 before p94.
        /// </summary>
        public void SetPercentileData(string groupName, string measurementName,
            Double p25, Double p75, Double p90, Double p91, Double p92, Double p93,
            Double p94, Double p95, Double p96, Double p97, Double p98, Double p99)
        {
            _percentileData.Add(new PercentileData(groupName, measurementName, p25, p75, p90,
                                        p91, p92, p93, p95, p94, p96, p97, p98, p99));
        }

        public int ToTime
        {
            get
            {
                return _toTime;
            }
            set
            {
                _toTime = value;
            }
        }

        public List<PercentileData> PercentileData
        {
            get
            {
                return _percentileData;
            }
        }

        public List<MeasurementData> MeasurementData
        {
            get
            {
                return _measurementData;
            }
        }
    }
}
