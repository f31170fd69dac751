/*
 * Empty unwrapped message contract for an upload reply, carrying no data.
 */
using System.ServiceModel;

namespace IXVEVO.PC.LT.Model.Transfer
{
    [MessageContract(IsWrapped = false)]
    public class UploadFileResponse
    {
        public UploadFileResponse()
        {

        }
    }
}
