using System.Collections.Generic;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// A list of resources of one type, as read from or sent to an entity collection.
    /// </summary>
    public interface IResourceList<TResource> : IList<TResource> where TResource : class, IRestResource, new()
    {
    }
}
