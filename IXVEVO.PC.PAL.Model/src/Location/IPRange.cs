/*
 * Serializable address range with an SSL flag and a list of port ranges.
 */
namespace IXVEVO.PC.PAL.Model.Location
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class IPRange
    {
        [DataMemberAttribute]
        public string Range
        {
            get;
            set;
        }
        /// <summary>
        /// Only the list reference is exposed, so callers add ports in place; the backing field is
        /// what gets serialized.
        /// </summary>
        public IList<Port> Ports
        {
            get
            {
                return _ports;
            }
        }
         [DataMemberAttribute]
        public bool UseSSL
        {
            get;
            set;
        }
        #region private fields
        [DataMemberAttribute]
        private IList<Port> _ports = new List<Port>();
        #endregion
    }
}
