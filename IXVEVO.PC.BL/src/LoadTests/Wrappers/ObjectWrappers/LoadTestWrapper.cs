/*
 * Extension methods that query a LoadTest's groups. They pick out the distinct scripts or hosts
 * the groups reference, find a host by id or name, and count the groups that use a host. They also
 * total virtual users per script name. GetVugenScriptsByIds builds on GetVugenScriptsDistinct,
 * which builds on GetScriptsDistinct, so all three share the same de-duplication.
 * GetAggregatedScripts relies on getVusersRemaindersArr to hand back users that integer truncation
 * drops in percentage mode.
 */
using IXVEVO.PC.BL.LoadTests.Wrappers.Utils;
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers
{
    public static class LoadTestWrapper
    {
        #region New SSO methods

        public static IEnumerable<Script> GetScriptsDistinct(this IEnumerable<Group> groups)
        {
            // Groups flagged as having no script are skipped, and repeated scripts are removed
            // with ScriptEqualityIdComparer, so a script used by several groups appears once.
            return groups.Where(g =>g.IsScriptExists).Select(g => g.Script).Distinct(new ScriptEqualityIdComparer());
        }

        public static IEnumerable<Script> GetVugenScriptsDistinct(this IEnumerable<Group> groups)
        {
            // The type test ignores case, so a type written in lower case still matches either of
            // the two accepted types.
            return groups.GetScriptsDistinct().Where(s => s.ScriptType.Equals("DB-TEST", StringComparison.InvariantCultureIgnoreCase) ||
                                                  s.ScriptType.Equals("SERVICE-TEST", StringComparison.InvariantCultureIgnoreCase));
        }

        public static IEnumerable<Script> GetVugenScriptsByIds(this IEnumerable<Group> groups, IList<int> scriptIds)
        {
            // This is an inner join, so each id in scriptIds that matches a distinct script yields
            // one result. An id repeated in the list yields a repeated script, and an unknown id
            // yields nothing. Results are new Script objects carrying only Name, ID, ProtocolType
            // and ScriptType.
            var scripts = groups.GetVugenScriptsDistinct().
                Join(scriptIds,
                     script => script.ID,
                     id => id,
                     (script, id) => new Script { Name = script.Name, ID = script.ID, ProtocolType = script.ProtocolType, ScriptType = script.ScriptType });

            return scripts;
        }

        #endregion

        public static Collection<ActualHost> GetActualHosts(this LoadTest loadtest)
        {
            var actualHosts = new Collection<ActualHost>();
            foreach (var group in loadtest.Groups)
            {
                foreach (HostBase host in group.Hosts)
                {
                    // Only hosts whose GetHostType reports Actual are kept. The Contains check
                    // stops a host shared by several groups from being added twice, so hosts stay
                    // in order of first appearance.
                    if (host.GetHostType() == IXVEVO.PC.LTOM.Model.Enums.HostType.Actual &&
                        !actualHosts.Contains(host as ActualHost))
                    {
                        actualHosts.Add(host as ActualHost);
                    }
                }
            }
            return actualHosts;
        }

        /// <summary>
        /// Builds one ScriptData per script name. In fixed mode a group contributes its
        /// VUsersNumber. In percentage mode it contributes its VUserPercentage of
        /// RequestedNumOfVusers: for example 25% of 10 gives 2.5, which is truncated to 2 when
        /// added.
        /// </summary>
        public static ICollection<ScriptData> GetAggregatedScripts(this LoadTest loadtest)
        {
            var aggregatedScriptsDict = new Dictionary<string, ScriptData>();
            double percentageSum = 0;
            ScriptData aggregatedScriptTmp;
            double vusersOfCurIteration;
            foreach (Group group in loadtest.Groups)
            {
                if (!loadtest.IsPercentageMode)
                {
                    vusersOfCurIteration = group.VUsersNumber;
                }
                else
                {
                    vusersOfCurIteration = (group.VUserPercentage * loadtest.RequestedNumOfVusers) / 100;
                }

                // Groups that share a script name merge into one entry, adding their users
                // together.
                if (aggregatedScriptsDict.ContainsKey(group.Script.Name))
                {
                    aggregatedScriptTmp = aggregatedScriptsDict[group.Script.Name];
                    aggregatedScriptTmp.Vusers += (int)vusersOfCurIteration;
                }
                else
                {
                    aggregatedScriptTmp = new ScriptData(group.Script.Name, (int)vusersOfCurIteration);
                    aggregatedScriptsDict.Add(group.Script.Name, aggregatedScriptTmp);
                }
                // Overwritten for every group, so the last group with this script name decides the
                // flag.
                aggregatedScriptTmp.IsScriptExists = group.IsScriptExists;
                try
                {
                    if (loadtest.RequestedNumOfVusers != 0)
                    {
                        if (!loadtest.IsPercentageMode)
                        {
                            // In fixed mode the percentage is recomputed from the running total,
                            // so after merging groups of 3 and 2 users with 20 requested it reads
                            // 25.
                            aggregatedScriptTmp.VusersPercentage = ((double)aggregatedScriptTmp.Vusers / (double)loadtest.RequestedNumOfVusers * 100);
                        }
                        else
                        {
                            // In percentage mode the group percentages are added instead, and
                            // percentageSum totals them across all groups for the top-up below.
                            aggregatedScriptTmp.VusersPercentage += group.VUserPercentage;
                            percentageSum += group.VUserPercentage;
                        }
                    }
                    else
                    {
                        // With zero requested users the percentage is set to zero instead of being
                        // computed.
                        aggregatedScriptTmp.VusersPercentage = 0;
                    }
                }
                catch
                {
                    // Any exception raised in the percentage step surfaces as this
                    // DivideByZeroException, and the original exception is not kept.
                    throw new DivideByZeroException("Loadtest RequestedNumOfVusers is zero");
                }
            }


            // Tops up users lost to truncation. For example, with 10 requested and two scripts at
            // 55% and 45%, each truncates to 5 and 4. The truncated sum 9 is below 10, so one
            // user is added.
            var truncatedVusersSum = aggregatedScriptsDict.Values.Sum(s => s.Vusers);
            if (loadtest.IsPercentageMode && truncatedVusersSum < loadtest.RequestedNumOfVusers * percentageSum / 100)
            {
                // The shortfall is the rounded target minus the truncated sum. For example, with 3
                // requested and two scripts at 50% each, each truncates to 1, the target rounds to
                // 3, and 1 user is handed out as [1,0].
                var remainders = getVusersRemaindersArr(((int)Math.Round(loadtest.RequestedNumOfVusers * percentageSum / 100) - truncatedVusersSum), aggregatedScriptsDict.Count);
                var i = 0;
                foreach (ScriptData scriptData in aggregatedScriptsDict.Values)
                {
                    // Remainders follow the dictionary's enumeration order, so entries reached
                    // first receive extra users first.
                    scriptData.Vusers += remainders[i];
                    i++;
                }
            }
            return aggregatedScriptsDict.Values;
        }

        /// <summary>
        /// Returns every group whose host list contains the given host, as decided by that list's
        /// Contains.
        /// </summary>
        public static IList<Group> GetGroupsWithController(this LoadTest loadtest, HostBase host)
        {
            var groups = new List<Group>();
            foreach (var group in loadtest.Groups)
            {
                if (group.Hosts.Contains(host))
                {
                    groups.Add(group);
                }
            }
            return groups;
        }

        /// <summary>
        /// The loops never stop early, so when several hosts share the id the last one found wins;
        /// the result is null if none match.
        /// </summary>
        public static HostBase GetHostById(this LoadTest loadtest, int hostId)
        {
            HostBase hostBaseToFind = null;
            foreach (var group in loadtest.Groups)
            {
                foreach (var host in group.Hosts)
                {
                    if (host.ID == hostId)
                    {
                        hostBaseToFind = host;
                    }
                }
            }
            return hostBaseToFind;
        }

        /// <summary>
        /// The name match is exact and case-sensitive, and the last match found wins; the result is
        /// null if none match.
        /// </summary>
        public static HostBase GetHostByName(this LoadTest loadtest, string hostName)
        {
            HostBase hostBaseToFind = null;
            foreach (var group in loadtest.Groups)
            {
                foreach (var host in group.Hosts)
                {
                    if (host.Name.Equals(hostName))
                    {
                        hostBaseToFind = host;
                    }
                }
            }
            return hostBaseToFind;
        }

        /// <summary>
        /// Counts groups rather than host entries, so a group adds at most one however its host
        /// list is made up.
        /// </summary>
        public static int GetHostOccurencesCount(this LoadTest loadtest, HostBase host)
        {
            var count = 0;
            foreach (var group in loadtest.Groups)
            {
                if (group.Hosts.Contains(host))
                {
                    count++;
                }
            }
            return count;
        }

        public static Collection<VirtualHost> GetVirtualHosts(this LoadTest loadtest)
        {
            var virtualHosts = new Collection<VirtualHost>();
            foreach (var group in loadtest.Groups)
            {
                foreach (HostBase host in group.Hosts)
                {
                    // Same scan as GetActualHosts, keeping hosts of type Virtual in order of first
                    // appearance.
                    if (host.GetHostType() == IXVEVO.PC.LTOM.Model.Enums.HostType.Virtual &&
                        !virtualHosts.Contains(host as VirtualHost))
                    {
                        virtualHosts.Add(host as VirtualHost);
                    }
                }
            }
            return virtualHosts;
        }

        /// <summary>
        /// Deals the remainder out one user at a time, round-robin. A remainder of 5 over 3 scripts
        /// gives [2,2,1], and a remainder of zero or less gives all zeros.
        /// </summary>
        private static int[] getVusersRemaindersArr(int remainder, int numOfScripts)
        {
            var remainders = new int[numOfScripts];
            if (remainder > 0)
            {
                var i = 0;
                while (remainder > 0)
                {
                    remainders[i]++;
                    remainder--;
                    i++;
                    if (i >= numOfScripts)
                    {
                        i = 0;
                    }
                }
            }
            return remainders;
        }
    }
}
