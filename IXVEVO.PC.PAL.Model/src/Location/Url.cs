/*
 * Serializable wrapper around a single address string, its only data contract member.
 */
namespace IXVEVO.PC.PAL.Model.Location
{
    using System.Runtime.Serialization;

    [DataContract]
    public class Url
    {
        [DataMember]
        public string Address
        {
            get;
            set;
        }
    }
}
