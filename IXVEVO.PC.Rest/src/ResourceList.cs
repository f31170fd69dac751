/*
 * A plain list of resources exposed through IResourceList, adding no members.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.Rest
{
    public class ResourceList<TResource> : List<TResource>, IResourceList<TResource> where TResource : class, IRestResource, new()
    {
    }
}
