/*
 * Extension methods that convert server flag values to bool. A string must be exactly "Y" or "N".
 * A permission value maps Yes to true and both No and OwnerOnly to false, and any other value
 * throws.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Rest.Exceptions;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.Rest.Serializers
{
    public static class SerializaitonHelper
    {
        public static bool FromQCBool(this string qcBool)
        {
            // The comparison is exact and case-sensitive, so "y", " Y" or null all fall through to
            // the PCException.
            if (qcBool == "Y")
                return true;
            else if (qcBool == "N")
                return false;
            else
                throw new PCException("Can't parse QC bool");
        }

        public static bool FromQCPermissionValue(this permissionValueType permissionValue)
        {
            switch (permissionValue)
            {
                case permissionValueType.Yes:
                    return true;
                case permissionValueType.No:
                    return false;
                // OwnerOnly is treated the same as not granted.
                case permissionValueType.OwnerOnly:
                    return false;
                default:
                    throw new System.ArgumentOutOfRangeException("permissionValue is not defined");
            }
        }
    }
}
