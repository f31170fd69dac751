using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// A measurement group of one data type: its members are the names matching Regex (when set)
    /// or listed in Measurments.
    /// </summary>
    [DataContract]
    public class Group
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DataType GroupType { get; set; }

        [DataMember]
        public string Regex { get; set; }

        [DataMember]
        public List<string> Measurments { get; set; }

        public Group()
        {
            Measurments = new List<string>();
        }
    }
}
