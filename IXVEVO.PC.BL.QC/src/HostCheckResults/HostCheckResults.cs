/*
 * Wraps one host check result. Most values are read and written through the indexer under the
 * field names listed in QCSchemaParams, while Date is bound by attribute instead. Name and
 * Category share the "category" field, so setting either one changes both. Getters differ on
 * absent fields: Instance gives an empty string, CheckSetsId gives -1, ResultID gives 0 through
 * Convert.ToInt32, and the other string getters need the field to be present.
 */
using IXVEVO.PC.BL.HostCheckResults;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.HostCheckResults
{
    public class HostCheckResults : Api.NamedResource, IHostCheckResults
    {
        public static class QCSchemaParams
        {
                public const string CHECK_ACTUAL_VALUE = "actual-value";
                public const string CHECK_CATEGORY = "category";
                public const string CHECK_DATE = "date";
                public const string CHECK_ERROR = "error";
                public const string CHECK_EXP_VALUE = "exp-value";
                public const string CHECK_HOST_ID = "host-id";
                public const string CHECK_INSTANCE = "instance";
                public const string CHECK_RESULT = "result";
                public const string CHECK_TYPE = "machine-type";
                public const string CHECK_CHECKS_SET_ID = "checks-set-id";
                public const string CHECK_RESULT_ID = "id";
                public const string TABLE_NAME = "LAB_HOST_CHECK_RESULTS_TABLE";
        }

        public HostCheckResults() : base("host-check-result") { }

        /// <summary>
        /// Alias of Category; both read and write the "category" field.
        /// </summary>
        public override string Name
        {
            get
            {
                return (this["category"]).ToString();
            }
            set
            {
                this["category"] = value;
            }
        }
        /// <summary>
        /// Convert.ToInt32 gives 0 for a missing value and accepts numeric text such as "42".
        /// </summary>
        public int ResultID
        {
            get
            {
                return Convert.ToInt32(this[Id]);
            }
            set
            {
                this[Id] = value;
            }
        }

        public string Instance
        {
            get
            {
                if (this["instance"] == null) return "";
                return (this["instance"]).ToString();
            }
            set
            {
                this["instance"] = value;
            }
        }

        public string Category
        {
            get
            {
                return (this["category"]).ToString();
            }
            set
            {
                this["category"] = value;
            }
        }

        public string Error
        {
            get
            {
                return (this["error"]).ToString();
            }
            set
            {
                this["error"] = value;
            }
        }

        public string ExpectedValue
        {
            get
            {
                return (this["exp-value"]).ToString();
            }
            set
            {
                this["exp-value"] = value;
            }
        }

        public string ActualValue
        {
            get
            {
                return (this["actual-value"]).ToString();
            }
            set
            {
                this["actual-value"] = value;
            }
        }
        
        public string Result
        {
            get
            {
                return (this["result"]).ToString();
            }
            set
            {
                this["result"] = value;
            }
        }

        /// <summary>
        /// Bound by attribute, unlike the indexer-backed properties in this class.
        /// </summary>
        [FieldName("date")] 
        public DateTime Date { get; set; }
        
        public string HostID
        {
            get
            {
                return (this["host-id"]).ToString();
            }
            set
            {
                this["host-id"] = value;
            }
        }

        public string MachineType
        {
            get
            {
                return (this["machine-type"]).ToString();
            }
            set
            {
                this["machine-type"] = value;
            }
        }

        /// <summary>
        /// Returns -1 when the field is absent and otherwise converts the stored value, so "12"
        /// gives 12.
        /// </summary>
        public int CheckSetsId
        {
            get
            {
                object checkSetId = this["checks-set-id"];
                if (checkSetId == null) return -1;

                return Convert.ToInt32(checkSetId);
            }
            set
            {
                // Stores the int as given; the getter converts it back.
                this["checks-set-id"] = value;
            }
        }
    }
}
