/*
 * Lists three PC server states numbered 0 to 2 in declaration order, so reordering them changes
 * the numbers; each EnumDescription holds a text key.
 */
using IXVEVO.PC.BL.Api.Attributes;
using System;

namespace IXVEVO.PC.BL.PCServers
{
    [EnumRepresentation(EnumRepresentations.ListNamesBased)]
    [Serializable]
    public enum PCServerState
    {
        [EnumDescription("SERVER_STATE_OPERATIONAL")]
        Operational,
        [EnumDescription("SERVER_STATE_NON_OPERATIONAL")]
        NonOperational,
        [EnumDescription("SERVER_STATE_UNAVAILABLE")]
        Unavailable
    }
}
