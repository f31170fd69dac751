/*
 * Serializable enum of two kinds, Virtual 0 as default, Actual 1.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum HostType
    {
        Virtual,
        Actual
    }
}
