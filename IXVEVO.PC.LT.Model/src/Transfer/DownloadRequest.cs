/*
 * Wraps a file name as a WCF request message with a fixed wrapper name and namespace.
 */
using System;
using System.ServiceModel;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model.Transfer
{
    [MessageContract(WrapperName = "DownloadRequest", WrapperNamespace = "http://www.vendor.example/LTOP/2009/09", IsWrapped = true)]
    public class DownloadRequest
    {
        /// <summary>
        /// Order 0 puts FileName first, so members added by derived messages such as
        /// VuserLogDownloadRequest follow it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.vendor.example/LTOP/2009/09", Order = 0)]
        public String FileName { get; set; }

        public DownloadRequest() { }
        public DownloadRequest(String fileName)
        {
            this.FileName = fileName;
        }
    }
}
