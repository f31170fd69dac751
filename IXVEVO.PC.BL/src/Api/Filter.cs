/*
 * Builds the query-string tail for a collection request: query conditions, field selection and
 * sort order. Callers fill Query through the static helpers, and may also set a prebuilt
 * AlmQueryString, Fields and Sorting. ToString renders these as
 * &query={...}&keep-hierarchical=y&fields=...&order-by={...}, writing each part only when it has
 * content. Create guarantees a non-null Query, so the helpers can add to it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Text;

namespace IXVEVO.PC.BL.Api
{
    public class Filter
    {
        /// <summary>
        /// The first condition is written without a separator. Later ones use the ';'-prefixed
        /// format, so pairs render as a[1];b[2].
        /// </summary>
        private const string NAME_VALUE_FORMAT = "{0}[{1}]";
        private const string AND_NAME_VALUE_FORMAT = ";{0}[{1}]";
        /// <summary>
        /// Wraps a value for a contains-style match, e.g. abc becomes '*abc*'.
        /// </summary>
        public const string LIKE_FORMAT = "'*{0}*'";

        public class Sort
        {
            public enum Direction
            {
                ASC,
                DESC
            }

            public Sort()
            {
                Order = Direction.ASC;
            }

            public string Field { get; set; }
            public Direction Order { get; set; }

        }

        public IList<string> Fields { get; set; }
        public bool KeepHierarchical
        {
            get;
            set;
        }
        /// <summary>
        /// Each key may hold several values. ToString joins them with " or " inside that key's
        /// brackets.
        /// </summary>
        public NameValueCollection Query { get; set; }
        /// <summary>
        /// Can be set from outside but not read. ToString strips its outer braces and merges its
        /// content into the query part.
        /// </summary>
        public string AlmQueryString
		{
			private get;
			set;
		}

        public IList<Sort> Sorting { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();

            string rawQueryValue = null;
            if (!String.IsNullOrEmpty(AlmQueryString))
            {            
                // Removes every leading '{' and trailing '}', e.g. "{a[1]}" becomes "a[1]".
                string trimmedStart = AlmQueryString.TrimStart(new[] { '{' });
                rawQueryValue = trimmedStart.TrimEnd(new[] { '}' });

                // Without Query entries, the raw string alone forms the query part. With entries,
                // it is written below and joined to them by ';'.
                if (Query == null || Query.Keys.Count == 0)
                {
                    sb.Append("&query={").Append(rawQueryValue).Append('}');
                }
            }
            if (Query != null && Query.Keys.Count > 0)
            {
                sb.Append("&query={");
                if (!String.IsNullOrEmpty(rawQueryValue))
                {
                    sb.Append(rawQueryValue);
                    sb.Append(";");
                }
                // For example, Query with status holding Open and Closed and id holding 5 gives
                // &query={status[Open or Closed];id[5]}.
                sb.AppendFormat(NAME_VALUE_FORMAT, Query.Keys[0],
                                String.Join(" or ", Query.GetValues(0)));
                for (int i = 1; i < Query.Keys.Count; i++)
                {
                    sb.AppendFormat(AND_NAME_VALUE_FORMAT, Query.Keys[i],
                                    String.Join(" or ", Query.GetValues(i)));
                }
                sb.Append("}");

                // keep-hierarchical is written only when Query has entries, so it is dropped when
                // only AlmQueryString is set.
                if (KeepHierarchical)
                {
                    sb.Append("&keep-hierarchical=y");
                }
            }

            if (Fields != null && Fields.Count > 0)
            {
                string fieldsList = String.Join(",", Fields.ToArray());
                sb.AppendFormat("&fields={0}", fieldsList);
            }

            if (Sorting != null && Sorting.Count > 0)
            {
                sb.Append("&order-by={");
                // The Direction value renders by name, e.g. &order-by={name[ASC];id[DESC]}.
                sb.AppendFormat(NAME_VALUE_FORMAT, Sorting[0].Field, Sorting[0].Order);
                for (int i = 1; i < Sorting.Count; i++)
                {
                    sb.AppendFormat(AND_NAME_VALUE_FORMAT, Sorting[i].Field, Sorting[i].Order);
                }
                sb.Append("}");
            }

            return sb.ToString();
        }

        public static Filter Create(Filter filter)
        {
            // A given filter is returned as the same instance and filled in place, not copied.
            Filter newFilter = filter ?? new Filter();

            if (newFilter.Query == null)
            {
                newFilter.Query = new NameValueCollection();
            }

            return newFilter;
        }

        public static NameValueCollection BuildOrQuery<TField>(string field, IList<TField> values)
        {
            var query = new NameValueCollection();
            AddMultiQuery(query, field, values);
            return query;
        }

        public static void AddIdsQuery(IList<int> ids, NameValueCollection filter)
        {
            AddMultiQuery(filter, "id", ids);
        }

        public static void AddMultiQuery<TField>(NameValueCollection filter, string field, IList<TField> values)
        {
            // An empty list adds nothing, while a null list throws on Count.
            if (values.Count == 0)
            {
                return;
            }

            foreach (var value in values)
            {
                // Adding repeatedly under one key makes those values an OR group in ToString.
                filter.Add(field, value.ToString());
            }
        }

        public static void AddDateRange(NameValueCollection filters, string field, DateTime? startDate, DateTime? endDate)
        {
            // With neither bound set, no condition is added.
            if (!startDate.HasValue && !endDate.HasValue)
            {
                return;
            }

            if (startDate.HasValue && endDate.HasValue)
            {
                // Both bounds go into one value with seconds precision in yyyy-MM-dd HH:mm:ss
                // form. The DateTime values are formatted as given, with no time-zone conversion.
                var fromToDateFilter = string.Format(">='{0:yyyy-MM-dd HH:mm:ss}' AND <='{1:yyyy-MM-dd HH:mm:ss}'", startDate.Value, endDate.Value);
                filters.Add(field, fromToDateFilter);
            }
            else if (!startDate.HasValue && endDate.HasValue)
            {
                var toDateFilter = string.Format("<='{0:yyyy-MM-dd HH:mm:ss}'", endDate.Value);
                filters.Add(field, toDateFilter);
            }
            else if (startDate.HasValue && !endDate.HasValue)
            {
                var fromDateFilter = string.Format(">='{0:yyyy-MM-dd HH:mm:ss}'", startDate.Value);
                filters.Add(field, fromDateFilter);
            }
        }
    }
}
