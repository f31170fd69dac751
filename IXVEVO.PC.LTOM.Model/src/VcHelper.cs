using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// Extension helpers for reading version-control state.
    /// </summary>
    public static class VcHelper
    {

        // check if entity is versioned
        public static bool IsVersioned(this IVersionedProperties ltomVersionedEntity)
        {
            // Only a version number above zero counts as versioned; null or zero does not.
            if (ltomVersionedEntity.VcVersionNumber != null)
                return (ltomVersionedEntity.VcVersionNumber.Value > 0);
            return false;
        }

        // check if entity is checked out
        public static bool IsCheckedOut(this IVersionedProperties ltomVersionedEntity)
        {
            // The status is compared as text against the enum name.
            return ltomVersionedEntity.IsVersioned() && 
                   !string.IsNullOrEmpty(ltomVersionedEntity.VcStatus) && 
                   ltomVersionedEntity.VcStatus == VcStatus.Checked_Out.ToString();
        }

        // check if entity is checked out by a specific user
        public static bool IsCheckedOutBy(this IVersionedProperties ltomVersionedEntity, string username)
        {
            // The user name match ignores case under the current culture.
            return ltomVersionedEntity.IsCheckedOut() && 
                   !string.IsNullOrEmpty(ltomVersionedEntity.VcUserName) && 
                    string.Equals(ltomVersionedEntity.VcUserName, username, System.StringComparison.CurrentCultureIgnoreCase);
        }

        // check if a script can be used in a test or group
        private static bool IsScriptValid(this Script script, string user)
        {
            // Rejected only when someone else has it checked out and the check-in time holds the
            // text "1".
            bool isValid = true;
            if (script.IsCheckedOut() && !script.IsCheckedOutBy(user) && script.VcCheckInTime == "1")
            {
                isValid = false;
            }
         

            return isValid;
        }
    }
}
