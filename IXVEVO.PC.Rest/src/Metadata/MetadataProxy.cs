using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.BL.Metadata;
using IXVEVO.PC.Rest.Exceptions;

namespace IXVEVO.PC.Rest.Metadata
{
    public class MetadataProxy : AuthenticatedProxy, IMetadataProxy
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MetadataProxy));

        // http://QCServer:port/qcbin/api/customization
        private const string CUSTOMIZATION_URI_SUFFIX = @"customization";

        // http://QCServer:port/qcbin/api/customization/extensions
        private const string EXTENSIONS_URI_SUFFIX_FORMAT = @"extensions";

        // http://QCServer:port/qcbin/api/customization/entities/{0}/fields
        private const string FIELDS_URI_SUFFIX_FORMAT = @"/entities/{0}/fields?alt=application/xml";

        // http://QCServer:port/qcbin/api/customization/entities/{0}
        private const string CAPABILITIES_URI_SUFFIX_FORMAT = @"/entities/{0}?alt=application/xml";

        // http://QCServer:port/qcbin/api/customization/used-lists
        private const string LIST_URI_SUFFIX_FORMAT = @"/used-lists?alt=application/xml&id={0}";

        // http://QCServer:port/qcbin/api/customization/entities/{0}/permissions
        private const String PERMISSIONS_URI_SUFFIX_FORMAT = @"/entities/{0}/permissions?alt=application/xml";

        private static string FILES_FOLDER = "RomeCustomizationData";
        private static Dictionary<string, string> _RomeEntityFieldMapping = new Dictionary<string, string>()
        {
            {"LabHost","Rome_LabHostFields.xml"}
        };
        private static Dictionary<int, string> _RomeIdListMapping = new Dictionary<int, string>()
        {
            {-1322,"Rome_1322_HostProperties.xml"},
            {-1339,"Rome_1339_HostAllocationProperties.xml"},
        };

        public MetadataProxy()
            : base(new RestProxySettings { UriSuffix = CUSTOMIZATION_URI_SUFFIX })
        {
        }

        public ListData GetList(int id)
        {
            return GetListForRome(id);
        }

        private ListData GetListFromStream(Stream responseStream, int id)
        {
            // Retrieving the given list from the list of all lists
            // Reading the list
            using (XmlReader reader = XmlReader.Create(responseStream))
            {
                var xmlSerializer = new XmlSerializer(typeof(QCLists));
                var lists = xmlSerializer.Deserialize(reader) as QCLists;
                if (lists == null || lists.List == null)
                {
                    throw new RestCommonException(String.Format("The requested list id '{0}' couldn't be found", id));
                }

                // Only one list is expected in the response
                var firstList = lists.List[0];

                // Reading the list properties
                var listData = new ListData
                {
                    Id = Int32.Parse(firstList.Id),
                    Name = ((XmlNode[])firstList.Name)[0].Value,
                    Items = new List<string>()
                };

                // Reading the list items
                foreach (var listItem in firstList.Items)
                {
                    listData.Items.Add(listItem.value);
                }

                return listData;
            }
        }
        /// <summary>
        /// Returns a collection of all fields on given entity
        /// </summary>
        /// <seealso cref="IMetadataProxy" />
        public Fields GetFields(string entityName)
        {
            return GetFieldsForRome(entityName);
        }

        public Field GetField(string entityName, string fieldName)
        {
            return GetFields(entityName).FirstOrDefault(field => field.Name == fieldName);
        }

        public Capabilities GetCapabilities(string entityName)
        {
            return new Capabilities
            {
                SupportsHistory = true,
                SupportsAttachment = true,
                SupportsLock = true,
                SupportsGrouping = true,
                SupportsMailing = true,
                SupportsMultiValue = true,
                SupportsWorkflow = true,
                SupportsDataHidingFilter = true,
                SupportsVC = true,
                SupportsSubtypes = true,
                SupportsCopying = true,
                SupportsStorage = true,
            };
        }

        private Fields GetFieldsFromStream(Stream responseStream)
        {
            // Deserializing the XML into a dotnet object
            using (XmlReader reader = XmlReader.Create(responseStream))
            {
                var xmlSerializer = new XmlSerializer(typeof(QCFields));
                var qcFields = xmlSerializer.Deserialize(reader) as QCFields;

                // Creating an instance of Fields
                var fields = new Fields();
                foreach (var field in qcFields.Field)
                {
                    fields.Add(new Field
                    {
                        Name = field.Name,
                        PhysicalName = field.PhysicalName,
                        Label = field.Label,
                        Type = field.Type,
                        Size = Int32.Parse(field.Size),
                        ListId = field.ListId != null
                            ? (int?)Int32.Parse(field.ListId)
                            : null,
                        IsVerify = field.Verify,
                        IsVirtual = field.Virtual,
                        IsSystem = field.System,
                        IsRequired = field.Required,
                        IsHistory = field.History
                    });
                }

                return fields;
            }
        }

        private Fields GetFieldsBySuffix(string uriSuffix)
        {
            var req = CreateRequest(XML_CONTENT_TYPE, uriSuffix, XML_CONTENT_TYPE);
            using (var response = ExecuteRequest(HTTP_GET, string.Empty, req))
            {
                var responseStream = response.GetResponseStream();
                return GetFieldsFromStream(responseStream);
            }
        }

        /// <summary>
        /// Returns the permissions of the given entity. Known entities get full permissions
        /// with their actions, any other entity is queried from the server.
        /// </summary>
        /// <seealso cref="IMetadataProxy" />
        public Permissions GetPermissions(string entityName)
        {
            var permissions = new Permissions
            {
                Create = true,
                Modify = true,
                Delete = true,
                Actions = new Dictionary<string, bool>()
            };
            switch (entityName)
            {
                case "test":
                    permissions.Actions.Add("Generate_script", true);
                    permissions.Actions.Add("DownloadScriptsToVugen", true);
                    permissions.Actions.Add("Import_wr_test", true);
                    return permissions;
                case "test-set":
                    permissions.Actions.Add("Copy", true);
                    permissions.Actions.Add("Manage_Dynamic_TestSet", true);
                    permissions.Actions.Add("Move", true);
                    permissions.Actions.Add("Reset", true);
                    permissions.Actions.Add("WR_settings", true);
                    return permissions;
                case "test-set-folder":
                    permissions.Actions.Add("Copy", true);
                    permissions.Actions.Add("Move", true);
                    return permissions;
                case "test-instance":
                    return permissions;
                case "test-folder":
                    permissions.Actions.Add("Copy", true);
                    permissions.Actions.Add("Move", true);
                    return permissions;
                case "run":
                    permissions.Actions.Add("CreatePALReport", true);
                    permissions.Actions.Add("CreateTrendReport", true);
                    permissions.Actions.Add("DeletePALDataSet", true);
                    permissions.Actions.Add("DeletePALReport", true);
                    permissions.Actions.Add("DeleteProcessTestSetRun", true);
                    permissions.Actions.Add("DeleteTrendReport", true);
                    permissions.Actions.Add("ModifyRunningLT", true);
                    permissions.Actions.Add("ModifyPALReport", true);
                    permissions.Actions.Add("ModifyTrendReport", true);
                    permissions.Actions.Add("RecalculateSLA", true);
                    permissions.Actions.Add("Run_test", true);
                    permissions.Actions.Add("Run_manual_test", true);
                    permissions.Actions.Add("StartPCRun", true);
                    permissions.Actions.Add("StartProcessRun", true);
                    permissions.Actions.Add("StartTestSetRun", true);
                    permissions.Actions.Add("StopProcessRun", true);
                    permissions.Actions.Add("StopPCRun", true);
                    permissions.Actions.Add("UploadPALDataSet", true);
                    return permissions;
                case "result":
                    permissions.Actions.Add("AnalyzeResults", true);
                    permissions.Actions.Add("CollateResults", true);
                    permissions.Actions.Add("DeletePCResults", true);
                    permissions.Actions.Add("UploadResults", true);
                    return permissions;
                case "resource":
                    permissions.Actions.Add("Copy", true);
                    permissions.Actions.Add("Move", true);
                    return permissions;
                case "Test":
                    permissions.Actions.Add("Generate_script", true);
                    permissions.Actions.Add("DownloadScriptsToVugen", true);
                    permissions.Actions.Add("Import_wr_test", true);
                    permissions.Actions.Add("Move", true);
                    return permissions;
                case "TEST":
                    permissions.Actions.Add("Generate_script", true);
                    permissions.Actions.Add("DownloadScriptsToVugen", true);
                    permissions.Actions.Add("Import_wr_test", true);
                    permissions.Actions.Add("Move", true);
                    return permissions;
                default:
                    var suffix = string.Format(PERMISSIONS_URI_SUFFIX_FORMAT, entityName);

                    var req = CreateRequest(XML_CONTENT_TYPE, suffix, XML_CONTENT_TYPE);
                    using (var response = ExecuteRequest(HTTP_GET, string.Empty, req))
                    using (var stream = response.GetResponseStream())
                    {
                        var aspect = XDocument.Load(stream).Element("Permissions");
                        if (aspect == null)
                        {
                            throw new RestCommonException(string.Format("The permissions for entity '{0}' couldn't be found", entityName));
                        }

                        // Parsing the rest response and building the object
                        var serverPermissions = new Permissions
                        {
                            Create = aspect.Element("Create").Value == "Yes",
                            Modify = aspect.Element("Modify").Value == "Yes",
                            Delete = aspect.Element("Delete").Value == "Yes",
                            Actions = new Dictionary<string, bool>()
                        };

                        foreach (var xAction in aspect.Descendants("Action"))
                        {
                            serverPermissions.Actions.Add(xAction.Attribute("Operation").Value, xAction.Value == "Yes");
                        }

                        return serverPermissions;
                    }
            }
        }

        /// <summary>
        /// Returns all the extensions defined in the domain.
        /// </summary>
        public IList<Extension> GetExtensions()
        {
            var req = CreateRequest(XML_CONTENT_TYPE, EXTENSIONS_URI_SUFFIX_FORMAT, XML_CONTENT_TYPE);
            using (var response = ExecuteRequest(HTTP_GET, string.Empty, req))
            using (var responseStream = response.GetResponseStream())
            {
                return XDocument
                       .Load(responseStream)
                       .Descendants("Extension")
                       .Select(a => new Extension(a.Attribute("Name").Value, a.Attribute("DisplayName").Value, a.Element("Version").Value))
                       .ToArray();
            }
        }

        #region

        private Fields GetFieldsForRome(string entityName)
        {
            try
            {
                _logger.Entry("GetFieldsForRome entityName: " + entityName);
                string fileName = _RomeEntityFieldMapping[entityName];
                var filepath = Path.Combine(LocalInstallation.GetDatDirectoryPath(), FILES_FOLDER, fileName);
                _logger.Debug(() => "Path: " + filepath);
                using (var resultStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var result = GetFieldsFromStream(resultStream);

                    _logger.Exit("GetFieldsForRome");
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("GetFieldsForRome entityName: " + entityName, ex);
                throw ex;
            }
        }

        private ListData GetListForRome(int id)
        {
            try
            {
                _logger.Entry("GetListForRome id: " + id);
                string fileName = _RomeIdListMapping[id];
                var filepath = Path.Combine(LocalInstallation.GetDatDirectoryPath(), FILES_FOLDER, fileName);
                _logger.Debug(() => "Path: " + filepath);
                using (var resultStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var result = GetListFromStream(resultStream, id);

                    _logger.Exit("GetListForRome");
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("GetListForRome id: " + id, ex);
                throw ex;
            }
        }

        #endregion
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "Lists")]
    public partial class QCLists
    {
        private ListsList[] listField;

        [System.Xml.Serialization.XmlElementAttribute("List")]
        public ListsList[] List
        {
            get
            {
                return this.listField;
            }
            set
            {
                this.listField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class ListsList
    {
        private object nameField;

        private string idField;

        private Item[] itemsField;

        /// <remarks/>
        public object Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable = false)]
        public Item[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class Item
    {

        private Item[] item1Field;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public Item[] Item1
        {
            get
            {
                return this.item1Field;
            }
            set
            {
                this.item1Field = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
