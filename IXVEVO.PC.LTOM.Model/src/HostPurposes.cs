/*
 * Keeps the roles a host serves in two synchronized forms: a semicolon-joined string, which is
 * what gets serialized, and a list rebuilt from it. Every change passes through the Purposes
 * setter, which re-splits the string into the list, and the add and remove methods round-trip from
 * list to string and back to list. The Is... flags search the string for substrings, while
 * Contains compares whole list entries.
 */
using System;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("HostPurposes")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class HostPurposes
    {
        /// <summary>
        /// Source of truth for the purposes. It starts empty rather than null, so a new instance
        /// answers every Is... check with false.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        string _purposes = string.Empty;

        /// <summary>
        /// Not a DataMember and not a public settable property: it is refilled through the
        /// Purposes setter, a constructor, or after DataContract loading.
        /// </summary>
        List<string> purposesList = new List<string>();

        public const string PURPOSES_DELIMETER = ";";
        public const string QTP = "QTP";
        public const string CONTROLLER = "Controller";
        public const string LOAD_GENERATOR = "Load Generator";
        public const string DATA_PROCESSOR = "Data Processor";

        public HostPurposes() { }

        public HostPurposes(string purposes) 
        {
            _purposes = purposes;
            LoadPurposesToList();
        }

        /// <summary>
        /// The given list is used as the internal list itself; the setter chain then clears and
        /// refills it from the joined string, so the caller's list changes too.
        /// </summary>
        public HostPurposes(List<string> purposes)
        {
            purposesList = purposes;
            UpdatePurposesfromList();
        }

        /// <summary>
        /// Setting the string always reloads the list, so XmlSerializer, which fills this public
        /// property, leaves both forms in step.
        /// </summary>
        public string Purposes 
        {
            get { return _purposes; }
            set 
            {
                _purposes = value;
                LoadPurposesToList();
            }
        }

        [XmlIgnore]
        public List<string> PurposesList
        {
            get {return purposesList;}
        }

        /// <summary>
        /// These checks search the joined string, so a name matches anywhere inside it, not only as
        /// a whole entry.
        /// </summary>
        public bool IsLoadGenerator
        {
            get { return Purposes.Contains(LOAD_GENERATOR);  }
        }

        public bool IsDataProcessor
        {
            get { return Purposes.Contains(DATA_PROCESSOR); }
        }

        public bool IsController
        {
            get { return Purposes.Contains(CONTROLLER);  }
        }

        public bool IsControllerOnly
        {
            get { return Purposes.Contains(CONTROLLER) && !Purposes.Contains(LOAD_GENERATOR) && !Purposes.Contains(DATA_PROCESSOR); }
        }

        public bool IsLoadGeneratorOnly
        {
            get { return !Purposes.Contains(CONTROLLER) && Purposes.Contains(LOAD_GENERATOR) && !Purposes.Contains(DATA_PROCESSOR); }
        }

        public bool IsDataProcessorOnly
        {
            get { return !Purposes.Contains(CONTROLLER) && !Purposes.Contains(LOAD_GENERATOR) && Purposes.Contains(DATA_PROCESSOR); }
        }


        public bool HasPCPurposes
        {
            get { return Purposes.Contains( CONTROLLER) || Purposes.Contains(LOAD_GENERATOR) || Purposes.Contains(DATA_PROCESSOR); } 
        }

        public bool IsQTP
        {
            get { return  Purposes.Contains(QTP); }
        }

        /// <summary>
        /// Compares whole entries: with purposes "Load Generator", Contains("Load") is false,
        /// although a substring search of Purposes would find "Load".
        /// </summary>
        public bool Contains(string purpose)
        {
            return PurposesList.Contains(purpose);
        }

        public override string ToString()
        {
            return Purposes;
        }

        /// <summary>
        /// Skips null, empty or already present names, then rebuilds. For example, with Purposes
        /// "Load Generator", adding "Controller" reloads the list, appends the name and writes back
        /// "Load Generator;Controller".
        /// </summary>
        public void AddPurpose(string purpose)
        {
            if (!string.IsNullOrEmpty(purpose) &&
                (string.IsNullOrEmpty(Purposes) || (!string.IsNullOrEmpty(Purposes) && !Purposes.Contains(purpose))))
            {
                LoadPurposesToList();
                PurposesList.Add(purpose);
                UpdatePurposesfromList();
            }
        }

        /// <summary>
        /// Acts only when the name occurs in the string; the list is reloaded first, so the removal
        /// works on the current entries before the string is rebuilt.
        /// </summary>
        public void RemovePurpose(string purpose)
        {
            if (!string.IsNullOrEmpty(Purposes) && !string.IsNullOrEmpty(purpose) && Purposes.Contains(purpose))
            {
                LoadPurposesToList();
                PurposesList.Remove(purpose);
                UpdatePurposesfromList();
            }
        }

        /// <summary>
        /// DataContract loading runs no constructors or field initializers, so the list is created
        /// here and then filled from the loaded _purposes.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            purposesList = new List<string>();
            LoadPurposesToList();
        }

        /// <summary>
        /// Splits on the delimiter without dropping empty pieces, so "A;;B" gives three entries.
        /// </summary>
        void LoadPurposesToList()
        {
            purposesList.Clear();
            if (!string.IsNullOrEmpty(Purposes))
            {
                purposesList.AddRange(Purposes.Split(PURPOSES_DELIMETER.ToCharArray()));
            }

        }

        /// <summary>
        /// Adds the delimiter only once the string is non-empty; assigning Purposes then reloads
        /// the list from the joined result.
        /// </summary>
        void UpdatePurposesfromList()
        {
            string PurposesString = string.Empty;
            foreach (string purpose in purposesList)
            {
                if (!string.IsNullOrEmpty(PurposesString))
                {
                    PurposesString += PURPOSES_DELIMETER;
                }
                PurposesString += purpose;
            }
            Purposes = PurposesString; 
        }

        /// <summary>
        /// Maps each combined value to one or more AddPurpose calls. Null or any unlisted value
        /// adds nothing, and purposes already present are not duplicated.
        /// </summary>
        public void AddPurposes(HostPurpose? purpose)
        {
            switch (purpose)
            {
                case HostPurpose.LG:
                    AddPurpose(LOAD_GENERATOR);
                    break;
                case HostPurpose.LGPlusController:
                    AddPurpose(LOAD_GENERATOR);
                    AddPurpose(CONTROLLER);
                    break;
                case HostPurpose.LGPlusDataProcessor:
                    AddPurpose(LOAD_GENERATOR);
                    AddPurpose(DATA_PROCESSOR);
                    break;
                case HostPurpose.LGPlusControllerPlusDataProcessor:
                    AddPurpose(LOAD_GENERATOR);
                    AddPurpose(CONTROLLER);
                    AddPurpose(DATA_PROCESSOR);
                    break;
                case HostPurpose.ControllerOnly:
                    AddPurpose(CONTROLLER);
                    break;
                case HostPurpose.DataProcessor:
                    AddPurpose(DATA_PROCESSOR);
                    break;
                case HostPurpose.ControllerPlusDataProcessor:
                    AddPurpose(CONTROLLER);
                    AddPurpose(DATA_PROCESSOR);
                    break;

            }
        }
    }
}
