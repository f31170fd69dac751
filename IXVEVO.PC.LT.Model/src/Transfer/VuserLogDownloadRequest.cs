/*
 * Extends the download request with Vuser and group names, under its own wrapper name in the same
 * namespace.
 */
#region Using Directives

using System;
using System.ServiceModel;
using IXVEVO.PC.LTOM.Model;

#endregion

namespace IXVEVO.PC.LT.Model.Transfer
{
    [MessageContract(WrapperName = "VuserLogDownloadRequest", WrapperNamespace = "http://www.vendor.example/LTOP/2009/09", IsWrapped = true)]
    public class VuserLogDownloadRequest : DownloadRequest
    {
        /// <summary>
        /// Orders 1 and 2 place these after the inherited FileName, which has Order 0.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.vendor.example/LTOP/2009/09", Order = 1)]
        public String VuserName { get; set; }

        [MessageBodyMember(Namespace = "http://www.vendor.example/LTOP/2009/09", Order = 2)]
        public String GroupName { get; set; }

        public VuserLogDownloadRequest() { }
        /// <summary>
        /// Sets only FileName; VuserName and GroupName stay null until assigned.
        /// </summary>
        public VuserLogDownloadRequest(String fileName)
        {
            this.FileName = fileName;
        }
    }
}
