/*
 * AUT environment folder business logic that also lists child nodes under a parent id.
 */
using IXVEVO.PC.BL.Api;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.AutEnvironment
{
    public interface IAUTEnvironmentFolderBL : IEntityBL<IAUTEnvironmentFolder>
    {
        IEnumerable<IAUTEnviromentFolderNode> GetChildren(int parentId);
    }
}
