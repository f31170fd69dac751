namespace IXVEVO.PC.PAL.Model.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal partial class TrafficAggregator
    {
        /// <summary>
        /// Aggregates the rows read from the traffic data (one per name and time period) into one
        /// measurement per name over the period [start, end]; rows stamped outside it are left out.
        /// </summary>
        /// <remarks>
        /// Hits are summed. Average TPS and users are taken over the whole period (its length in
        /// seconds, or the rows' summed TimePeriod when start equals end); minimum, maximum and
        /// deviation of TPS over the rows. Response times are hit-weighted averages, the extremes
        /// of the rows, and the deviation from the summed squares. Values a row lacks (NaN) are
        /// skipped.
        /// </remarks>
        internal static IEnumerable<T> AggregateStatistics<T>(List<T> measurements, DateTime start, DateTime end) where T : BaseMeasurement, new()
        {
            foreach (var group in measurements.Where(m => m.TimeStamp >= start && m.TimeStamp <= end).GroupBy(m => m.Name))
            {
                var rows = group.ToList();
                var first = rows[0];
                var hits = rows.Select(m => m.Runs).Aggregate(double.NaN, Calculator.Sum);
                var seconds = end > start ? (end - start).TotalSeconds : rows.Sum(m => (double)m.Duration);
                var rowTps = rows.Where(m => m.Duration > 0 && !double.IsNaN(m.Runs)).Select(m => m.Runs / m.Duration).ToList();

                var result = new T
                {
                    Name = first.Name,
                    stringId = first.stringId,
                    ApplicationName = first.ApplicationName,
                    TimeStamp = rows.Min(m => m.TimeStamp),
                    Duration = (int)Math.Round(seconds),
                    Runs = hits,
                    ActiveSessions = seconds > 0 ? rows.Select(m => m.ActiveSessions * m.Duration).Aggregate(double.NaN, Calculator.Sum) / seconds : double.NaN,
                    AverageTPS = seconds > 0 ? hits / seconds : double.NaN,
                    MaxTPS = rowTps.Aggregate(double.NaN, Calculator.Max),
                    MinTPS = rowTps.Aggregate(double.NaN, Calculator.Min),
                    StdTPS = StdDeviation(rowTps),
                    SamplesWithData = rows.Count,
                    TotalSamples = rows.Count
                };
                result.ScriptNames.AddRange(rows.SelectMany(m => m.ScriptNames).Distinct());
                result.GroupNames.AddRange(rows.SelectMany(m => m.GroupNames).Distinct());

                result.AverageResponseTime = WeightedAverage(rows, m => m.AverageResponseTime);
                result.MaxResponseTime = rows.Select(m => m.MaxResponseTime).Aggregate(double.NaN, Calculator.Max);
                result.MinResponseTime = rows.Select(m => m.MinResponseTime).Aggregate(double.NaN, Calculator.Min);
                result.SumOfSquaresResponseTime = rows.Sum(m => m.SumOfSquaresResponseTime);
                result.StdResponseTime = StdDeviation(result.SumOfSquaresResponseTime, hits, result.AverageResponseTime);

                result.AverageResponseTimeGross = WeightedAverage(rows, m => m.AverageResponseTimeGross);
                result.MaxResponseTimeGross = rows.Select(m => m.MaxResponseTimeGross).Aggregate(double.NaN, Calculator.Max);
                result.MinResponseTimeGross = rows.Select(m => m.MinResponseTimeGross).Aggregate(double.NaN, Calculator.Min);
                result.SumOfSquaresResponseTimeGross = rows.Sum(m => m.SumOfSquaresResponseTimeGross);
                result.StdResponseTimeGross = StdDeviation(result.SumOfSquaresResponseTimeGross, hits, result.AverageResponseTimeGross);

                yield return result;
            }
        }

        // Mean of the rows' values weighted by their hits; NaN when no row has both.
        private static double WeightedAverage<T>(IEnumerable<T> rows, Func<T, double> value) where T : BaseMeasurement
        {
            var known = rows.Where(m => !double.IsNaN(value(m)) && !double.IsNaN(m.Runs)).ToList();
            var weight = known.Sum(m => m.Runs);
            return weight > 0 ? known.Sum(m => value(m) * m.Runs) / weight : double.NaN;
        }

        // Deviation of n values from their sum of squares and mean; NaN without squares or values.
        private static double StdDeviation(double sumOfSquares, double n, double mean)
        {
            if (sumOfSquares <= 0 || !(n > 0) || double.IsNaN(mean))
            {
                return double.NaN;
            }
            return Math.Sqrt(Math.Max(0, sumOfSquares / n - mean * mean));
        }

        private static double StdDeviation(IList<double> values)
        {
            if (values.Count == 0)
            {
                return double.NaN;
            }
            var mean = values.Average();
            return Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Count);
        }
    }
}
