/*
 * Defines a named entity that adds only a string Description.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LinkedApplications
{
    public interface ILinkedApplication : INamedEntity
    {
        string Description
        {
            get;
            set;
        }
    }
}
