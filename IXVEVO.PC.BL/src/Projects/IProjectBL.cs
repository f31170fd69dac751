/*
 * Adds project lookups to the standard operations: by domain and name, by puid or a list of puids,
 * and for active, current and lab projects.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Projects
{
    // Enriched interface of base project entity BL
    //
    public interface IProjectBL : IEntityBL<IProject>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IProject>
    {
        IProject Get(string domain, string project);

        /// <summary>
        /// Single-string overload, distinct from Get(domain, project), which takes two strings.
        /// </summary>
        IProject Get(string puid);

        IList<IProject> GetByPUIDs(IEnumerable<string> puids);

        IList<IProject> GetAllActive();

        IProject GetCurrent();

        bool IsVersioningEnabled();

        IProject GetLabProject();
    }
}
