/*
 * Sends host deprovisioning requests through CommandBL as a JSON body built by hand.
 */
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.Cloud
{
    public class CloudBL : CommandBL, ICloudBL
    {
        private const string TERMINATE_CLOUD_HOST_REST = "deprovision/requests";

        public CloudBL() : base(@"cloud")
        {
        }
      
        public bool DeprovisionCloudHost(IList<int> ids)
        {
            // For ids [3, 7] the body becomes {"hostIds":[3,7]}, and an empty list gives
            // {"hostIds":[]}.
            var requestBody = $@"{{""hostIds"":[{string.Join(",", ids)}]}}";
            ExecuteJsonCommand(TERMINATE_CLOUD_HOST_REST, requestBody);

            // The result of ExecuteJsonCommand is not examined, so true is returned whenever that
            // call returns.
            return true;
        }
    }
}
