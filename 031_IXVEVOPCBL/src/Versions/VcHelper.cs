/*
 * Extension methods read version-control state from an entity's VcStatus, VcUserName and
 * VcVersionNumber, and a static overload asks the project business logic whether versioning is on
 * for the project.
 */
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System;

namespace IXVEVO.PC.BL.Versions
{
    public static class VcHelper
    {
        public static bool IsCheckedIn(this IVersionedEntity versionedEntityEntity, bool isVersionedProject)
        {
            // Checked in means versioning is on for the entity and its status is not Checked_Out.
            return IsVersioningEnabled(versionedEntityEntity, isVersionedProject) && !IsCheckedOut(versionedEntityEntity);
        }

        public static bool IsCheckedOut(this IVersionedEntity versionedEntityEntity)
        {
            return !String.IsNullOrEmpty(versionedEntityEntity.VcStatus) && versionedEntityEntity.VcStatus == VcStatus.Checked_Out.ToString();
        }

        public static bool IsCheckedOutByMe(this IVersionedEntity versionedEntityEntity)
        {
            // Compares the stored user name with the current user's name, ignoring case under the
            // current culture.
            return
                IsCheckedOut(versionedEntityEntity) &&
                !String.IsNullOrEmpty(versionedEntityEntity.VcUserName) && String.Equals(versionedEntityEntity.VcUserName, AppContext.Current.UserName, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool IsVersioningEnabled(this IVersionedEntity versionedEntityEntity, bool isVersionedProject)
        {
            // A version number on the entity wins over the project flag: "3" gives true and "0"
            // gives false even in a versioned project; Int32.Parse throws on non-numeric text.
            if (!String.IsNullOrEmpty(versionedEntityEntity.VcVersionNumber))
            {
                return Int32.Parse(versionedEntityEntity.VcVersionNumber) > 0;
            }

            return isVersionedProject;
        }

        public static bool IsVersioningEnabled()
        {
            // Resolves the project business logic from the registry on each call.
            IProjectBL projectBL = BLRegistry.Resolve<IProjectBL>();
            bool isVersioningEnabled = projectBL.IsVersioningEnabled();
            return isVersioningEnabled;
        }
    }
}
