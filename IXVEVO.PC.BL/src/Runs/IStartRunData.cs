/*
 * Carries the inputs passed to ITestInstanceBL.StartRun: which test to run and for how long, the
 * reservation to use and what to do with the hosts afterwards. It also says whether VUDs mode is
 * on and how many VUDs to use, with optional environment and topology settings.
 */
using IXVEVO.PC.BL.Reservations;
using System.ComponentModel;

namespace IXVEVO.PC.BL.Runs
{
    public interface IStartRunData
    {
        [Description("Test duration")]
        int Duration { get; set; }

        [Description("ID of test that will run")]
        int TestId { get; set; }

        [Description("Choose how to leave the hosts after run: release, reserved, reboot")]
        PostRunActionEnum PostRunAction { get; set; }

        [Description("True if needs to run in vuds mode")]
        bool IsVUDsMode { get; set; }

        [Description("Vuds amount")]
        int VUDsAmount { get; set; }

        /// <summary>
        /// A plain int, so an absent reservation is given as 0, not null.
        /// </summary>
        [Description("Id of reservation in which to run. 0 ir empty if does not exist")]
        int ReservationId { get; set; }

        /// <summary>
        /// The configuration id here and TopologyAction below are nullable and can stay null, while
        /// TopologyName and TopologyID are strings.
        /// </summary>
        [Description("envChange")]
        int? AUTEnvironmentConfigurationID { get; set; }
        [Description("envChange")]
        string TopologyName { get; set; }
        [Description("envChange")]
        string TopologyID { get; set; }
        [Description("envChange")]
        TopologyActionEnum? TopologyAction { set; get; }
    }

   
}
