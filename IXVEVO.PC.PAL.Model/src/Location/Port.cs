/*
 * A port range given by Start and End, serialized as fields.
 */
namespace IXVEVO.PC.PAL.Model.Location
{
    using System.Runtime.Serialization;

    [DataContract]
    public class Port
    {
        [DataMember]
        public int Start;

        [DataMember]
        public int End;

    }
}
