/*
 * Extension methods that derive an entity's version-control state from its status, user name and
 * version number, plus a project-wide versioning check through the registered project business
 * logic.
 */
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System;

namespace IXVEVO.PC.BL.Versions
{
    public static class VcHelper
    {
        /// <summary>
        /// True only when versioning applies to the entity and its status is not Checked_Out.
        /// </summary>
        public static bool IsCheckedIn(this IVersionedEntity versionedEntity, bool isVersionedProject)
        {
            return IsVersioningEnabled(versionedEntity, isVersionedProject) && !IsCheckedOut(versionedEntity);
        }

        public static bool IsCheckedOut(this IVersionedEntity versionedEntity)
        {
            return !String.IsNullOrEmpty(versionedEntity.VcStatus) && versionedEntity.VcStatus == VcStatus.Checked_Out.ToString();
        }

        public static bool IsCheckedOutByMe(this IVersionedEntity versionedEntity)
        {
            // Requires a checked-out status and a non-empty user name, which must match the
            // current app context's user, ignoring case under the current culture.
            return
                IsCheckedOut(versionedEntity) &&
                !String.IsNullOrEmpty(versionedEntity.VcUserName) && String.Equals(versionedEntity.VcUserName, AppContext.Current.UserName, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool IsVersioningEnabled(this IVersionedEntity versionedEntity, bool isVersionedProject)
        {
            // A set version number decides on its own: "0" gives false and "2" gives true, while
            // non-numeric text makes Int32.Parse throw.
            if (!String.IsNullOrEmpty(versionedEntity.VcVersionNumber))
            {
                return Int32.Parse(versionedEntity.VcVersionNumber) > 0;
            }

            return isVersionedProject;
        }

        public static bool IsVersioningEnabled()
        {
            IProjectBL projectBL = BLRegistry.Resolve<IProjectBL>();
            return projectBL.IsVersioningEnabled();
        }
    }
}
