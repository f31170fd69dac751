/*
 * Per-group part of the error model, pairing a group ID with its invalidities; GroupInvalidity
 * isn't initialized here and stays null until set.
 */
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections.ObjectModel;

using System.Runtime.Serialization;

using System.Xml.Serialization;

namespace IXVEVO.PC.BL.LoadTests.Wrappers.ErrorsModel
{
    [Serializable]
    [XmlRoot("GroupModel")]
    [DataContract]
    public class GroupModel
    {
        [XmlArray("Invalidities")]
        [XmlArrayItem("Invalidity", typeof(Invalidity))]
        [DataMember]
        public Collection<Invalidity> GroupInvalidity { get; set; } 

        [DataMember]
        public int ID { get; set; }
    }
}
