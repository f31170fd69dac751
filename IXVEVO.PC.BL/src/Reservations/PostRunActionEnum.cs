/*
 * Post-run actions with DoNothing as 0, CollateOnly as 1 and CollateAnalyze as 2, so
 * default(PostRunActionEnum) is DoNothing.
 */
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Reservations
{
    [EnumRepresentation(EnumRepresentations.ListNamesBased)]
    public enum PostRunActionEnum
    {
        [EnumDescription("POST_RUN_ACTION_DO_NOT_COLLATE_RESULTS")]
        DoNothing,
        [EnumDescription("POST_RUN_ACTION_COLLATE")]
        CollateOnly,
        [EnumDescription("POST_RUN_ACTION_COLLATE_AND_ANALYZE")]
        CollateAnalyze
    }

}
