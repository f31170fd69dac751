using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.QC.Api;
using System;
namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Command BL command for for fetching the Realized Topology from Environment Configuration.
    /// </summary>
  
    public class RealizedTopologiesCommandBL:CommandBL, IRealizedTopologiesCommandBL
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RealizedTopologiesCommandBL));

        #region constructor
        /// <summary>
        /// Constructor of RealizedTopologiesCommandBL.
        /// </summary>
        public RealizedTopologiesCommandBL() : base("aut-environment-configurations") 
        {
        }
        #endregion

        #region implement IRealizedTopologiesCommandBL method

        /// <summary>
        /// Get the realized topologies for the specified Environment Configuration.
        /// </summary>
        /// <param name="id">The id of the specified Environment Configuration.</param>
        /// <returns>The RealizedTopology.</returns>
        public IRealizedTopology Get(int id)
        {
            // A new result instance is resolved and filled by Execute.
            IRealizedTopology result = BLRegistry.Resolve<IRealizedTopology>();
            try
            {
                Execute("getrealizedtopologies", null, result, id);
            }
            catch (Exception e)
            {
                // Failures are only logged. The caller then gets the empty result instance rather
                // than an exception.
                _logger.Error("", e);
            }
            return result;
        }
        #endregion
    }
}
