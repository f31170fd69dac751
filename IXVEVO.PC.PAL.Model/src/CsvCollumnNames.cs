/*
 * Holds the column header strings used for CSV measurement data as constants, so readers and
 * writers of those columns share one spelling. Match headers by the string value, because several
 * constant names differ from the text they hold.
 */
using System;

namespace IXVEVO.PC.PAL.Model
{
    public class CsvCollumnNames
    {
        public const String TIME_STAMP = "TimeStamp";
        public const String DURATION_IN_SECONDS = "TimePeriod";
        /// <summary>
        /// ACTION_NAME holds "PAGE" and ACTION_ID holds "PAGE_ID", so searching for "Action" text
        /// will not find these columns.
        /// </summary>
        public const String ACTION_NAME = "PAGE";
        public const String TRANSACTION_NAME = "TransactionName";
        public const String APPLICATION_NAME = "ApplicationName";
        public const String ActionsIds = "Actions";
        public const String TRANSACTION_ID = "TransactionId";
        public const String ACTION_ID = "PAGE_ID";
        public const String ID = "Id";
        public const String HITS = "TotalAvailableHits";
        public const String RUNS = "TotalAvailableRuns";
        public const String ACTIVE_SESSIONS = "ActiveSessions";
        public const String GROSS_RESPONSE_TIME_AVG = "GrossAverageResponseTime";
        public const String GROSS_RESPONSE_TIME_MAX = "GrossMaxResponseTime";
        public const String GROSS_RESPONSE_TIME_MIN = "GrossMinResponseTime";
        public const String GROSS_RESPONSE_TIME_SUM_OF_SQUARES = "GrossSumOfSquaresResponseTime";
        public const String RESPONSE_TIME_ACTION_AVG = "AverageResponseTime";
        public const String RESPONSE_TIME_ACTION_MAX = "MaxResponseTime";
        public const String RESPONSE_TIME_ACTION_MIN = "MinResponseTime";
        public const String RESPONSE_TIME_ACTION_SUM_OF_SQUARES = "SumOfSquaresResponseTime";
        /// <summary>
        /// These Net values, with TransactionName and TransactionId, also appear as literal strings
        /// on Transaction's DataFieldName attributes, so a rename here does not reach them.
        /// </summary>
        public const String NET_TIME_AVG = "NetAverageResponseTime";
        public const String NET_TIME_MAX = "NetMaxResponseTime";
        public const String NET_TIME_MIN = "NetMinResponseTime";
        public const String NET_TIME_SUM_OF_SQUARES = "NetSumOfSquaresResponseTime";
    }
}
