/*
 * Holds the two alert sub type strings; a comparison against an alert's sub type must match them
 * exactly.
 */
namespace IXVEVO.PC.BL.Alerts
{
    public static class AlertConsts
    {
        // Alert "sub type" constant strings
        //
        public const string ALERT_SUB_TYPE_BASED_ON_RESOURCE = "basedOnResource";
        public const string ALERT_SUB_TYPE_CUSTOM_EMAIL = "customEmail";
    }
}
