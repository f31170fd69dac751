/*
 * Contract for reading entity metadata: list data by id, and the fields, a single field,
 * capabilities and permissions for an entity name, plus the list of extensions.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Metadata;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Rest.Configuration;
using IXVEVO.PC.Rest.Serializers;
using System.Collections.Generic;

namespace IXVEVO.PC.Rest.Metadata
{
    public interface IMetadataProxy
    {
        BL.Metadata.ListData GetList(int id);
        Fields GetFields(string entityName);
        Field GetField(string entityName, string fieldName);
        Capabilities GetCapabilities(string entityName);
        Permissions GetPermissions(string entityName);
        IList<Extension> GetExtensions();
    }
}
