/*
 * Contract for analysis output: pages keyed by int, plus separate synthetic and input session
 * lists with their hit totals and session counts.
 */
using System.Collections.Generic;


namespace IXVEVO.PC.PAL.PresentationModel.PresenterApi
{
    public interface ISWATOutput
    {
        Dictionary<int, ISWATPage> PagesCollection { get; set; }

        List<ISessionlet> GetSyntheticSessions();
        List<ISessionlet> GetInputSessions();

        /// <summary>
        /// These per-session lookups each take an int id.
        /// </summary>
        int GetSessionPageCount(int id);
        double GetSessionPercent(int id);
        double GetSessionIterationCount(int id);

        int GetInputTotalHits();
        int GetSyntheticTotalHits();
        int GetInputSessionsCount();
        int GetSyntheticSessionsCount();


    }
}
