/*
 * Maps a lab run record of type "Labrun" to typed properties. Each property is an auto-property
 * bound to a schema field name through FieldName, and identity handling comes from the IdResource
 * base. Most run details, such as dates, duration, status, state and controller, are marked
 * ReadOnlyProperty. The run and reservation ids, project PUID, test name, temporary results path,
 * its deleted flag and the run URL are not.
 */
using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.LabRuns;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.LabRuns
{    
    public class LabRun : IdResource, ILabRun
    {
        /// <summary>
        /// Field names as the server spells them. Some differ from the property names, such as
        /// run-name for Name and controller-name for ControllerName.
        /// </summary>
        public static class QCSchemaParams
        {
            public const string END_DATE = "end-date";
            public const string IS_DELETED = "is-deleted";
            public const string IS_TEMP_RESULT_DELETED = "is-temp-result-deleted";
            public const string STATE = "state";
            public const string TEMP_RESULTS_DIRECTORY_PATH = "temp-results-dir-path";
            public const string RUN_ID = "run-id";
            public const string PROJECT_PUID = "project-puid";
            public const string LAB_RUN_TYPE = "type";
            public const string CONTROLLER = "controller-name";
            public const string DURATION = "duration";
            public const string TEST_ID = "test-id";
            public const string TEST_NAME = "test-name";
            public const string START_DATE = "start-date";
            public const string LOAD_GENERATORS = "load-generators";
            public const string VUSERS_INVOLVED = "vusers-involved";
            public const string RUN_NAME = "run-name";
            public const string USER_NAME = "user-name";
            public const string RESERVATION_ID = "reservation-id";
            public const string RUN_URL = "run-url";
            public const string STATUS = "status";
        }

        public LabRun() : base("Labrun") { }        

        /// <summary>
        /// Nullable, so a run without a run id can be represented without a sentinel number;
        /// ReservationId below is the same.
        /// </summary>
        [FieldName(QCSchemaParams.RUN_ID)]
        public int? RunId 
        {
            get;
            set;
        }

        [FieldName(QCSchemaParams.RESERVATION_ID)]
        public int? ReservationId
        {
            get;
            set;
        }

        [FieldName(QCSchemaParams.PROJECT_PUID)]
        public string ProjectPUID
        {
            get;
            set;
        }

        [FieldName(QCSchemaParams.TEST_NAME)]
        public string TestName
        {
            get;
            set;
        }

        /// <summary>
        /// The controller name is mapped as a read-only property, as are status, deletion flag and
        /// state that follow.
        /// </summary>
        [FieldName(QCSchemaParams.CONTROLLER)]
        [ReadOnlyProperty]
        public string ControllerName
        {
            get;
            set;
        }
    
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.STATUS)]
        public string Status
        {
            get;
            set;
        }

        [FieldName(QCSchemaParams.TEMP_RESULTS_DIRECTORY_PATH)]
        public string TempResultsDirectoryPath
        {
            get;
            set;
        }

        /// <summary>
        /// Held as text rather than as a bool, as IsDeleted below is.
        /// </summary>
        [FieldName(QCSchemaParams.IS_TEMP_RESULT_DELETED)]
        public string IsTempResultsDeleted
        {
            get;
            set;
        }
    
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.IS_DELETED)] 
        public string IsDeleted
        {
            get;
            set;
        }
    
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.STATE)]
        public string State
        {
            get;
            set;
        }

        [FieldName(QCSchemaParams.DURATION)]
        [ReadOnlyProperty]
        public int? Duration
        {
            get;
            set;
        }
    
        /// <summary>
        /// Unlike the other numeric fields here, TestId is a non-nullable int, so it cannot be
        /// absent and defaults to 0.
        /// </summary>
        [FieldName(QCSchemaParams.TEST_ID)]
        [ReadOnlyProperty]
        public int TestId
        {
            get;
            set;
        }
    
        /// <summary>
        /// Start and end dates are nullable, so a run that has not started or has not ended can be
        /// represented.
        /// </summary>
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.START_DATE)]
        public DateTime? StartDate
        {
            get;
            set;
        }
    
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.LOAD_GENERATORS)]
        public string LoadGenerators
        {
            get;
            set;
        }
    
        /// <summary>
        /// Nullable, so an unknown number of involved Vusers can be represented.
        /// </summary>
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.VUSERS_INVOLVED)]
        public int? VusersInvolved
        {
            get;
            set;
        }
    
        [FieldName(QCSchemaParams.END_DATE)]
        [ReadOnlyProperty]
        public DateTime? EndDate
        {
            get;
            set;
        }
    
        /// <summary>
        /// Bound to the run-name field, not to a generic name field.
        /// </summary>
        [FieldName(QCSchemaParams.RUN_NAME)]
        [ReadOnlyProperty]
        public string Name
        {
            get;
            set;
        }

        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.USER_NAME)]
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// Not marked read-only, unlike the descriptive run fields above it.
        /// </summary>
        [FieldName(QCSchemaParams.RUN_URL)]
        public string RunUrl
        {
            get;
            set;
        }
    }
}
