/*
 * Converts legacy per-host WAN emulation settings into network virtualization settings. Callers
 * pick the hosts that still carry WAN data with GetOldWanEmulationHosts and pass them to
 * ConvertOldWanEmulation. That method turns each host's data into a virtual location, fixes up its
 * name and, only on full success, strips the legacy data from every host. Location XML is
 * rewritten by an external converter type loaded through reflection on first use. The two static
 * fields cache that type and record whether loading worked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IXVEVO.PC.LTOM.Model
{
    public static class NetworkVirtualizationHelper
    {
        static bool _shunraInstalled = false;
        /// <summary>
        /// Cached converter type. It stays null after a failed load, so the next read tries again.
        /// </summary>
        static Type _shunraConverter = null;
        

        public static IList<HostBase> GetOldWanEmulationHosts(
            System.Collections.ObjectModel.Collection<HostBase> ltHosts)
        {
            IList<HostBase> wanEmulationHosts = new List<HostBase>();

            foreach (HostBase host in ltHosts)
            {
                if (host.WANEmulation != null)
                {
                    wanEmulationHosts.Add(host);
                }
            }
            return wanEmulationHosts;
        }

        /// <summary>
        /// All or nothing: any failed host makes the method return fresh default settings and leave
        /// the legacy data in place, while full success returns the collected locations and clears
        /// the legacy data.
        /// </summary>
        public static NetworkVirtualizationSettings ConvertOldWanEmulation(IList<HostBase> hosts)
        {
            NetworkVirtualizationSettings newSettings = new NetworkVirtualizationSettings();

            bool wanEnabled = false;
            bool conversionError = false;

            foreach (HostBase host in hosts)
            {
                // Hosts missing a location name or either XML string are skipped without being
                // counted as errors.
                if (host.WANEmulation != null &&
                    !String.IsNullOrEmpty(host.WANEmulation.LocationName) &&
                    !String.IsNullOrEmpty(host.WANEmulation.EmulationXML) &&
                    !String.IsNullOrEmpty(host.WANEmulation.ConfigurationXML))
                {
                    try
                    {
                        VirtualLocation newLocation = ConvertOldLocation(host.WANEmulation);
                        // The forbidden-character rename must run first, because sanitizing can
                        // produce a name that clashes with one already added, which the uniqueness
                        // check then resolves.
                        CheckLocationNameForbiddenChars(newLocation);
                        CheckLocationNameUniqueness(newSettings, newLocation);
                        newSettings.VirtualLocations.Add(newLocation);
                        // Only enabled entries link the host to the new location and switch the
                        // result to per-group mode; disabled entries still become locations.
                        if (host.WANEmulation.Enabled == 1)
                        {
                            wanEnabled = true;
                            host.VirtualLocationName = newLocation.Name;
                        }
                    }
                    catch
                    {
                        // Any exception from conversion or renaming marks the run as failed, but
                        // the remaining hosts are still processed.
                        conversionError = true;
                    }
                }
            }

            newSettings.NetworkVirtualizationState = 
                wanEnabled ? Enums.NetworkVirtualizationState.PerGroup : Enums.NetworkVirtualizationState.Disabled;

            newSettings.ConfigurationXml = string.Empty;
                
            // The fresh settings drop every converted location, but hosts already given a
            // VirtualLocationName keep it.
            if (conversionError)
            {
                newSettings = new NetworkVirtualizationSettings();
            }

            // cleanup old Wan emulation 
            else 
            {
                // Clears WANEmulation on every host passed in, including those skipped for missing
                // fields.
                CleanLegacyWanData(hosts);
            }

            return newSettings;
        }

        public static bool IsShunraInstalled()
        {
            // Read only for its side effect: the property's load attempt is what sets the flag
            // returned next.
            Type converter = ShunraConverter;
            return _shunraInstalled;
        }

        /// <summary>
        /// The new ID is the legacy ID plus 1000, so legacy ID 5 gives 1005, which is also passed
        /// to the converter as "1005". Without the converter the location keeps its default XML.
        /// With the converter, a non-zero result or any error text throws.
        /// </summary>
        public static VirtualLocation ConvertOldLocation(WANEmulationSettings wanSettings)
        {
            VirtualLocation newLocation = new VirtualLocation();
            newLocation.ID = wanSettings.ID + 1000;
            newLocation.Name = wanSettings.LocationName;
            newLocation.Description = String.Empty;

            if (ShunraConverter != null)
            {
                string newXml, errorDesc;
                if (0 == CallShunraLocationConvert(wanSettings.EmulationXML, wanSettings.ConfigurationXML, (wanSettings.ID + 1000).ToString(), wanSettings.LocationName, out newXml, out errorDesc) &&
                         String.IsNullOrEmpty(errorDesc))
                {
                    newLocation.XML = newXml;
                }
                else
                {
                    throw new Exception(String.Format("Virtual Location conversion failed. Error: {0}", errorDesc));
                }
            }
            return newLocation;
        }

        /// <summary>
        /// Compares only against locations already added. On a clash it tries suffixes from _1
        /// upward, so with "Paris" and "Paris_1" present, a new "Paris" becomes "Paris_2". The
        /// description is replaced with a message naming the old and new names.
        /// </summary>
        static void CheckLocationNameUniqueness(NetworkVirtualizationSettings newSettings, VirtualLocation convertedLocation)
        {
            bool shouldRetry = newSettings.VirtualLocations.Any(loc => loc.Name == convertedLocation.Name);
            int count = 1;
            while (shouldRetry)
            {
                string newName = String.Format("{0}_{1}", convertedLocation.Name, count);
                shouldRetry = newSettings.VirtualLocations.Any(loc => loc.Name == newName);
                if (!shouldRetry)
                {
                    convertedLocation.Description = String.Format(Resources.NameUniquenessMessage,
                        convertedLocation.Name, newName);
                    convertedLocation.Name = newName;
                    break;
                }
                ++count;
            }
        }

        /// <summary>
        /// Replaces each listed punctuation character with an underscore. If anything changed, the
        /// name gets a [Renamed]_ prefix (so "A/B" becomes "[Renamed]_A_B") and the description is
        /// set to the forbidden-characters message.
        /// </summary>
        static void CheckLocationNameForbiddenChars(VirtualLocation convertedLocation)
        {
            string sanitized = Regex.Replace(convertedLocation.Name, @"[][~`!@#$%^&*()-+=<>/\""{}:;',?|]", "_");
            if (sanitized != convertedLocation.Name)
            {
                convertedLocation.Name = String.Format("[Renamed]_{0}", sanitized);
                convertedLocation.Description = Resources.ForbiddenCharsMessage;
            }
        }

        /// <summary>
        /// Finds the public static six-argument method by exact signature, with the last two
        /// parameters by reference. Reflection writes the out values back into the args array, so
        /// they are read from slots 4 and 5 after Invoke. A missing method or a failing call
        /// throws, which ConvertOldWanEmulation counts as an error.
        /// </summary>
        static int CallShunraLocationConvert(string oldLocationXml, string oldConfigXml, 
            string locationId, string locationName, out string newXml, out string errorDescription)
        {
            MethodInfo converterMethod = ShunraConverter.GetMethod("ConvertLegacyLocation", BindingFlags.Public | BindingFlags.Static, null,
                new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string).MakeByRefType(), typeof(string).MakeByRefType() }, null);
            object[] args = new object[] { oldLocationXml, oldConfigXml, locationId, locationName, null, null };
            object result = converterMethod.Invoke(null, args);
            newXml = (string)args[4];
            errorDescription = (string)args[5];
            return (int)result;
        }

        /// <summary>
        /// Same reflection pattern for the three-argument configuration method; its out values are
        /// read from slots 1 and 2.
        /// </summary>
        static int CallShunraConfigurationConvert(string oldXml, out string newXml, out string errorDescription)
        {
            MethodInfo converterMethod = ShunraConverter.GetMethod("ConvertLegacyConfiguration", BindingFlags.Public | BindingFlags.Static, null,
                new Type[] { typeof(string), typeof(string).MakeByRefType(), typeof(string).MakeByRefType() }, null);
            object[] args = new object[] { oldXml, null, null };
            object result = converterMethod.Invoke(null, args);
            newXml = (string)args[1];
            errorDescription = (string)args[2];
            return (int)result;
        }

        static void CleanLegacyWanData(IList<HostBase> hosts)
        {
            foreach (HostBase host in hosts)
            {
                host.WANEmulation = null;
            }   
        }

        static Type ShunraConverter
        {
            get
            {
                if (_shunraConverter == null)
                {
                    try
                    {
                        // We're using the current qualified strong-name of the Converter in shunra. 
                        // If it changes, we can update it here
                        Assembly converterAssembly = Assembly.Load("Shunra.API.ShunraConverter, Version=8.0.0.0, Culture=neutral, PublicKeyToken=08c83e1781bb4bd9");
                        // With throwOnError set to true, a missing type raises an exception. That
                        // sends both assembly and type failures to the catch, which leaves the
                        // cache null.
                        _shunraConverter = converterAssembly.GetType("Shunra.API.ShunraConverter", true);
                        _shunraInstalled = true;
                    }
                    catch
                    {
                        _shunraInstalled = false;
                    }    
                }
                return _shunraConverter;
            }    
        }
    }
}
