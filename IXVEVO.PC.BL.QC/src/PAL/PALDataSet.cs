/*
 * A PAL data set or data set folder mapped to REST fields by the FieldName attributes. Two helpers
 * decode its text blobs: ContentValidationMsgs through WCFSerilizer into a
 * PackageValidationResult, and the XML in Configuration into a PackageManifest. Both helpers log
 * any exception with the data set ID and return null instead of throwing.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.PAL
{
    [Serializable]
    public class PALDataSet : NamedResource, IPALDataSet
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(PALDataSet));
        /// <summary>
        /// PALDataSetBL uses this field name to split the children of a parent into folders and
        /// data sets.
        /// </summary>
        public const string IS_NODE = "is-node";

        public PALDataSet() : base("pal-data-set")
        { }

        [FieldName("name")]
        public override string Name { get; set; }
        [FieldName("parent-id")]
        public int? ParentID { get; set; }
        /// <summary>
        /// PALDataSetBLTree turns an entry with false into a Folder node and an entry with true
        /// into a data set Item.
        /// </summary>
        [FieldName("is-node")]
        public bool IsNode { get; set; }
        [FieldName("description")]        
        public string Description { get; set; }
        
        [FieldName("creation-date")]
        public DateTime? CreationDate { get; set; }

        [FieldName("start-time")]
        public DateTime? StartTime { get; set; }
        
        [FieldName("end-time")]
        public DateTime? EndTime { get; set; }

        [FieldName("application")]
        public string Application { get; set; }

        [FieldName("config-blob")]
        public string Configuration { get; set; }

        [FieldName("sis-templates-config-blob")]
        public string SiSTemplatesConfig { get; set; }

        [FieldName("content-validity-msgs-blob")]
        public string ContentValidationMsgs { get; set; }

        [FieldName("pla-id")]
        public int ALMApplicationId { get; set; }

        /// <summary>
        /// this method used to get the content validation error in the form of <see cref="PackageValidationResult"/>.
        /// </summary>
        /// <returns>PackageValidationResult</returns>
        public PackageValidationResult GetContentValidationMsgs()
        {
            PackageValidationResult retVal = null;

            try
            {
                // Any exception raised while deserializing is caught below, and the method returns
                // the initial null.
                retVal = WCFSerilizer.DeSerialize<PackageValidationResult>(this.ContentValidationMsgs);
            }
            catch (Exception exc)
            {
                _logger.Error("Problem deserializing ContentValidationMsgs in dataset " + this.ID, exc);
            }

            return retVal;
        }

        public PackageManifest GetPackageManifest()
        {
            PackageManifest packageManifest;

            try
            {
                // If Configuration is null or is not well-formed XML, Parse throws here and the
                // catch below returns null.
                XElement packageManifestXMLElement = XElement.Parse(Configuration);

                using (var xmlReader = packageManifestXMLElement.CreateReader())
                {
                    // The root name comes from the parsed element itself. Whatever the stored root
                    // element is called, it is accepted as the PackageManifest root.
                    var serializer = new XmlSerializer(typeof(PackageManifest), new XmlRootAttribute(packageManifestXMLElement.Name.LocalName));
                    packageManifest = (PackageManifest)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception exc)
            {
                _logger.Error("Problem deserializing Configuration in dataset " + this.ID, exc);
                return null;
            }

            return packageManifest;
        }
    }
}
