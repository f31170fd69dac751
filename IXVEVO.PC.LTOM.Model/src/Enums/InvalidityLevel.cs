/*
 * Serializable severity levels with explicit values and EnumText keys.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum InvalidityLevel
    {
        /// <summary>
        /// Zero, so Error is the default.
        /// </summary>
        [EnumText("InvalidityLevelError")]
        Error = 0,
        [EnumText("InvalidityLevelWarning")]
        Warning = 1,
        [EnumText("InvalidityLevelInfo")]
        Info = 2
    }
}
