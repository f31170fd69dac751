/*
 * Five topology actions numbered 0 to 4 in order; the type is marked ListNamesBased and each
 * EnumDescription is a text key.
 */
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Reservations
{
    [EnumRepresentation(EnumRepresentations.ListNamesBased)]    
    public enum TopologyActionEnum
    {
        [EnumDescription("TOPOLOGY_ACTION_PROVISION")]
        PROVISION,
        [EnumDescription("TOPOLOGY_ACTION_DEPLOY")]
        DEPLOY,
        [EnumDescription("TOPOLOGY_ACTION_DEPROVISION")]
        DEPROVISION,
        [EnumDescription("TOPOLOGY_ACTION_UNDEPLOY")]
        UNDEPLOY,
        [EnumDescription("TOPOLOGY_ACTION_REDEPLOY")]
        REDEPLOY
    }
}
