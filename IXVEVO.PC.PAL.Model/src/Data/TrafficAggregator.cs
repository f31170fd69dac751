namespace IXVEVO.PC.PAL.Model.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Aggregates lists of Measurement Data.
    /// </summary>
    internal partial class TrafficAggregator
    {
        private static string SelectFrameworkMeasurementId<T>(T measurement) where T : BaseMeasurement, new()
        {
            return measurement.stringId;
        }
        private static string SelectFrameworkMeasurementName<T>(T measurement) where T : BaseMeasurement, new()
        {
            return measurement.Name;
        }
        private static DateTime SelectTimeBasedDataStart<T>(TimeBasedData timeBasedData) where T : BaseMeasurement, new()
        {
            return timeBasedData.Start;
        }

        /// <summary>
        /// Aggregates Traffic data (takes mean and variance -> produces RMS (std dev) value).
        /// </summary>
        /// <remarks>
        /// This method simply performs "inner" aggregation and calculates overall Mean and STD DEV values for each unique Measurement ID in the form of:
        ///   Mean value is the mean of the set of all Means,
        ///   STD DEV is the mean of the set of all VARIANCEs for a given measurement (weighed mean for different frameworks).
        /// </remarks>
        /// <typeparam name="T">Type of the measurement.</typeparam>
        /// <param name="measurements">List of measurements to aggregate.</param>
        /// <returns>Aggregated collection of measurements.</returns>
        internal static IEnumerable<T> AggregateForGrouping<T>(IEnumerable<T> measurements) where T : BaseMeasurement, new()
        {
            #region for each Measurement group
            // Measurements sharing a stringId form one group; a null id still forms a group, which
            // is walked in full and then dropped without output.
            foreach (var group in measurements.GroupBy(SelectFrameworkMeasurementId<T>))
            {
                // The first measurement of the group supplies name, id and the period for the
                // anchor record.
                T @base = group.First();

                // ensure to use mostly the formula: x = (Sum:(xn_i * N_i)) / (Sum:(N_i)) 
                Double MeanTPS = 0d;
                Double SumOfDeviations = 0d;
                Double SampleSize = 0d;
                Int32 RunsProcessed = 0;
                // The group count is only logged; runs are the weights.
                Int32 MeasurementCount = group.Count();

                // Capacity is the total bucket count across the group, the most distinct start
                // times possible.
                Dictionary<DateTime, TimeBasedData> AggregatedBuckets = new Dictionary<DateTime, TimeBasedData>(group.Sum(item => item.TimeBasedData.Length));

                // for each Measurement in the group
                foreach (T measurement in group)
                {
                    // Each measurement's run count is its weight in the pooled statistics.
                    Double W_i = measurement.Runs;


                    Double MeasurementMeanTPS = measurement.AverageTPS;

                    Double MeasurementVariance = measurement.StdTPS * measurement.StdTPS;

                    Console.Out.WriteLine("Precomputed group stats: N: {3}, MeanTPS: {0}, MeasurementMeanTPS: {1}, MeasurementVariance: {2}", MeanTPS, MeasurementMeanTPS, MeasurementVariance, MeasurementCount);

                    // Running mean weighted by runs: with two measurements of 3 runs each and
                    // mean TPS 10, each step gives 10.
                    MeanTPS = ((MeasurementMeanTPS * W_i) + (MeanTPS * SampleSize)) / (SampleSize + W_i);

                    // page 13 of 144
                    SumOfDeviations += ((W_i - 1) * (MeasurementVariance)) + (W_i * MeasurementMeanTPS * MeasurementMeanTPS);

                    // sum of denominator of (x / (Sum:W_i))
                    SampleSize += measurement.Runs;

                    #region iterate through each DataBucket
                    // Buckets from all measurements in the group are merged by local start time.
                    foreach (TimeBasedData currentBucket in measurement.TimeBasedData)
                    {
                        // The key is converted to local time while the stored bucket keeps the
                        // original Start, so keys and bucket starts can differ by the UTC offset.
                        DateTime bucketStartTime = currentBucket.Start.ToLocalTime();
                        TimeBasedData newBucket;

                        // The first bucket for a start time is built from the current measurement;
                        // a zero-duration bucket is not stored.
                        if (!AggregatedBuckets.TryGetValue(bucketStartTime, out newBucket))
                        {
                            // pre-allocate the bucket with the Start time of the current bucket
                            newBucket = new TimeBasedData { Start = currentBucket.Start };

                            // need to verify that the bucket wasn't already added (we don't want duplicate entries to be added)
                            if (measurement.Duration != 0 && !AggregatedBuckets.Values.Any(item => ReferenceEquals(item, newBucket)))
                            {
                                AggregatedBuckets.Add(bucketStartTime, newBucket);
                            }
                        }
                        else
                        {
                            // A repeated start time replaces the stored bucket with a new one that
                            // has the current bucket's Start time.
                            Console.Error.WriteLine("Detected Duplicate bucket item (misconfiguration). Updating existing entry.");

                            // need to update existing bucket
                            if (@base != null)
                                newBucket = new TimeBasedData { Start = currentBucket.Start };
                            else
                                newBucket = new TimeBasedData { Start = currentBucket.Start };

                            AggregatedBuckets[bucketStartTime] = newBucket;
                        }

                        // The bucket is merged with the measurement even when it was not stored
                        // because its duration is zero.
                        newBucket.Runs += currentBucket.Runs;
                    }
                    #endregion  // iterate through each DataBucket

                    // Integer total of runs, used as the N in the final N-1 divisor.
                    RunsProcessed += (Int32)measurement.Runs;
                }

                // The skip comes after the loop, so buckets for a null-id group are still built
                // and discarded.
                if (group.Key == null)
                {
                    // most likely a result of JoinData problem
                    continue;
                }

                Console.WriteLine("Combined {0} runs for measurement {1}", group.Count(), group.Key);
                Console.WriteLine("MeanTPS = {0}", MeanTPS);
                Console.WriteLine("SampleSize = {0}", SampleSize);

                Double anchorVariance = SumOfDeviations;

                // Removes the run-weighted squared overall mean, so the sum counts each
                // measurement's mean as its runs' deviation from the overall mean.
                anchorVariance = (anchorVariance - (RunsProcessed * MeanTPS * MeanTPS));

                // x = ((Sum:(xn_i-x^_)^2) / (N-1))
                anchorVariance = (anchorVariance / (RunsProcessed - 1));

                // With a single total run the divisor is zero, giving infinity or NaN in double
                // arithmetic.
                Console.WriteLine("Variance = {0}", anchorVariance);


                #region anchor measurement
                // finally, use the data gathered to determine the period values before creating a "bookmark" measurement entry based off of the earliest measurement
                T anchorMeasurement = new T
                {
                    Runs = RunsProcessed,

                    TimeBasedData = AggregatedBuckets.Values.OrderBy(SelectTimeBasedDataStart<T>).ToArray(),

                    // user load information
                    ActiveSessions = group.Select(m => m.ActiveSessions).Aggregate(double.NaN, Calculator.Sum),

                    // TPS, Variance and RMS info
                    AverageTPS = MeanTPS,
                    StdTPS = Math.Sqrt(anchorVariance),

                    // period information (grab the overall minimum and maximum from the list of buckets relative to this entry)
                    TimeStamp = @base.TimeBasedData.Min(bucket => bucket.Start),
                    Duration = @base.Duration,

                    // Measurement info
                    stringId = @base.stringId,
                    Name = @base.Name,
                };
                #endregion  // anchor measurement

                // return single aggregated measurement
                yield return anchorMeasurement;
            }
            #endregion  // for each Measurement group
            // Stops the iterator after all groups are yielded.
            yield break;
        }
    }
}
