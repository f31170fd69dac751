/*
 * Maps a post-run action string from the QC list names to PostRunAction by exact, case-sensitive
 * comparison; null or any unmatched string gives DoNothing.
 */
using IXVEVO.PC.QC.Common;
using QCListNames = IXVEVO.PC.QC.Common.QCListNames;

namespace IXVEVO.PC.LT.Model.Utils
{
    public class PostRunActionConverter
    {
        public static PostRunAction Convert(string qcPostRunAction)
        {
            if (qcPostRunAction == QCListNames.ListNames.POST_RUN_ACTION_COLLATE_AND_ANALYZE)
                return PostRunAction.CollateAnalyze;
            else if (qcPostRunAction == QCListNames.ListNames.POST_RUN_ACTION_COLLATE)
                return PostRunAction.CollateOnly;
            else
                return PostRunAction.DoNothing;
        }
    }
}
