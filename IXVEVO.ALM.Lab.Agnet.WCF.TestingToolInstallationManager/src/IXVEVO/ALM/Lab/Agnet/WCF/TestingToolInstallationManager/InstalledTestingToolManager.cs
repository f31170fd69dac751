/*
 * Edits and queries an in-memory InstalledTestingTools object, which holds testing tools keyed by
 * id, each with a list of installation parameter sets (ALM server, installation path, WCF
 * version). Adding finds the tool by id, refuses a second set with the same server and version,
 * and then either appends to that tool or creates a new tool entry. Removing needs an exact match
 * on all three fields and drops the whole tool once its last set is gone. Lookup matches the id
 * ignoring case and prefers a set whose version equals Constants.WcfVesrion. The add and remove
 * methods change the passed object in place, and every path sets the out parameter to that same
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.ALM.Agent.WCF.Installer;
using IXVEVO.ALM.Agent.WCF.TestingToolInstallationManager;

namespace IXVEVO.ALM.Lab.Agnet.WCF.TestingToolInstallationManager
{
    public static class InstalledTestingToolManager
    {
        /// <summary>
        /// Try to add given Testing Tool Guid plus parameters to Installed Testing Tool Object, must send as out parameter
        /// </summary>
        public static bool TryAddTestingTool(InstalledTestingTools installedTestingTools, string testingToolGuid,
                                      string installationPath, out InstalledTestingTools newInstalledTestingTools,
                                      string almServer = null)
        
        {
                     
            System.Diagnostics.Trace.WriteLine(string.Format("Adding testing tool with parameters , TestingToolId - {0} , InstallationPath - {1} , AlmServer - {2} , WCF version - {3} ",
                                    testingToolGuid, installationPath, almServer,Constants.WcfVesrion));
            

            // Server names are lower-cased here so that the ordinal comparisons in IsServerEqual
            // match stored entries regardless of input case. Null and empty stay as they are, so
            // an empty server is stored as an empty string, not as null. The version is always the
            // current constant, never a caller value.
            TestingToolInstallationParams newTestingToolParam = new TestingToolInstallationParams
            {
                AlmServer = string.IsNullOrEmpty(almServer) ? almServer : almServer.ToLower(),
                InstallationPath = installationPath,
                WCFVersion = Constants.WcfVesrion
            };


            // Any exception in the search or edit lands in the catch, which returns false and
            // hands back the input object. This includes a null installedTestingTools or a stored
            // entry with a null id or a null parameter array.
            try
            {
                //Testing tools is not empty
                if (installedTestingTools.TestingTool != null && installedTestingTools.TestingTool.Length > 0)
                {
                    // The id match here is case-sensitive, unlike GetTestingToolEntryById. Adding
                    // "ABC" after "abc" therefore creates a second tool entry.
                    TestingTool testingToolEntry = installedTestingTools.TestingTool.FirstOrDefault(testingTool => testingTool.TestingToolId.Equals(testingToolGuid));

                    //Entry with the same guid exist in the file
                    if (testingToolEntry != null)
                    {
                         //Make sure we are not adding redundant entry
                         if (ValidateEntryNotExist(testingToolEntry.TestingToolInstallationParams,newTestingToolParam))
                         {
                             // A new set is appended only when no existing set shares both server
                             // and version. A different installation path alone does not count as
                             // a new set.
                             return AddTestingToolToExistingEntry(installedTestingTools, testingToolEntry, newTestingToolParam, out newInstalledTestingTools);
                         }

                         //Return old InstalledTestingTools
                         System.Diagnostics.Trace.TraceWarning("Entry already exists in file can't add testing tool {0}", testingToolGuid);
                         System.Diagnostics.Trace.TraceWarning("To change the installation path - Uninstall the existing entry");
                         // A duplicate counts as success: the method returns true and leaves the
                         // object unchanged.
                         newInstalledTestingTools = installedTestingTools;
                         return true;
                    }
                }
         

                // This is reached when the tool list is null or empty, or when no entry has this
                // exact id.
                return AddNewTestingToolEntry(testingToolGuid, installedTestingTools, newTestingToolParam, out newInstalledTestingTools);
            
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Cant add testing tool entry Exception {0}", e);      
                newInstalledTestingTools = installedTestingTools;   
                return false;
            }
            
        }

        /// <summary>
        /// Try to remove given Testing Tool Guid plus parameters from Installed Testing Tool Object, must send as out parameter
        /// </summary>
        public static bool TryRemoveTestingTool(InstalledTestingTools installedTestingTools, string testingToolGuid,
                                      string installationPath, out InstalledTestingTools newInstalledTestingTools,
                                      string almServer = null)
        {

            System.Diagnostics.Trace.WriteLine(string.Format("Removing testing tool with parameters , TestingToolId - {0} , InstallationPath - {1} , AlmServer - {2} , WCF version - {3} ",
                                   testingToolGuid, installationPath, almServer,Constants.WcfVesrion));
          
            // The server is normalized the same way as in TryAddTestingTool, so a stored
            // lower-case server can be matched by mixed-case input.
            TestingToolInstallationParams removeTestingToolParam = new TestingToolInstallationParams
            {
                AlmServer = string.IsNullOrEmpty(almServer) ? almServer : almServer.ToLower(),
                InstallationPath = installationPath,
                WCFVersion = Constants.WcfVesrion
            };

            try
            {
                if (installedTestingTools.TestingTool != null && installedTestingTools.TestingTool.Length > 0)
                {
                    // Case-sensitive id match, consistent with TryAddTestingTool.
                    TestingTool testingToolEntry = installedTestingTools.TestingTool.FirstOrDefault(testingTool => testingTool.TestingToolId.Equals(testingToolGuid));
                    if (testingToolEntry != null)
                    {
                        // Server, path and version must all match. The path comparison is
                        // case-sensitive, so "C:\Tools" does not match "c:\tools".
                        TestingToolInstallationParams individualEntry =
                            testingToolEntry.TestingToolInstallationParams.FirstOrDefault(
                                parameters => IsEntryEqual(parameters, removeTestingToolParam));
                        if (individualEntry != null)
                        {
                            return RemoveTestingToolEntry(testingToolGuid, installedTestingTools, testingToolEntry, removeTestingToolParam, individualEntry, out newInstalledTestingTools);
                        }  
                    }
                }

                // Unlike a duplicate add, a failed removal returns false. The object is still
                // handed back untouched.
                System.Diagnostics.Trace.TraceWarning("Entry was not found can't remove testing tool with parameters TestingToolId - {0}, AlmServer - {1} ,InstallationPath - {2} , WcfVersion - {3}",
                        testingToolGuid, almServer, installationPath, Constants.WcfVesrion);
                newInstalledTestingTools = installedTestingTools;
                return false;    
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Cant remove testing tool entry Exception {0}", e);
                newInstalledTestingTools = installedTestingTools;  
                return false;
            }
        }
        /// <summary>
        /// Get installation path by given testing tool guid and ALM server (may be empty)
        /// Return empty string if not succeeded
        /// </summary>
        public static string GetInstallationPath(string testingToolGuid, string almServer, InstalledTestingTools installedTestingTools)
        {
            // GetInstallationPath has no try block, so a null input is checked explicitly and
            // yields the empty string, as every failure does.
            if (installedTestingTools == null)
            {
                return string.Empty;
            }
            // Stored servers are lower-cased on add, so the query is lower-cased to compare equal.
            if (!string.IsNullOrEmpty(almServer))
            {
                almServer = almServer.ToLower();
            }
            // The id is matched ignoring case here, so lookup can succeed for an id spelled
            // differently from the one passed to add or remove.
            TestingTool testingToolEntry = GetTestingToolEntryById(installedTestingTools, testingToolGuid);
            if (testingToolEntry != null)
            {
                TestingToolInstallationParams supportedTestingToolEntry = GetTestingToolSupportedParams(testingToolEntry, almServer);
              
                if (supportedTestingToolEntry != null)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Testing tool entry with Guid - {0} WCF version - {1} and AlmServer {2} was found", 
                        testingToolGuid, Constants.WcfVesrion, almServer));

                    // The stored path is returned as is.
                    return supportedTestingToolEntry.InstallationPath;
                }
 
                System.Diagnostics.Trace.WriteLine(string.Format("Testing tool entry with Guid - {0} WCF version - {1} and AlmServer {2} was not found",
                                                   testingToolGuid, Constants.WcfVesrion, almServer));
                return string.Empty;
         
            }
            System.Diagnostics.Trace.TraceWarning("There is no entry with the Guid {0}", testingToolGuid);
            return string.Empty;
        }
        
        #region Private funcs

        /// <summary>
        /// Remove testing tool entry, remove testing tool guid if needed
        /// </summary>
        private static bool RemoveTestingToolEntry(string testingToolGuid, InstalledTestingTools installedTestingTools, TestingTool testingToolEntry,
                                                   TestingToolInstallationParams removeTestingToolParam, TestingToolInstallationParams individualEntry,
                                                   out InstalledTestingTools newInstalledTestingTools)
        {
            // List.Remove drops the first element equal to individualEntry. That instance was
            // taken from this same array, so exactly that set is removed.
            var testingToolInstallationParams = testingToolEntry.TestingToolInstallationParams.ToList();
            testingToolInstallationParams.Remove(individualEntry);
            testingToolEntry.TestingToolInstallationParams = testingToolInstallationParams.ToArray();

            System.Diagnostics.Trace.WriteLine(string.Format("Removing entry from file TestingToolId - {0}, AlmServer - {1} ,InstallationPath - {2} , WcfVersion - {3}",
                                                            testingToolGuid, removeTestingToolParam.AlmServer, removeTestingToolParam.InstallationPath, removeTestingToolParam.WCFVersion));

            //If there are no items left -> delete testing tool guid
            if (testingToolEntry.TestingToolInstallationParams.Length == 0)
            {
                 // Dropping a tool once it has no sets means removal never leaves a tool with an
                 // empty parameter array.
                 var testingTools = installedTestingTools.TestingTool.ToList();
                 testingTools.Remove(testingToolEntry);
                 installedTestingTools.TestingTool = testingTools.ToArray();

                 System.Diagnostics.Trace.WriteLine(string.Format("Removing entry of testing tool with id {0}", testingToolGuid));
            }

            newInstalledTestingTools = installedTestingTools;
            return true;
        }

        /// <summary>
        /// New testing tool entry,  arise when testing tool guids is not found in file of existing entries
        /// </summary>
        private static bool AddNewTestingToolEntry(string testingToolGuid, InstalledTestingTools installedTestingTools, TestingToolInstallationParams newTestingToolParam, out InstalledTestingTools newInstalledTestingTools)
        {
            // A new tool always starts with exactly one parameter set.
            TestingTool newTestingToolEntry = new TestingTool
            {
                TestingToolId = testingToolGuid,
                TestingToolInstallationParams = new[] { newTestingToolParam }
            };

            //Create new testing tool entry
            if (installedTestingTools.TestingTool == null)
            {
                // A null array is replaced outright. An empty array takes the list path below, and
                // both give a one-element array.
                installedTestingTools.TestingTool = new[] { newTestingToolEntry };
                newInstalledTestingTools = installedTestingTools;
                return true;
            }

            //New testingtool guid
            var testingTools = installedTestingTools.TestingTool.ToList();
            testingTools.Add(newTestingToolEntry);
            installedTestingTools.TestingTool = testingTools.ToArray();
            newInstalledTestingTools = installedTestingTools;
            return true;
        }

        /// <summary>
        /// Adding to an existing testing tool guid entry new entry with different parameters
        /// </summary>
        private static bool AddTestingToolToExistingEntry(InstalledTestingTools installedTestingTools, TestingTool testingToolEntry, TestingToolInstallationParams newTestingToolParam, out InstalledTestingTools newInstalledTestingTools)
        {
            // The array is rebuilt through a list and assigned back onto testingToolEntry. That
            // entry lives inside installedTestingTools, so the change shows through the returned
            // object.
            var testingToolInstallationParams = testingToolEntry.TestingToolInstallationParams.ToList();
            testingToolInstallationParams.Add(newTestingToolParam);
            testingToolEntry.TestingToolInstallationParams = testingToolInstallationParams.ToArray();

            newInstalledTestingTools = installedTestingTools;
            return true;
        }

        /// <summary>
        /// Make sure that there is no entry with the same Server and WcfVersion in the installed testing tool object
        /// </summary>
        private static bool ValidateEntryNotExist(IEnumerable<TestingToolInstallationParams> existsParams , TestingToolInstallationParams newParam)
        {
            // The check stops at the first set with the same server and version, ignoring the
            // path. Example: stored (server "a", path "C:\x", v1) and new (server "a", path
            // "C:\y", v1) gives false, so TryAddTestingTool returns true without adding anything.
            foreach (var exitsParam in existsParams)
            {
                if (IsEntryServerAndWcfVersionEqual(exitsParam, newParam))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Is exits parameter equal to the new parameter only if all of the fields are equals
        /// </summary>
        private static bool IsEntryEqual(TestingToolInstallationParams baseParam, TestingToolInstallationParams comparedParam)
        {
            // Used only for removal. All three fields must match, and a null stored path throws
            // here, which TryRemoveTestingTool catches.
            if (IsServerEqual(baseParam, comparedParam))
            {
                if (baseParam.InstallationPath.Equals(comparedParam.InstallationPath))
                {
                    if (baseParam.WCFVersion.Equals(comparedParam.WCFVersion))
                    {
                        return true;
                    }
                }
                
            }
            
            return false;
        }

        /// <summary>
        /// Is exits parameter equal to the new parameter only if Almserver and WcfVersion are  equals
        /// </summary>
        private static bool IsEntryServerAndWcfVersionEqual(TestingToolInstallationParams baseParam, TestingToolInstallationParams comparedParam)
        {
            // When a match is found, the existing set is logged before returning true. Both other
            // outcomes return false.
            if (IsServerEqual(baseParam, comparedParam))
            {
                if (baseParam.WCFVersion.Equals(comparedParam.WCFVersion))
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Entry exists in file with the parameters : AlmServer - {0} ,InstallationPath - {1} , WcfVersion - {2}", baseParam.AlmServer, baseParam.InstallationPath, baseParam.WCFVersion));
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Check if Alm servers are equal
        /// </summary>
        private static bool IsServerEqual(TestingToolInstallationParams baseParam, TestingToolInstallationParams comparedParam)
        {
            //No Alm server on either side - entry exists
            if (baseParam.AlmServer == null && comparedParam.AlmServer == null)
            {
                // Two null servers count as equal, so entries without a server are treated as the
                // same server.
                return true;
            }

            // The comparison is ordinal and case-sensitive, which relies on the lower-casing done
            // by the callers. A null on only one side is never equal. An empty string equals only
            // another empty string, never null.
            if ((baseParam.AlmServer != null) && (baseParam.AlmServer.Equals(comparedParam.AlmServer)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Given a testing tool entry return only the params that fit the agent version and ALM server
        /// </summary>
        private static TestingToolInstallationParams GetTestingToolSupportedParams(TestingTool testingToolEntry, string almServer)
        {
            // Sets with a version above the current constant are ignored. Among the rest, an exact
            // version match is tried first, then any version. In both passes a set with an empty
            // or null server matches any requested server, including null. Example: stored (v0, no
            // server) and (v1, "b"). A query for "b" returns the v1 set. A query for "a" fails the
            // first pass and returns the v0 set.
            var installationParams = testingToolEntry.TestingToolInstallationParams.Where(param=> param.WCFVersion <= Constants.WcfVesrion);
            // Where is lazy, so Count() and each FirstOrDefault below enumerate the filtered sets
            // again. An empty filter skips straight to null.
            if (installationParams.Count() > 0)
            {
                //If version is absolutely the same 
                TestingToolInstallationParams possibleParam = installationParams.FirstOrDefault(t => t.WCFVersion.Equals(Constants.WcfVesrion) && (string.IsNullOrEmpty(t.AlmServer) || t.AlmServer.Equals(almServer)));
                if (possibleParam != null)
                {
                    return possibleParam;
                }

                //Older version - return the first entry with no Alm server or the same Alm server
                possibleParam = installationParams.FirstOrDefault(t => string.IsNullOrEmpty(t.AlmServer) || t.AlmServer.Equals(almServer));
                if (possibleParam != null)
                {
                    return possibleParam;
                }
            }

            return null;
        }

        /// <summary>
        /// Search for Testing tool Guid entry
        /// </summary>
        private static TestingTool GetTestingToolEntryById(InstalledTestingTools installedTestingTools, string testingToolId)
        {
            if (installedTestingTools.TestingTool != null && installedTestingTools.TestingTool.Length > 0)
            {

                // The match uses the current culture and ignores case, and the first matching
                // entry in array order wins.
                return installedTestingTools.TestingTool.FirstOrDefault(testingTool => testingTool.TestingToolId.Equals(testingToolId , StringComparison.CurrentCultureIgnoreCase));
            }
            
            return null;
        }

        #endregion

    }

}
