/*
 * Two serializable modes, each tagged with an EnumText attribute.
 */
using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    [Serializable]
    public enum HostDistributionModes
    {
        [EnumText("AssignLoadGeneratorsToGroupsManually")]
        AssignLoadGeneratorsToGroupsManually = 1,
        /// <summary>
        /// Explicit zero makes this the type's default value.
        /// </summary>
        [EnumText("AssignAllLoadGeneratorsToEachGroup")]
        AssignAllLoadGeneratorsToEachGroup = 0
    }
}
