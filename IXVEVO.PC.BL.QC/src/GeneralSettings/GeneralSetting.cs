/*
 * Wraps a PC settings record, reading and writing each property through the indexer under the
 * "set-*" field names listed in QCSchemaParams. These records use the resource type "pc-setting",
 * and GeneralSettingBL loads them in bulk.
 */
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.GeneralSettings
{
    public class GeneralSetting : Api.NamedResource, IXVEVO.PC.BL.GeneralSettings.IGeneralSetting
    {
        public const string ENTITY_REST_POSTFIX = "pcsettings";

        public static class QCSchemaParams
        {
            public const string DISPLAY_NAME = "set-display-name";
            public const string NAME = "set-name";
            public const string SECTION = "set-category";
            public const string TABLE_NAME = "LAB_PC_SETTINGS";
            public const string VALUE = "set-value";
        }

        public GeneralSetting() : base("pc-setting") { }
            
        /// <summary>
        /// Expects "set-name" to be present, since ToString is called on the stored value;
        /// DisplayName and Section have the same requirement.
        /// </summary>
        public override String Name {
            get {
                return (this["set-name"]).ToString();                
            }
            set
            {
                this["set-name"] = value;
            }
        }

        public String DisplayName
        {
            get
            {
                return (this["set-display-name"]).ToString();
            }
            set
            {
                this["set-display-name"] = value;
            }
        }

        public String Value
        {
            get
            {
                // Value is the only getter here that maps a missing field to an empty string.
                if (this["set-value"] == null) return "";
                return (this["set-value"]).ToString();
            }
            set
            {
                this["set-value"] = value;
            }
        }


        public String Section
        {
            get
            {
                return (this["set-category"]).ToString();
            }
            set
            {
                this["set-category"] = value;
            }
        }
    }
}
