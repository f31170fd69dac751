/*
 * These classes map an XML template configuration for XmlSerializer. The root holds server
 * entries, and each entry carries a host attribute and one template. A template holds its path,
 * exported binary name, description, a list of tags and a list of variables. Each variable's
 * boolean attributes resolve to a single VariableType through its Type property.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace IXVEVO.PC.PAL.Model.Data
{
    [Serializable]
    public class SiSTemplatesConfig
    {
        /// <summary>
        /// With a bare XmlElement on a list, each server entry is written as a repeated SiSServers
        /// element directly under the root, with no wrapper element.
        /// </summary>
        [XmlElement]
        public List<SiSServerTemplatesConfig> SiSServers { get; set; }
    }

    [Serializable]
    public class SiSServerTemplatesConfig
    {
        [XmlAttribute("host")]
        public string SiSHost { get; set; }

        [XmlElement("template")]
        public Template Template { get; set; }
    }

    [Serializable]
    public class Template
    {
        [XmlElement("pathname")]
        public string TemplatePath { get; set; }

        [XmlElement("exportedBinaryName")]
        public string FileName { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// Tags sit inside a tagList wrapper element, with one tag child element per entry.
        /// </summary>
        [XmlArray("tagList")]
        [XmlArrayItem("tag", typeof(Tag))]
        public List<Tag> Tags { get; set; }

        [XmlArrayItem("variable", typeof(Variable))]
        [XmlArray("variableList")]
        public List<Variable> Variables { get; set; }
    }
    
    [Serializable]
    public class Tag
    {
        [XmlElement("name")]
        public string Name{ get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
    }

    [Serializable]
    public class Variable
    {
        [XmlAttribute("isPassword")]
        public bool IsPassword { get; set; }

        [XmlAttribute("isUsername")]
        public bool IsUsername { get; set; }

        [XmlAttribute("isFrequency")]
        public bool IsFrequency { get; set; }

        [XmlAttribute("isHost")]
        public bool IsHost { get; set; }

        /// <summary>
        /// If the order attribute is missing, the value stays at the int default of 0 after
        /// deserialization.
        /// </summary>
        [XmlAttribute("order")]
        public int Order { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("displayName")]
        public string DisplayName { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("defaultValue")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Type is get-only, so XmlSerializer does not write it; it is derived from the flags each
        /// time it is read. When several flags are set, the first match wins in this order:
        /// Password, Username, Host, Frequency. For example, isPassword and isHost both true gives
        /// Password. A variable with no flags set gives NA.
        /// </summary>
        public VariableType Type
        {
            get
            {
                if (IsPassword)
                {
                    return VariableType.Password;
                }
                else if (IsUsername)
                {
                    return VariableType.Username;
                }
                else if (IsHost)
                {
                    return VariableType.Host;
                }
                else if (IsFrequency)
                {
                    return VariableType.Frequency;
                }
                else
                {
                    return VariableType.NA;
                }
            }
        }
    }
}
