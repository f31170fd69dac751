/*
 * Serializable platform enum; Windows is 0, the default, and UNIX 1.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum HostPlatform
    {
        Windows,
        UNIX
    }
}
