/*
 * Serializable set of URLs and IP ranges. Each list is exposed only as a reference and filled in
 * place, while the private fields are the data contract members.
 */
namespace IXVEVO.PC.PAL.Model.Location
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// We only support domain, IP, and a set of Ports.
    /// </summary>
    [DataContract]
    public class Network
    {
        public IList<Url> Urls
        {
            get
            {
                return _uRLs;
            }
        }
        public IList<IPRange> IPs
        {
            get
            {
                return _iPs;
            }
        }
        #region private fields
        [DataMember]
        private IList<Url> _uRLs = new List<Url>();
        [DataMember]
        private IList<IPRange> _iPs = new List<IPRange>();
        #endregion
    }
}
