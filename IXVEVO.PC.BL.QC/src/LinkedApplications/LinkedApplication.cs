/*
 * Maps a named linked-application entity with a name and description. LinkedApplicationBL gives
 * access to it and only supplies the "pc-linked-applications" collection name to the inherited
 * entity operations.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.LinkedApplications;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.LinkedApplications
{
    public class LinkedApplication : Api.NamedResource, ILinkedApplication
    {
        public LinkedApplication() : base("pc-linked-application")
        {
        }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("description")]
        public string Description { get; set; }
    }

    public class LinkedApplicationBL : Api.EntityBL<ILinkedApplication, LinkedApplication>, ILinkedApplicationBL
    {
        public LinkedApplicationBL() : base("pc-linked-applications")
        {
        }
    }
}
