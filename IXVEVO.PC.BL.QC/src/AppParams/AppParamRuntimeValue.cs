using System;
using IXVEVO.PC.BL.AppParams;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AppParams
{    
    /// <summary>
    /// Class represents the AppParamRuntimeValue entity resource in REST interface.
    /// </summary>
     public class AppParamRuntimeValue : NamedResource, IAppParamRuntimeValue
     {
        /// <summary>
        /// NAME of AppParamRuntimeValueContract resource in API.
        /// </summary>
        public const string NAME = "app-param-name";

        /// <summary>
        /// RESERVATION_ID of AppParamRuntimeValueContract resource in API.
        /// </summary>
        public const string RESERVATION_ID = "reservation-id";

        /// <summary>
        /// VALUE of AppParamRuntimeValueContract resource in API.
        /// </summary>
        public const string VALUE = "value";

        /// <summary>
        /// AppParamRuntimeValue constructor.
        /// </summary>
        public AppParamRuntimeValue() : base("app-param-runtime-value") {}

        /// <summary>
        /// Gets or sets App params runtime value Name.
        /// </summary>
        [FieldName(NAME)]
        public override string Name { get; set; }
    
        /// <summary>
        /// Gets or Sets App params runtime value reservation id
        /// </summary>
        public int ReservationID
        {
            // Convert.ToInt32 returns 0 for a field that is missing or null, and it throws on text
            // that is not a number.
            get { return Convert.ToInt32(this[RESERVATION_ID]); }
            set { this[RESERVATION_ID] = value; }
        }

        /// <summary>
        /// Gets or Sets App params runtime value Value
        /// </summary>
        public string Value 
        {
            // Convert.ToString turns a null field into an empty string instead of null.
            get { return Convert.ToString(this[VALUE]); }
            set { this[VALUE] = value; }
        }
    }
}
