/*
 * Six reservation types numbered 0 to 5 in declaration order.
 */
using System.ComponentModel;
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Reservations
{
    [EnumRepresentation(EnumRepresentations.Text)]
    public enum ReservationTypeEnum
    {
        /// <summary>
        /// Descriptions can differ from member names, as for LoadTest and Process, so a member name
        /// and its text do not always match.
        /// </summary>
        [EnumDescription("Performance Test")]
        LoadTest,
        [EnumDescription("Maintenance")]
        Maintenance,
        [EnumDescription("Data Processing")]
        DataProcessing,
        [EnumDescription("Functional Test Set")]
        FunctionalTest,
        [EnumDescription("Build Verification Suite")]
        Process,
        [EnumDescription("Read Only")]
        ReadOnly
    }
}
