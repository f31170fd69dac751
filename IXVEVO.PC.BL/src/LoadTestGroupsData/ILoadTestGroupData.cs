using IXVEVO.PC.BL.Api;
namespace IXVEVO.PC.BL.LoadTestGroupsData
{
    /// <summary>
    /// Per-group run data for a load test, linked to an LTOM group through LTOMGroupID.
    /// </summary>
    public interface ILoadTestGroupData : IEntity
    {
        /// <summary>
        /// Gets or sets the command line parameters.
        /// </summary>
        string CommandLine
        {
            // Command line parameters, RTS and RunLogic are held as raw strings.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the LTOM Groups ID.
        /// </summary>
        int LTOMGroupID
        {
            get;
            set; 
        }
        
        /// <summary>
        /// Gets or sets the RTS.
        /// </summary>
        string RTS
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the RunLogic.
        /// </summary>
        string RunLogic
        {
            get;
            set; 
        }

        /// <summary>
        /// Gets or sets the test id.
        /// </summary>
        int TestID
        {
            get;
            set;
        }
    }
}
