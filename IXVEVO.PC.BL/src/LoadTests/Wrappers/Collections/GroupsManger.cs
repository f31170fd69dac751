/*
 * Extension methods over a load test's groups and hosts. They pick actual or virtual hosts by
 * GetHostType, look groups up by ID or script unique ID, and attach, clear and map their Script
 * objects. GetScripts builds a map keyed by script unique ID and name, which AddScripts uses to
 * reattach Script objects. ClearScripts keeps only the script name, and
 * HandleMissingScriptRelations puts a placeholder script in place of a missing one. Other methods
 * convert line breaks in run settings between two formats and compare two groups' hosts, run-time
 * settings and Vuser counts.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.LoadTests.Loaders;
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Collections
{
    public static class GroupsManger
    {

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(GroupsManger));

        /// <summary>
        /// Keeps hosts whose GetHostType is Actual and casts them with as, so a host reporting
        /// Actual that is not an ActualHost is added as null.
        /// </summary>
        public static IList<ActualHost> ActualHosts(this LoadTest lt)
        {
            IList<ActualHost> actualHosts = new List<ActualHost>();
            for (int i = 0; i < lt.Hosts.Count; i++)
            {
                if (lt.Hosts[i].GetHostType() == HostType.Actual)
                {
                    actualHosts.Add(lt.Hosts[i] as ActualHost);
                }
            }
            return actualHosts;
        }

        /// <summary>
        /// A null script changes nothing; otherwise every group with this script unique ID gets the
        /// script and its name.
        /// </summary>
        public static void AddScript(this IList<Group> groups, Script script, int uniqueID)
        {
            if (script == null)
            {
                return;
            }
            IList<Group> groupsByScript = groups.GetByScriptUniqueID(uniqueID);
            foreach (Group group in groupsByScript)
            {
                group.ScriptName = script.Name;
                group.Script = script;
            }
        }

        /// <summary>
        /// Each group takes the first map entry that matches it and stops. A group whose unique ID
        /// is not the default matches on ID alone. A default-ID group matches only an entry whose
        /// key is also the default ID with the same script name. Example: a group with ID 12 takes
        /// entry (12, any name), while a default-ID group named "x" skips (12, "x") and takes
        /// (default, "x"). Groups with no match keep their Script.
        /// </summary>
        public static void AddScripts(this IEnumerable<Group> groups, Dictionary<KeyValuePair<int, string>, Script> scriptMap)
        {
            foreach (Group group in groups)
            {
                foreach (KeyValuePair<KeyValuePair<int, string>, Script> script in scriptMap)
                {
                    if (group.ScriptUniqueID == LoadTestBL.SCRIPT_DEFAULT_UNIQUE_ID ||
                        group.ScriptUniqueID != script.Key.Key)
                    {
                        if (group.ScriptUniqueID != LoadTestBL.SCRIPT_DEFAULT_UNIQUE_ID)
                        {
                            continue;
                        }

                        if (group.ScriptUniqueID != script.Key.Key)
                        {
                            continue;
                        }

                        if (group.ScriptName != script.Key.Value)
                        {
                            continue;
                        }
                    }

                    group.Script = script.Value;
                    break;
                }
            }
        }


        /// <summary>
        /// Keeps only the script name on each group; a group without a Script is left as it is.
        /// </summary>
        public static void ClearScripts(this IList<Group> groups)
        {
            foreach (Group group in groups)
            {
                if (group.Script == null) continue;
                group.ScriptName = group.Script.Name;
                group.Script = null;
            }
        }

        private static string GetValueByKey(string key, string delimiter, string text)
        {
            string value = null;
            int startIndex = text.IndexOf(key);
            int lastIndex = text.LastIndexOf(delimiter);
            if (lastIndex > startIndex)
            {
                int from = startIndex + key.Length;
                int lenth = (lastIndex + delimiter.Length) - from;
                value = text.Substring(from, lenth);
            }
            return value;
        }

        /// <summary>
        /// action must be "TO_DB_FORMAT", which turns each CRLF in RunTimeSettings and RunLogic
        /// into the marker, or "TO_ORIGINAL_FORMAT", which turns markers back into CRLF. For any
        /// other value toReplace stays null and string.Replace throws ArgumentNullException on the
        /// first non-null field. Null fields are left as they are.
        /// </summary>
        public static void EditControllerFields(this IList<Group> groups, string action)
        {
            string toReplace = null;
            string toDelimiter = null;
            if (action == "TO_ORIGINAL_FORMAT")
            {
                toReplace = "!@##@!";
                toDelimiter = "\r\n";
            }
            else if (action == "TO_DB_FORMAT")
            {
                toReplace = "\r\n";
                toDelimiter = "!@##@!";
            }

            foreach (Group group in groups)
            {
                if (group.RunTimeSettings != null)
                {
                    group.RunTimeSettings = group.RunTimeSettings.Replace(toReplace, toDelimiter);
                }
                if (group.RunLogic != null)
                {
                    group.RunLogic = group.RunLogic.Replace(toReplace, toDelimiter);
                }
            }
        }


        /// <summary>
        /// Returns the first group with the given ID, or null; GetGroupById does the same.
        /// </summary>
        public static Group Get(this IList<Group> groups, int id)
        {
            foreach (Group group in groups)
            {
                if (group.ID == id)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads group.Script.ID, so every group needs a Script here; HandleMissingScriptRelations
        /// gives a placeholder to groups without one.
        /// </summary>
        public static IList<Group> GetByScriptID(this IList<Group> groups, int id)
        {
            IList<Group> returnGroups = new List<Group>();
            foreach (Group group in groups)
            {
                if (group.Script.ID == id)
                {
                    returnGroups.Add(group);
                }
            }

            return returnGroups;
        }

        /// <summary>
        /// Matches on the stored ScriptUniqueID, so groups without a Script object are included.
        /// </summary>
        public static IList<Group> GetByScriptUniqueID(this IList<Group> groups, int id)
        {
            IList<Group> returnGroups = new List<Group>();
            foreach (Group group in groups)
            {
                if (group.ScriptUniqueID == id)
                {
                    returnGroups.Add(group);
                }
            }

            return returnGroups;
        }

        public static Group GetGroupById(this IList<Group> groups, int id)
        {
            foreach (Group group in groups)
            {
                if (group.ID == id)
                {
                    return group;
                }
            }
            return null;
        }

        public static string GetHostsAssignedToGroup(this Group group)
        {
            // Each host is turned into text with Convert.ToString, which uses its ToString, and
            // the texts are joined with "; ".
            string[] hostsPerGroup = Array.ConvertAll(group.Hosts.ToArray(), Convert.ToString);
            return string.Join("; ", hostsPerGroup);
        }

        /// <summary>
        /// Builds a map keyed by unique ID and name; the first group seen for each key gives the
        /// script. A group without a Script adds nothing.
        /// </summary>
        public static Dictionary<KeyValuePair<int, string>, Script> GetScripts(this IEnumerable<Group> groups)
        {
            Dictionary<KeyValuePair<int, string>, Script> scriptMap = new Dictionary<KeyValuePair<int, string>, Script>();
            KeyValuePair<int, string> scriptKey;
            foreach (Group group in groups)
            {
                if (group.Script == null) continue;
                //script didn't exit in LALM 
                if (group.Script.ID == Loader.MISSING_RELATED_ENTITY_ID && group.ScriptName == null)
                {
                    // For a placeholder script, the group's missing name is copied from the script
                    // so that the map key carries a name.
                    group.ScriptName = group.Script.Name;
                }
                scriptKey = new KeyValuePair<int, string>(group.ScriptUniqueID, group.ScriptName);
                if (!scriptMap.ContainsKey(scriptKey))
                {
                    scriptMap.Add(scriptKey, group.Script);
                }
            }
            return scriptMap;
        }


        /// <summary>
        /// Equal when both groups have the same number of hosts and every host name of groupA
        /// occurs in groupB. Duplicates aren't matched one to one, so names {a, a} and {a, b} count
        /// as equal.
        /// </summary>
        public static bool IsHostsEquel(this Group groupA, Group groupB)
        {
            if (groupA.Hosts.Count != groupB.Hosts.Count)
            {
                return false;
            }

            bool isEquel = true;
            foreach (HostBase hostA in groupA.Hosts)
            {
                if (!IsHostsExists(groupB, hostA.Name))
                {
                    isEquel = false;
                    break;
                }
            }

            return isEquel;
        }


        /// <summary>
        /// Compares CommandLine, RunTimeSettings, RunLogic, ActionsRunLogic and Aed in that order
        /// and returns false at the first difference.
        /// </summary>
        public static bool IsRTSettingsEquels(this Group groupA, Group groupB)
        {
            if (groupA.CommandLine != groupB.CommandLine)
            {
                return false;
            }

            if (groupA.RunTimeSettings != groupB.RunTimeSettings)
            {
                return false;
            }

            if (groupA.RunLogic != groupB.RunLogic)
            {
                return false;
            }

            if (groupA.ActionsRunLogic != groupB.ActionsRunLogic)
            {
                return false;
            }

            if (groupA.Aed != groupB.Aed)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Both the Vuser percentage and the Vuser number must match.
        /// </summary>
        public static bool IsVuserCountEquel(this Group groupA, Group groupB)
        {
            if (groupA.VUserPercentage != groupB.VUserPercentage)
            {
                return false;
            }

            if (groupA.VUsersNumber != groupB.VUsersNumber)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirror of ActualHosts for hosts whose GetHostType is Virtual, cast with as to
        /// VirtualHost.
        /// </summary>
        public static IList<VirtualHost> VirtualHosts(this LoadTest lt)
        {
            IList<VirtualHost> virtualHosts = new List<VirtualHost>();
            for (int i = 0; i < lt.Hosts.Count; i++)
            {
                if (lt.Hosts[i].GetHostType() == HostType.Virtual)
                {
                    virtualHosts.Add(lt.Hosts[i] as VirtualHost);
                }
            }
            return virtualHosts;
        }

        private static bool IsHostsExists(Group group, string hostName)
        {
            foreach (HostBase host in group.Hosts)
            {
                if (host.Name == hostName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Not an extension method. Each group without a Script gets a placeholder with
        /// MISSING_RELATED_ENTITY_ID and the group's ScriptName, is marked IsScriptExists false,
        /// and is logged as a warning. Groups that already have a Script are untouched.
        /// </summary>
        public static void HandleMissingScriptRelations(IEnumerable<Group> groups)
        {
            // uses when script relation was missed - there is a case when script is deleted by user, then the relation between group<->script  is removed after refresh. 
            foreach (var group in groups.Where(gr => gr.Script == null))
            {
                var missingRelatedScript = new Script { ID = Loader.MISSING_RELATED_ENTITY_ID, Name = group.ScriptName };
                group.Script = missingRelatedScript;
                group.IsScriptExists = false;
                _logger.Warn(string.Format("{0} found in LT , but it relation is missing. {0} UnqueID: {1}, {0} name: {2}",typeof(Script).Name, group.ScriptUniqueID, group.ScriptName));
            }
        }
    }
}
