/*
 * Carries the failure reason for a host reboot command in the resource's "failureReason" field.
 * The class has no access modifier, so it is internal to its assembly.
 */
using Resource = IXVEVO.PC.Rest.Resource;

namespace IXVEVO.PC.BL.QC.Hosts
{
    class RebootHostData : Resource, BL.Hosts.IRebootHostData
    {
        public string FailureReason { get { return this["failureReason"].ToString(); } set { this["failureReason"] = value; } }
    }
}
