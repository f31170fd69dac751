/*
 * Describes one container configuration and converts it to and from a semicolon-separated string
 * of key=value pairs. Constructors either fill the properties directly or parse a string through
 * FromConfigString, which then validates the result. ConfigString writes all four fields back in a
 * fixed order, so ContainersCollection uses it as a normalized cache key.
 */
using System;

namespace IXVEVO.PC.Registry
{
    public class ContainerOptions
    {
        private const string DEFUALT_NAME = "Default";

        #region Constructors
        public ContainerOptions(string configurationFile, bool configIsInDat, ContainerType type, string name)
        {
            ConfigurationFile = configurationFile;
            ConfigIsInDat = configIsInDat;
            this.ContainerType = type;
            Name = name;
        }

        /// <summary>
        /// Overloads that omit the name use the Default name, and those that omit the type use
        /// Unity.
        /// </summary>
        public ContainerOptions(string configurationFile, bool configIsInDat, ContainerType type) : 
        this(configurationFile, configIsInDat, type, DEFUALT_NAME)
        {

        }

        public ContainerOptions(string configurationFile, string name) :
        this(configurationFile, true, ContainerType.Unity, name)
        {
            
        }

        public ContainerOptions(string configurationFile, bool configIsInDat) :
        this(configurationFile, configIsInDat, ContainerType.Unity, DEFUALT_NAME)
        {
            ConfigurationFile = configurationFile;
            ConfigIsInDat = configIsInDat;
        }

        /// <summary>
        /// Properties not named in the string keep their defaults: Unity type and ConfigIsInDat
        /// false.
        /// </summary>
        public ContainerOptions(string configString)
        {
            FromConfigString(configString);
        }
        #endregion

        #region Properties

        public string ConfigurationFile { get; set; }

        public bool ConfigIsInDat { get; set; }

        public ContainerType ContainerType { get; set; }

        public string Name { get; set; }
        #endregion

        #region Public
        /// <summary>
        /// Parses pairs such as Name=A;File=a.config;Type=1;ConfigInDat=true. Pieces that do not
        /// split into exactly two parts on '=' are skipped, unknown keys are ignored, and a later
        /// duplicate key overwrites an earlier one. A null or empty string returns without
        /// validation; otherwise Validate runs and may throw.
        /// </summary>
        public void FromConfigString(string configString)
        {
            if (string.IsNullOrEmpty(configString))
                return;
            string[] parts = configString.Split(';');
            if (parts.Length == 0)
                return;

            foreach (string part in parts)
            {
                string[] keyValuePair = part.Split('=');
                if (keyValuePair.Length == 2)
                {
                    string key = keyValuePair[0];
                    switch (key)
                    {
                        case "Name":
                            Name = keyValuePair[1];
                            break;
                        case "File":
                            ConfigurationFile = keyValuePair[1];
                            break;
                        case "Type":
                            // Type is stored as the enum's integer, so 1 becomes Windsor;
                            // non-numeric text makes Convert throw.
                            int value = Convert.ToInt32(keyValuePair[1]);
                            ContainerType = (ContainerType) value;
                            break;
                        case "ConfigInDat":
                            ConfigIsInDat = Convert.ToBoolean(keyValuePair[1]);
                            break;
                    }

                }
            }

            Validate();
        }

        /// <summary>
        /// Keys come out in a fixed order whatever order they were parsed in, and the boolean
        /// prints as True or False, which Convert.ToBoolean reads back.
        /// </summary>
        public string ConfigString
        {
            get
            {
                int type = (int) ContainerType;
                return string.Format("Name={0};File={1};Type={2};ConfigInDat={3}", Name,
                                     ConfigurationFile, type, ConfigIsInDat);
            }
        }

        #endregion

        /// <summary>
        /// A name is required only for Unity, while a file is required for every type.
        /// </summary>
        private void Validate()
        {
            if (ContainerType == ContainerType.Unity && string.IsNullOrEmpty(Name))
                throw new ArgumentNullException("Name");

            if (string.IsNullOrEmpty(ConfigurationFile))
                throw new ArgumentNullException("ConfigurationFile");
        }


    }
}
