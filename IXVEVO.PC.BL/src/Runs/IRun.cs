/*
 * Describes one performance run as a named entity. It holds the controller and load generators,
 * start and end times and duration, and counters such as hits, throughput, errors and passed or
 * failed transactions. It also holds vuser and VUDs figures, the linked reservation, test instance
 * and test set, status text, comments and result paths or URLs. Every member declared here is a
 * read-write property, so the interface only carries data; loading and saving go through IRunBL,
 * which is built on IEntityBL<IRun>.
 */
using System;
using IXVEVO.PC.BL.Api;
using System.ComponentModel;

namespace IXVEVO.PC.BL.Runs
{
    public interface IRun : INamedEntity
    {
        [Description("")]
        string ControllerName
        {
            set;
            get;
        }
        /// <summary>
        /// Nullable like StartTime and EndTime, so an unknown value stays distinct from zero; check
        /// HasValue before reading Value.
        /// </summary>
        [Description("")]
        int? Duration
        {
            set;
            get;
        }
        [Description("")]
        DateTime? EndTime
        {
            set;
            get;
        }
        [Description("")]
        string LoadGenerators
        {
            set;
            get;
        }
        /// <summary>
        /// A separate member from ReservationID below. Both are plain ints, so an unset value reads
        /// as 0 rather than null.
        /// </summary>
        [Description("Reservation Id")]
        int LoadTestID
        {
            set;
            get;
        }
        /// <summary>
        /// The PC-prefixed counters down to PCVUsersAvg are non-nullable ints and read 0 when
        /// unset, while PCVUsersInvolved, PCVUsersMax and PCVUDsAmount are nullable.
        /// </summary>
        [Description("")]
        int PCHitsSecAvg
        {
            set;
            get;
        }
        [Description("")]
        int PCThroughputAvg
        {
            set;
            get;
        }
        [Description("")]
        int PCTotalErrors
        {
            set;
            get;
        }
        [Description("")]
        int PCTotalTransactFailed
        {
            set;
            get;
        }
        [Description("")]
        int PCTotalTransactPassed
        {
            set;
            get;
        }
        [Description("")]
        int PCTransactSecAvg
        {
            set;
            get;
        }
        [Description("")]
        int PCVUsersAvg
        {
            set;
            get;
        }
        [Description("")]
        int? PCVUsersInvolved
        {
            set;
            get;
        }
        [Description("")]
        int? PCVUsersMax
        {
            set;
            get;
        }
        [Description("")]
        int? PCVUDsAmount
        {
            set;
            get;
        }
        /// <summary>
        /// A string, whereas IStartRunData uses the bool IsVUDsMode and the int VUDsAmount; nothing
        /// here converts between the two forms.
        /// </summary>
        [Description("")]
        string VUDsMode
        {
            set;
            get;
        }
        [Description("")]
        int ReservationID
        {
            set;
            get;
        }
        /// <summary>
        /// ResultsStatistics and SLAData are raw strings, and this interface fixes no format for
        /// them.
        /// </summary>
        [Description("")]
        string ResultsStatistics
        {
            set;
            get;
        }
        [Description("")]
        string SLAData
        {
            set;
            get;
        }
        [Description("")]
        DateTime? StartTime
        {
            set;
            get;
        }
        /// <summary>
        /// State and Status are free strings. The status filters in IRunBL.Get take strings too, so
        /// no fixed set of values is enforced here.
        /// </summary>
        [Description("")]
        string State
        {
            set;
            get;
        }
        [Description("")]
        string Status
        {
            set;
            get;
        }
        [Description("")]
        string TempResultsDirectoryPath
        {
            set;
            get;
        }
        [Description("")]
        string TesterName
        {
            set;
            get;
        }
        [Description("")]
        string URL
        {
            set;
            get;
        }
        [Description("")]
        string RunURL
        {
            set;
            get;
        }
        [Description("")]
        string Comments
        {
            set;
            get;
        }
        [Description("")]
        DateTime? LastModified
        {
            set;
            get;
        }
        [Description("")]
        string VcVersionNumber
        {
            set;
            get;
        }

        /// <summary>
        /// These four members carry no Description attribute, unlike the properties above, so
        /// reading DescriptionAttribute through reflection finds none on them.
        /// </summary>
        int? TestInstanceId { get; set; }
        int? TestSetId { get; set; }
        string RunSubType { get; set; }
        int? PCAnalysisTemplateResId { get; set; }
    }
}
