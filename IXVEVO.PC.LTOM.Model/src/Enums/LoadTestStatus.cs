/*
 * Three serializable statuses: New 0 (default), Existing 1, Deleted 2.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum LoadTestStatus
    {
        New,
        Existing,
        Deleted
    }
}
