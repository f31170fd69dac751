/*
 * XML and data-contract shape of a load test's validation errors. It holds the test's ID and name,
 * its own invalidities under "Invalidities", and one GroupModel per group under "GroupsModel".
 */
using IXVEVO.PC.LTOM.Model;
using System;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

using System.Xml.Serialization;

namespace IXVEVO.PC.BL.LoadTests.Wrappers.ErrorsModel
{
    [Serializable]
    [XmlRoot("ErrorsPersistenceModel")]
    [DataContract]
    public class ErrorsPersistenceModel : IBasicProperties 
    {

        [DataMember]
        [XmlArray("GroupsModel")]
        [XmlArrayItem("GroupModel", typeof(GroupModel))]
        public Collection<GroupModel> Groups
        {
            get;
            set;
        }

        [DataMember]
        [XmlArray("Invalidities")]
        [XmlArrayItem("Invalidity", typeof(Invalidity))]
        public Collection<Invalidity> LoadTestInvalidity { get; set; }

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name{ get; set; }

        /// <summary>
        /// Both collections start empty, so serializing or adding to them meets no null unless a
        /// caller sets one to null.
        /// </summary>
        public ErrorsPersistenceModel()
        {
            LoadTestInvalidity = new Collection<Invalidity>();
            Groups = new Collection<GroupModel>();
        }

    }
}
