/*
 * Describes a license entity and queries licenses by type or in assigned-date order. The public
 * string constants are server field names: they label the mapped properties through FieldName and
 * are reused by LicenseBL as filter and sort keys, so renaming one changes both the mapping and
 * the queries. Vusers and ConcurrentRuns are stored through the inherited indexer instead of
 * through attributes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Licenses;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Licenses
{
    public class License : Api.IdResource, ILicense
    {
        public const string ASSIGNED_DATE = "assigned-date";
        public const string LICENSE_TYPE = "type";
        public const string FACTORY_LICENSE = "factory-license";
        public const string CONCURRENT_RUNS = "concurrent-runs";
        public const string EXPIRATION_DATE = "expiration-date";
        public const string VALID_FROM_DATE = "valid-from-date";
        public const string VUSERS = "vusers";

        public License() : base("pc-license")
        {
        }

        [FieldName(LICENSE_TYPE)]
        public LicenseType LicenseType { get; set; }

        [FieldName(ASSIGNED_DATE)]
        public DateTime AssignedDate { get; set; }

        /// <summary>
        /// Convert.ToInt32 returns 0 when the indexer yields null, so a missing vusers value reads
        /// as 0. The same holds for ConcurrentRuns.
        /// </summary>
        public int Vusers
        {
            get { return Convert.ToInt32(this[VUSERS]); }
            set { this[VUSERS] = value; }
        }

        public int ConcurrentRuns
        {
            get { return Convert.ToInt32(this[CONCURRENT_RUNS]); }
            set { this[CONCURRENT_RUNS] = value; }
        }

        [FieldName(FACTORY_LICENSE)]
        public string FacotryLicense { get; set; }

        [FieldName(EXPIRATION_DATE)]
        public DateTime ExpirationDate { get; set; }

        [FieldName(VALID_FROM_DATE)]
        public DateTime ValidFromDate { get; set; }
    }

    public class LicenseBL : Api.EntityBL<ILicense, License>, ILicenseBL
    {
        public LicenseBL()
            : base("pc-licenses")
        {
        }

        /// <summary>
        /// The enum value's ToString text, which is the member name for a defined member, is sent
        /// unquoted as the type filter value.
        /// </summary>
        public IList<ILicense> Get(LicenseType type)
        {
            var query = new NameValueCollection
            {
                { License.LICENSE_TYPE, type.ToString() }
            };

            Filter filter = new Filter
            {
                Query = query
            };

            return Get(filter);
        }

        /// <summary>
        /// returns the licenses ordered by assigned date
        /// </summary>
        /// <returns></returns>
        public IList<ILicense> GetSortedByDate()
        {
            // No query is set, so every license is returned, earliest assigned date first.
            Filter filter = new Filter
            {
                Sorting = new List<Filter.Sort>
                {
                    new Filter.Sort
                    {
                        Field = License.ASSIGNED_DATE,
                        Order = Filter.Sort.Direction.ASC
                    }
                }
            };

            return Get(filter);
        }
    }
}
