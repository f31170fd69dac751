/*
 * Three serializable values; default numbering gives Auto 0, Manual 1, Filtered 2.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum HostAllocationType
    {
        Auto,
        Manual,
        Filtered,
    }
}
