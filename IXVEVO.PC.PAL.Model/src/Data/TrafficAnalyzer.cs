/*
 * These static helpers size load for recorded traffic. Sessionless hit counts are merged from a
 * tab-separated file into the page dictionary. Those pages are then split into groups, and each
 * group gets its own virtual user count and pacing. GetRoundPercent decides which pages keep a
 * non-zero share for both steps. Other helpers derive a flow's duration, its virtual users and
 * pacing, and pick flows up to a coverage percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

namespace IXVEVO.PC.PAL.Model.Data
{
    public class TrafficAnalyzer
    {
        /// <summary>
        /// Mutates sessionPages in place, and a missing file does nothing. A non-numeric link or
        /// count makes int.Parse throw.
        /// </summary>
        public static void JoinSessionlessTraffic(string sessionlessTrafficFile, Dictionary<int, ScenarioPage> sessionPages)
        {
            if (File.Exists(sessionlessTrafficFile))
            {
                //read all lines from sessionless file, not from comments and split trafic data
                var lines = File.ReadAllLines(sessionlessTrafficFile).Where(a => !a.StartsWith("#"));
                string[] parts;
                int link;

                foreach (string line in lines)
                {
                    // Expected columns are link, URL, sessionless count and average response time;
                    // lines with fewer than three columns are skipped, and three-column lines only
                    // update pages already known.
                    parts = line.Split('\t');
                    if (parts.Length > 2)
                    {
                        //join with session pages
                        link = int.Parse(parts[0]);
                        if (!sessionPages.ContainsKey(link))
                        {
                            if (parts.Length < 4) { continue; }
                            // The response time is parsed with the invariant culture and rounded
                            // with Math.Round's default to-even rule, so "12.6" becomes 13 and
                            // "12.5" becomes 12.
                            sessionPages.Add(link, new ScenarioPage() { Url = parts[1], AverageResponseTimeInMilliseconds = (int)Math.Round(double.Parse(parts[3], CultureInfo.InvariantCulture)) });
                        }
                        // The count is overwritten rather than added, so if a link appears twice,
                        // its last line wins.
                        sessionPages[link].SessionlessCount = int.Parse(parts[2]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns round(hits / logDuration * 10) over the pages whose rounded share is non-zero,
        /// and reports pacing through the out parameter. For example, 600 hits over 3600 gives
        /// round(1.67) = 2 users with pacing 10. For 100 hits over 3600, round(0.28) = 0, so the
        /// result is clamped to 1 user with pacing round(3600 / 100) = 36.
        /// </summary>
        public static int GetSessionlessVuserAmount(Dictionary<int, ScenarioPage> pages, int logDuration, out int pacing)
        {
            pacing = 10;
            List<double> sessionlessPercents = new List<double>();
            int sessionlessCount = pages.Where(p => !p.Value.IsIgnoredFromSessionlessTraffic && p.Value.SessionlessCount > 0).Sum(p => p.Value.SessionlessCount);

            foreach (var page in pages)
            {
                if (!page.Value.IsIgnoredFromSessionlessTraffic && page.Value.SessionlessCount > 0)
                {
                    sessionlessPercents.Add((double)page.Value.SessionlessCount / sessionlessCount);
                }
            }

            // Both loops use the same filter over the same dictionary order, so pos lines up with
            // the indexes of roundPercents.
            int[] roundPercents = GetRoundPercent(sessionlessPercents);

            int sessionlessHitsInPages = 0;
            int pos = 0;

            foreach (var page in pages)
            {
                if (!page.Value.IsIgnoredFromSessionlessTraffic && page.Value.SessionlessCount > 0)
                {
                    // A page whose share rounds to 0% adds nothing to the hit total.
                    if (roundPercents[pos] > 0)
                    {
                        sessionlessHitsInPages += page.Value.SessionlessCount;
                    }
                    pos++;
                }
            }

            int result = (int)Math.Round((double)(sessionlessHitsInPages) / logDuration * 10);

            if (result <= 1)
            {
                //pacing
                pacing = (int)Math.Round((double)(logDuration) / sessionlessHitsInPages);
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// Builds groups greedily from pages sorted by sessionless count, largest first. Starting
        /// at startPageIndex, pages are added one at a time. When the newest page's rounded share
        /// drops to 0%, that page is removed and the group closes, and the next group starts at
        /// that page. For example, with counts 1000 and 4, the shares are 99.6 and 0.4, which round
        /// to 100 and 0, so the groups are {1000} and {4}.
        /// </summary>
        public static List<SessionlessGroup> GetSessionlessGroups(Dictionary<int, ScenarioPage> pages, int logDuration)
        {
            List<SessionlessGroup> result = new List<SessionlessGroup>();
            //sorted pages by sessionless 
            List<KeyValuePair<int, ScenarioPage>> sortedPages = pages.Where(p => !p.Value.IsIgnoredFromSessionlessTraffic && p.Value.SessionlessCount > 0).OrderByDescending(p => p.Value.SessionlessCount).ToList();
            int startPageIndex = 0;
            int nextStartPageIndex = 0;
            int pacing;

            while (startPageIndex < sortedPages.Count())
            {
                List<int> groupPages = new List<int>();
                List<double> sessionlessPercents = new List<double>();

                for (int i = startPageIndex; i < sortedPages.Count(); i++)
                {
                    groupPages.Add(sortedPages[i].Key);

                    foreach (int page in groupPages)
                    {
                        sessionlessPercents.Add((double)pages[page].SessionlessCount / groupPages.Sum(pg=>pages[pg].SessionlessCount));
                    }

                    int[] roundPercents = GetRoundPercent(sessionlessPercents);

                    // A one-page group always rounds to 100, so every group keeps at least one
                    // page and the outer loop always advances.
                    if (roundPercents.Last() == 0)
                    {
                        groupPages.RemoveAt(groupPages.Count - 1);
                        break;
                    }
                    // This counts accepted pages, so it ends at the index of the first rejected
                    // page, or at the end of the list.
                    nextStartPageIndex++;
                    sessionlessPercents.Clear();
                }

                startPageIndex = nextStartPageIndex;

                // Users and pacing are computed from this group's pages alone.
                int groupVusers = GetSessionlessVuserAmount(groupPages.ToDictionary(pg=>pg, pg=>pages[pg]), logDuration, out pacing);

                result.Add(new SessionlessGroup() { Pages = groupPages.ToArray(), Vusers = groupVusers, Pacing = pacing });

                groupPages.Clear();

            }
            
            return result;
        }

        /// <summary>
        /// Rounds fractions to whole percentages that sum to 100, using the largest remainder
        /// method. Each fraction is scaled by 100 and truncated. One point is then added to the
        /// largest remaining decimal part, and that part is zeroed, until the sum reaches 100. Ties
        /// go to the lowest index, so three shares of 1/3 become 34, 33, 33. An empty input returns
        /// null.
        /// </summary>
        public static int[] GetRoundPercent(List<double> unroundedPercent)
        {
            if (unroundedPercent.Count == 0) { return null; }
            List<int> roundedPercents = new List<int>();
            List<double> decimalParts = new List<double>();
            for (int i = 0; i < unroundedPercent.Count; i++)
            {
                double unroundedPercentPart = unroundedPercent[i] * 100;
                roundedPercents.Add((int)Math.Truncate(unroundedPercentPart));
                decimalParts.Add(unroundedPercentPart - Math.Truncate(unroundedPercentPart));
            }

            while (roundedPercents.Sum() < 100)
            {
                var maxDecimal = decimalParts.Max();
                var targetIndex = decimalParts.FindIndex(n => n == maxDecimal);
                decimalParts[targetIndex] = 0;
                roundedPercents[targetIndex]++;
            }
            return roundedPercents.ToArray();
        }

        /// <summary>
        /// Adds the average response time of each page in the flow, counting a repeated page id
        /// each time, to the rounded sum of think times. Every page id must be a key in pages.
        /// </summary>
        public static int GetFlowDurationInMiliseconds(ScenarioFlow flow, Dictionary<int, ScenarioPage> pages)
        {
            int totalResponseTime = flow.Pages.Sum(p => pages[p].AverageResponseTimeInMilliseconds);
            int totalThinkTime = (int)Math.Round((flow.ThinkTimes).Sum());

            return totalResponseTime + totalThinkTime;
        }

        /// <summary>
        /// Scales iterations by the flow's share of the scenario time, capped at iterations and
        /// never below 1. For example, 120 iterations with a 30000 ms flow in a 3600 s scenario
        /// gives 120 * 30000 / 3600000 = 1.
        /// </summary>
        public static int GetFlowVusers(ScenarioFlow flow, Dictionary<int, ScenarioPage> pages, int totalScenarioDurationInSeconds)
        {
            int flowMiliseconds = GetFlowDurationInMiliseconds(flow, pages);
            int totalScenarioDurationMiliseconds = totalScenarioDurationInSeconds * 1000;
            int flowVusers;
            if (flowMiliseconds > totalScenarioDurationMiliseconds)
            {
                flowVusers = flow.Iterations;
            }
            else
            {
                flowVusers = (int)Math.Round((double)flow.Iterations / totalScenarioDurationMiliseconds * flowMiliseconds);
            }
            if (flowVusers == 0 ) { flowVusers = 1; }
            return flowVusers;
        }

        /// <summary>
        /// Only a single-user flow gets pacing: the spare scenario time per iteration, in seconds.
        /// For example, 3600 s with 10 iterations of 60000 ms gives (3600000 − 600000) / 10 =
        /// 300000 ms, which is 300 s. Negative values clamp to 0.
        /// </summary>
        public static int GetFlowPacing(ScenarioFlow flow, Dictionary<int, ScenarioPage> pages, int totalScenarioDurationInSeconds)
        {
            int pacing = 0;
            int flowMiliseconds = GetFlowDurationInMiliseconds(flow, pages);
            int flowVusers = GetFlowVusers(flow, pages, totalScenarioDurationInSeconds);
            if (flowVusers == 1)
            {
                var roundPacing = Math.Round(((double)(totalScenarioDurationInSeconds * 1000 - flow.Iterations * flowMiliseconds) / flow.Iterations));
                pacing = (int)Math.Round(roundPacing / 1000);
            }
            return pacing > 0 ? pacing : 0;
        }

        /// <summary>
        /// Walks flows in the given order, adding each visible flow's coverage times 100 until the
        /// filter is reached. A visible flow is skipped, and the walk stops, when taking it would
        /// land further from the filter. With filter 80 and 70 accumulated, a next flow of 25
        /// (total 95, distance 15 against 10) stops the walk, while a flow of 15 (total 85,
        /// distance 5) is taken. Invisible flows are still added but do not count toward the total.
        /// </summary>
        public static List<ScenarioFlow> GetFlowsInFilter(double filter, List<ScenarioFlow> flows)
        {
            //filter flows
            List<ScenarioFlow> flowsInFilter = new List<ScenarioFlow>();
            double percentsCount = 0;
            foreach (var flow in flows)
            {
                if (percentsCount >= filter)
                    break;

                if (flow.IsVisible)
                {
                    //pick more closely to filter percent
                    double nextPercentsCount = percentsCount + flow.CoveragePercentageUnrounded * 100;
                    if (nextPercentsCount > filter)
                    {
                        double currentDistance = Math.Abs(filter - percentsCount);
                        if (Math.Abs(filter - nextPercentsCount) > currentDistance)
                        {
                            break;
                        }
                    }

                    percentsCount = nextPercentsCount;
                }
                flowsInFilter.Add(flow);
            }

            return flowsInFilter;
        }
    }
}
