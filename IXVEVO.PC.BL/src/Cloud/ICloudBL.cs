using System.Collections.Generic;

namespace IXVEVO.PC.BL.Cloud
{
    /// <summary>
    /// Cloud host operations.
    /// </summary>
    public interface ICloudBL { 

       /// <summary>
        /// Deprovisiones cloud host with id
        /// </summary>
        /// <param name="ids">cloud hosts Ids</param>
        /// <returns>True if deprovisioned in CSA</returns>
        bool DeprovisionCloudHost(IList<int> ids);

    }
}
