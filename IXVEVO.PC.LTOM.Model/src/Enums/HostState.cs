/*
 * Three serializable states; Operational is 0 and so the default value.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum HostState
    {
        Operational,
        NonOperational,
        Unavailable
    }
}
