/*
 * Automatic is set to -1, so Split follows as 0 and Close as 1, and the default value is Split.
 */
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Reservations
{
    [EnumRepresentation(EnumRepresentations.Text)]
    public enum PostRunTimeSlotActionsEnum
    {
        [EnumDescription("Automatic")]
        Automatic = -1,
        [EnumDescription("Split")]
        Split,
        [EnumDescription("Close")]
        Close
    }

}
