/*
 * Three serializable settings: Disabled 0 (default), PerGroup 1, PerLG 2.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum NetworkVirtualizationState
    {
        Disabled,
        PerGroup,
        PerLG
    }
}
