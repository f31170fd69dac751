/*
 * Reads and updates PC settings stored as "pc-settings" records, matching them by name. Both bulk
 * methods load every setting, match them in memory against the caller's keys, and log then throw
 * when any requested key is missing. UpdatePCSettings writes nothing in that case. Entry and exit
 * are logged on every path.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.QC.Api;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System;

namespace IXVEVO.PC.BL.QC.GeneralSettings
{
    public class GeneralSettingBL : EntityBL<IGeneralSetting, GeneralSetting>, IGeneralSettingBL
    {
        private ILTLogger _logger;

        public GeneralSettingBL()
            : base("pc-settings")
        {
            _logger = LTLogger.GetLogger(typeof(GeneralSettingBL));
        }

        /// <summary>
        /// Queries by "set-name" and expects a single match, through GetUnique.
        /// </summary>
        public IGeneralSetting GetByName(string name)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add("set-name", name);
            IXVEVO.PC.BL.Api.Filter filter = new IXVEVO.PC.BL.Api.Filter()
            {
                Query = query
            };
            return GetUnique(filter, false, "");
        }

        /// <summary>
        /// Updates the pc settings as per the key value pair
        /// </summary>
        /// <param name="updateData">Dictionary with KVPs as per which pc-setting should be updated. Note: All the keys are expected to present.</param>
        /// <exception cref="System.Exception">Update can fail for two reasons
        /// - This access to the PC settings is denied
        /// - One of the key(s) is(are) missing
        /// </exception>
        public void UpdatePCSettings(Dictionary<string, string> updateData)
        {
            _logger.Entry("UpdatePCSettings");
            try
            {
                // Loads every setting and matches in memory, so a name matches only if the
                // caller's dictionary comparer accepts it; that comparer is ordinal and
                // case-sensitive by default.
                var allPCSettings = Get();
                _logger.DebugEx("UpdatePCSettings(). Read these number of pc-settings: {0}", allPCSettings.Count);
                // Counting the matched settings is how missing keys are detected. If two stored
                // settings share a requested name, both are added here and the count check below
                // fails.
                IList<IGeneralSetting> updatedSettings = new List<IGeneralSetting>();
                foreach (var setting in allPCSettings)
                {
                    string name = setting.Name;
                    if (updateData.Keys.Contains(name))
                    {
                        _logger.DebugEx("UpdatePCSettings(). Updating pc settings Key: {0}, Value: {1}. OldValue: {2}", setting.Name, setting.Value, updateData[name]);                        
                        setting.Value = updateData[name];
                        updatedSettings.Add(setting);
                    }
                }
                //If all the updates are not applied then something has gone wrong. We bail out satisfying the throwing of exception above
                if (updateData.Count != updatedSettings.Count)
                {
                    // Lists each requested key that has no setting of that name. With keys A and B
                    // and only A stored, the message ends with "B".
                    var message = "UpdatePCSettings(). These keys were not found in the pc settings: " +
                                  string.Join(", ", updateData.Keys.Where(key =>
                                      updatedSettings.FirstOrDefault(e => e.Name.Equals(key)) == null));
                    throw new Exception(message);
                }
                // Sends only the changed settings, and only after every key has matched.
                Update(updatedSettings);
            }
            catch (Exception e)
            {
                // Logs the error and rethrows with the original stack; the finally block logs the
                // exit either way.
                _logger.ErrorEx(e.ToString());
                throw;
            }
            finally
            {
                _logger.Exit("UpdatePCSettings");
            }
        }

        public Dictionary<string, string> GetPCSettings(IList<string> keys)
        {
            _logger.Entry("GetPCSettings");
            try
            {
                // Uses the same load-then-match approach as UpdatePCSettings; keys.Contains
                // compares strings ordinally by default.
                var allPCSettings = Get();
                _logger.DebugEx("GetPCSettings(). Read these number of pc-settings: {0}", allPCSettings.Count);
                Dictionary<string, string> retrievedSettings = new Dictionary<string, string>();
                foreach (var setting in allPCSettings)
                {
                    string name = setting.Name;
                    if (keys.Contains(name))
                    {
                        _logger.DebugEx("GetPCSettings(). Retrieved pc settings Key: {0}, Value: {1}", setting.Name, setting.Value);                        
                        // Add throws if two stored settings share a requested name.
                        retrievedSettings.Add(setting.Name, setting.Value);
                    }
                }
                // Duplicate entries in keys also trip this check, since the dictionary holds each
                // name only once.
                if (keys.Count != retrievedSettings.Count)
                {
                    var message = "GetPCSettings(). These keys were not found in the pc settings: " +
                                  string.Join(", ", keys.Where(key => !retrievedSettings.ContainsKey(key)));
                    throw new Exception(message);
                }
                return retrievedSettings;
            }
            catch (Exception e)
            {
                _logger.ErrorEx(e.ToString());
                throw;
            }
            finally
            {
                _logger.Exit("GetPCSettings");
            }
        }
    }
}
