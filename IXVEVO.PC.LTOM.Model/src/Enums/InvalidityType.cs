/*
 * Four serializable categories numbered 0 to 3, Loadtest being the default.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum InvalidityType
    {
        Loadtest,
        Group,
        Resource,
        License
    }
}
