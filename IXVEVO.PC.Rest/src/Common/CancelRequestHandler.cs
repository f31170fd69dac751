/*
 * Lets a pending HttpWebRequest be cancelled through ICancelable by aborting it; with a null
 * request, Cancel does nothing.
 */
using IXVEVO.PC.BL;
using System.Net;

namespace IXVEVO.PC.Rest.Common
{
    public class CancelRequestHandler : ICancelable
    {
        public CancelRequestHandler(HttpWebRequest request)
        {
            _request = request;
        }

        public void Cancel()
        {
            if (_request != null)
            {
                _request.Abort();
            }
        }

        private HttpWebRequest _request;
    }
}
