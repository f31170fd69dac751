namespace IXVEVO.PC.BL.QC.AnalysisTemplates
{
    using System;
    using IXVEVO.PC.BL.AnalysisTemplates;
    using IXVEVO.PC.BL.QC.Api;
    using IXVEVO.PC.BL.QC.Resources;

    /// <summary>
    /// Analysis Template Resource representation.
    /// </summary>
    public class AnalysisTemplate : Resource, IAnalysisTemplate
    {
        /// <summary>
        /// Resource data in base 64.
        /// </summary>
        public const string FIELD_DATA = "pc-blob";

        /// <summary>
        /// overriden to set the path to ALM resources resource type of analysis templates
        /// </summary>
        public AnalysisTemplate() : base("resource")
        {
        }

        /// <summary>
        /// based on the fields of the resource, helps differentiate between Analysis templates(QC) and other Items in ALM
        /// </summary>
        public static string ResourceTypeValue { get { return "Analysis Template"; } }

        /// <summary>
        /// raw data (base64) of the analysis template file
        /// </summary>
        public string ResourceData
        {
            // Returns null instead of throwing when the server response did not include the blob
            // field.
            get
            {
                return ContainsKey(FIELD_DATA) ?
                    Convert.ToString(this[FIELD_DATA]) : null;
            }
            set
            {
                this[FIELD_DATA] = value;
            }
        }

        /// <summary>
        /// Gives a typed view of the base64 blob; reads parse it fresh on every call and writes
        /// replace the whole blob.
        /// </summary>
        public IAnalysisTemplateFileInfo AnalysisTemplateFileInfo
        {
            get
            {
                string data = ResourceData;
                // With no blob there is nothing to parse, so there is no file info.
                if (string.IsNullOrEmpty(data))
                    return null;

                // A blob that cannot be parsed is reported as null rather than an exception, so
                // callers must treat null as "missing or unreadable".
                try
                {
                    return IXVEVO.PC.BL.AnalysisTemplates.AnalysisTemplateFileInfo.DeSerialize(data);
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                // A clone is serialized, so the caller's object is not touched by the
                // serialization.
                IXVEVO.PC.BL.AnalysisTemplates.AnalysisTemplateFileInfo clone = IXVEVO.PC.BL.AnalysisTemplates.AnalysisTemplateFileInfo.Clone(value);
                ResourceData = IXVEVO.PC.BL.AnalysisTemplates.AnalysisTemplateFileInfo.Serialize(clone);
            }
        }
    }
}
