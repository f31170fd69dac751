/*
 * Two-value switch with Enable as 0 and Disable as 1.
 */
using IXVEVO.PC.BL.Api.Attributes;
using System;

namespace IXVEVO.PC.BL.PCServers
{
    [EnumRepresentation(EnumRepresentations.Text)]
    [Serializable]
    public enum SisMonitoring
    {
        Enable,
        Disable
    }
}
