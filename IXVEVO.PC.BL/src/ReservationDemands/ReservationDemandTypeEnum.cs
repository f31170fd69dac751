/*
 * Three demand types, Automatic 0, Manual 1 and Filtered 2, each with a description equal to its
 * name.
 */
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.ReservationDemands
{
    [EnumRepresentation(EnumRepresentations.Text)]
    public enum ReservationDemandTypeEnum
    {
        [EnumDescription("Automatic")]
        Automatic,
        [EnumDescription("Manual")]
        Manual,
        [EnumDescription("Filtered")]
        Filtered
    }
}
