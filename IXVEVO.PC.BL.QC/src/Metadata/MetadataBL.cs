/*
 * Serves entity metadata (capabilities, fields, permissions, lists and extensions) by passing each
 * call straight to a MetadataProxy. Arguments and results are not changed and nothing is cached.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Metadata;
using IXVEVO.PC.Rest.Metadata;


namespace IXVEVO.PC.BL.QC.Metadata
{
    public class MetadataBL : IMetadataBL
    {
        /// <summary>
        /// Each MetadataBL instance creates its own proxy when it is constructed, and all six
        /// methods go through it.
        /// </summary>
        private readonly IMetadataProxy _proxy = new MetadataProxy();

        public Capabilities GetCapabilities(string entityName)
        {
            return _proxy.GetCapabilities(entityName);
        }

        public ListData GetList(int id)
        {
            return _proxy.GetList(id);
        }

        public Fields GetFields(string entityName)
        {
            return _proxy.GetFields(entityName);
        }

        public Field GetField(string entityName, string fieldName)
        {
            return _proxy.GetField(entityName, fieldName);
        }

        public Permissions GetPermissions(string entityName)
        {
            return _proxy.GetPermissions(entityName);
        }

        public IList<Extension> GetExtensions()
        {
            return _proxy.GetExtensions();
        }
    }
}
