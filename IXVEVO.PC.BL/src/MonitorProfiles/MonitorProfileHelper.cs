/*
 * Converts between a monitor profile resource, which carries its monitors as an XML string, and a
 * MonitorProfile object. Resource2Object copies the identity fields, parses the resource data,
 * deserializes each Monitor element under its Monitors element, and then fills the version-control
 * fields. Object2Resource goes the other way: it resolves a new resource from BLRegistry and sets
 * only its ResourceData, wrapping the serialized monitors in MonitorProfile and Monitors elements.
 * For a resource without a version number, versioning depends on the project setting read through
 * IProjectBL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.BL.Projects;

namespace IXVEVO.PC.BL.MonitorProfiles
{
    /// <summary>
    /// This class handles the conversion between Monitor Profile Object and it's corresponding Resource
    /// </summary>
    public class MonitorProfileHelper
    {
        #region Methods

        /// <summary>
        /// Convert between a monitor profile Resource and the corresponding Monitor Profile object
        /// </summary>
        public static MonitorProfile Resource2Object(IMonitorProfile resource)
        {
            if (resource == null)
            {
                return null;
            }
                        
            var profile = new MonitorProfile();
            profile.ID = resource.ID;
            profile.Name = resource.Name;
            profile.ProfileDescription = resource.Description;
            profile.VerStamp = resource.VerStamp;

            // With null or empty ResourceData, Monitors is not assigned here.
            if (!string.IsNullOrEmpty(resource.ResourceData))
            {
                var doc = XElement.Parse(resource.ResourceData);
                // Element looks only at direct children of the root, which matches the layout
                // Object2Resource writes; a missing Monitors element arrives as null and yields an
                // empty collection.
                var monitors = doc.Element("Monitors");
                profile.Monitors = DeserializeMonitors(monitors);
            }

            FillVersioningFields(profile, resource);

            return profile;
        }

        private static void FillVersioningFields(MonitorProfile profile, IMonitorProfile resource)
        {
            if (!string.IsNullOrEmpty(resource.VcVersionNumber)) // versioned profile
            {
                // int.Parse throws if the stored version text is not numeric.
                profile.VcVersionNumber = int.Parse(resource.VcVersionNumber);
                profile.VcUserName = resource.VcUserName;
                profile.VcStatus = resource.VcStatus;
                profile.VcComments = resource.VcComments;
            }
            else if (IsVersioningEnabled()) // profile is new and version control was enabled when it was created
            {
                // This branch runs only when the resource has no version number, so an unversioned
                // profile in a project without versioning keeps its version fields unset.
                profile.VcVersionNumber = 1; // default version
            }
        }

        public static bool IsVersioningEnabled()
        {
            IProjectBL projects = BLRegistry.Resolve<IProjectBL>();
            return projects.IsVersioningEnabled();
        }

        /// <summary>
        /// Convert between a monitor profile object and the corresponding Resource
        /// </summary>
        public static IMonitorProfile Object2Resource(MonitorProfile profile)
        {
            if (profile == null)
            {
                return null;
            }

            IMonitorProfile resource = BLRegistry.Resolve<IMonitorProfile>();
            // None of ID, Name, Description or the version fields are copied onto the resource
            // here.
            resource.ResourceData = string.Format("<MonitorProfile><Monitors>{0}</Monitors></MonitorProfile>", SerializeMonitors(profile.Monitors));
            return resource;
        }

        private static Collection<Monitor> DeserializeMonitors(XElement monitorsRoot)
        {
            Collection<Monitor> monitors = new Collection<Monitor>();
            // The result is never null: a missing or childless Monitors element gives an empty
            // collection.
            if (monitorsRoot == null || !monitorsRoot.HasElements)
            {
                return monitors;
            }

            System.Type type = System.Type.GetType("IXVEVO.PC.LTOM.Model.Monitor, IXVEVO.PC.LTOM.Model");
            // One serializer is built and reused for every Monitor element.
            XmlSerializer ser = new XmlSerializer(type);
            // Only direct children named Monitor are read; other children are skipped.
            foreach (XElement monitorXml in monitorsRoot.Elements("Monitor"))
            {
                // Each element is turned back into text so that the serializer reads it as a
                // standalone document.
                using(var reader = new StringReader(monitorXml.ToString()))
                {
                    Monitor monitor = (Monitor)ser.Deserialize(reader);
                    monitors.Add(monitor);
                }
            }

            return monitors;
        }

        private static string SerializeMonitors(IList<Monitor> monitors)
        {
            if (monitors == null)
            {
                // A null list produces an empty Monitors element in the wrapper.
                return string.Empty;
            }

            XmlSerializer ser = new XmlSerializer(typeof(Monitor));
            StringBuilder sb = new StringBuilder();
            using (var writer = new StringWriter(sb))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // Omitting the declaration lets the per-monitor fragments be joined back to back
                // inside Monitors.
                settings.OmitXmlDeclaration = true;
                XmlQualifiedName qualifiedName = new XmlQualifiedName("hp", "hp");
                foreach (Monitor monitor in monitors)
                {
                    // Each monitor gets its own writer over the same StringWriter, so the output
                    // is a run of sibling Monitor elements.
                    XmlWriter xmlWriter = XmlWriter.Create(writer, settings);
                    // Passing an explicit namespace list keeps the serializer from adding its
                    // default xsi and xsd declarations to each element.
                    ser.Serialize(xmlWriter, monitor, new XmlSerializerNamespaces(new XmlQualifiedName[] { qualifiedName }));
                }
            }

            return sb.ToString();
        }

        #endregion
    }
}
