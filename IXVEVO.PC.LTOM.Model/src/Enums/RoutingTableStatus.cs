/*
 * Three serializable states; NotInitialized is 0, so it is the default.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum RoutingTableStatus
    {
        NotInitialized,
        Initialized,
        InitializingFailed
    }
}
