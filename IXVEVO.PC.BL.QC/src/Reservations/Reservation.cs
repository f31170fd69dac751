/*
 * Holds one reservation as a plain property bag with no logic beyond the constructor. Each
 * property carries a FieldName attribute giving the hyphenated key it maps to, and some are also
 * marked ReadOnlyProperty or RequiredField. The public string constants repeat many of those keys
 * so callers can name a field by constant rather than by literal. The constants and the attribute
 * keys are separate literals, so a key changed in one place must be changed in the other by hand.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Reservations;
using System;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.Reservations
{
    public class Reservation : NamedResource, IReservation
    {      
        /// <summary>
        /// Each constant equals the FieldName key of one property below, though the constant's name
        /// does not always follow the key: NUMBER_OF_HOSTS_ALLOCATED is "loadgenerators" and
        /// LINKED_LT_USERS is "linked-lt-vusers". The keys linked-lt-testinstance-id, fail-reason,
        /// project-id and creation-date have no constant.
        /// </summary>
        public const string IS_ALLOCATED = "is-allocated";
        public const string NAME = "name";
        public const string START_TIME = "start-time";
        public const string MODIFIED_BY = "modified-by";
        public const string DURATION_IN_MINUTES = "duration-in-minutes";
        public const string NUMBER_OF_HOSTS_ALLOCATED = "loadgenerators";
        public const string END_TIME = "end-time";
        public const string TOTAL_VUSERS = "total-vusers";
        public const string CREATED_BY = "created-by";
        public const string LINKED_LT_NAME = "linked-lt-name";
        public const string LINKED_LT_ID = "linked-lt-id";
        public const string CURRENT_RUN_ID = "current-run-id";
        public const string PROJECT_UID = "project-uid";
        public const string TYPE = "type";
        public const string LINKED_LT_AUTOSTART = "linked-lt-autostart";
        public const string VUDS_MODE = "vuds-mode";
        public const string VUDS = "vuds";
        public const string OPEN_STATUS = "open-status";
        public const string DESCRIPTION = "description";        
        public const string AUTO_PROLONG = "is-auto-prolong";
        public const string AD_HOC = "is-ad-hoc";
        public const string POST_RUN_ACTION = "linked-lt-post-run";
        public const string LINKED_LT_USERS = "linked-lt-vusers";
        public const string CURRENT_RUN_STATE = "current-run-state";
        public const string RESERVATION_VUSERS = "vusers";

        /// <summary>
        /// Passes the fixed string "Reservation" to the NamedResource base constructor; nothing
        /// else is set at construction, so every property starts at its type's default.
        /// </summary>
        public Reservation() : base("Reservation")
        {
        }

        [FieldName("linked-lt-testinstance-id")]
        public int? LinkedLoadTestInstanceId { get; set; }

        [FieldName("linked-lt-autostart")]
        public string LinkedLoadTestAutostart { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so an end time that was never set holds
        /// DateTime.MinValue rather than null; the same holds for start-time and creation-date.
        /// </summary>
        [FieldName("end-time")]
        public DateTime ReservationEndTime { get; set; }

        [ReadOnlyProperty]
        [FieldName("fail-reason")]
        public string ReservationFailReason { get; set; }

        [ReadOnlyProperty]
        [FieldName("project-id")]
        public int ReservationProjectId { get; set; }

        [FieldName("open-status")]
        [ReadOnlyProperty]
        public int ReservationOpenStatus { get; set; }

        /// <summary>
        /// vusers and type are the only two properties marked RequiredField, and both are
        /// non-nullable value types, so an unset instance carries 0 and the enum's default here.
        /// </summary>
        [FieldName("vusers")]
        [RequiredField]
        public int ReservationVusers { get; set; }

        /// <summary>
        /// total-vusers is a separate key from vusers and is nullable, so null means no value, as
        /// distinct from 0.
        /// </summary>
        [FieldName("total-vusers")]
        public int? ReservationTotalVusers { get; set; }
        
        [FieldName("linked-lt-id")]
        [ReadOnlyProperty]
        public int? LinkedLoadTestId { get; set; }

        [FieldName("modified-by")]
        [ReadOnlyProperty]
        public string ReservationModifiedBy { get; set; }

        [FieldName("start-time")]
        public DateTime ReservationStartTime { get; set; }

        [ReadOnlyProperty]
        [FieldName("creation-date")]
        public DateTime ReservationCreationDate { get; set; }

        [FieldName("linked-lt-vusers")]
        public int? LinkedLoadTestVusers { get; set; }

        /// <summary>
        /// Nullable enum: null stands for no post-run action given; the key matches
        /// POST_RUN_ACTION.
        /// </summary>
        [FieldName("linked-lt-post-run")]
        public PostRunActionEnum? PostRunAction { get; set; }

        [FieldName("type")]
        [RequiredField]
        public ReservationTypeEnum ReservationType { get; set; }

        [FieldName("vuds-mode")]
        public string VUDSMode { get; set; }

        [FieldName("vuds")]
        public int? VUDs { get; set; }

        [FieldName("loadgenerators")]
        public int? NumberOfHostsAllocated { get; set; }

        [FieldName("duration-in-minutes")]
        public int? DurationInMinutes { get; set; }

        /// <summary>
        /// The flag-like fields is-allocated, is-auto-prolong, is-ad-hoc and linked-lt-autostart
        /// are typed as string, so their values are kept as text and not converted to bool in this
        /// class.
        /// </summary>
        [FieldName("is-allocated")]
        public string IsAllocated { get; set; }

        /// <summary>
        /// Overrides the base Name only to attach the "name" key, which NAME also holds.
        /// </summary>
        [FieldName("name")]
        public override string Name { get; set; }
        
        [FieldName("created-by")]
        public string CreatedBy { get; set; }

        [FieldName("linked-lt-name")]
        public string LinkedLoadTestName { get; set; }

        [FieldName("current-run-id")]
        public int? CurrentRunId { get; set; }

        [FieldName("current-run-state")]
        public string CurrentRunState { get; set; }

        [FieldName("project-uid")]
        public string ProjectUId { get; set; }

        [FieldName("description")]
        public string Description { get; set; }       

        [FieldName("is-auto-prolong")]
        public string IsAutoProlong { get; set; }

        [FieldName("is-ad-hoc")]
        public string IsAdHoc { get; set; }
    }
}
