/*
 * Serializable two-value enum; Internal is 0, External is 1.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum InvaliditySource
    {
        Internal,
        External
    }
}
