/*
 * Three validity states numbered in order, DELETED 0, INVALID 1 and VALID 2; each description is a
 * text key.
 */
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Reservations
{
    [EnumRepresentation(EnumRepresentations.ListNamesBased)]
    public enum LoadTestValidityEnum
    {
        [EnumDescription("LOAD_TEST_VALIDITY_DELETED")]
        DELETED,
        [EnumDescription("LOAD_TEST_VALIDITY_INVALID")]
        INVALID,
        [EnumDescription("LOAD_TEST_VALIDITY_VALID")]
        VALID
    }
}
