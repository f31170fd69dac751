/*
 * Standard entity operations for personalizations, plus clone, persist and two Get overloads keyed
 * by path.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Personalizations
{
    public interface IPersonalizationBL : IEntityBL<IPersonalization>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPersonalization>
    {
        /// <summary>
        /// Copies from one user name and path to another.
        /// </summary>
        void Clone(string userName, string path, string newUserName, string newPath);

        IList<IPersonalization> Get(string path, int entityId);

        void Persist(IPersonalization personalization);

        /// <summary>
        /// Unlike the other Get, this one also takes a user name and returns a single item.
        /// </summary>
        IPersonalization Get(string userName, string path, int id);
    }
}
