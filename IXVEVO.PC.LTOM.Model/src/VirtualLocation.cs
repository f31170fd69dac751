/*
 * Holds a virtual location: ID, name and description, plus its settings as a raw XML string.
 * SetPacketCapture is the only logic. It parses that string, changes the capture_packets
 * parameter, and stores the edited document back into the same field.
 */
using System.Xml;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [DataContract()]
    [XmlRoot("Location")]    
    public class VirtualLocation
    {
        [DataMember()]
        int _id;
        [DataMember()]
        string _name;
        [DataMember()]
        string _description;
        [DataMember()]
        string _xml;

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor.
        /// </summary>
        public VirtualLocation()
        {

        }
        public VirtualLocation(int id, string name, string description, string xml)
        {
            _id = id;
            _name = name;
            _description = description;
            _xml = xml;
        }



        /// <summary>
        ///  a helper method that sets the flag for packet capture
        /// </summary>
        public void SetPacketCapture(bool packetCapture)
        {
            // _xml must be well-formed and contain the parameter named in the XPath below.
            // Otherwise the method throws before the last line runs, and _xml keeps its old value.
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(_xml);
            // The XPath starts at the document root, so the root element must be named "location".
            XmlNode packetCaptureNode = xDoc.SelectSingleNode("location/configuration/settings/setting[@type=\"settings\"]/params/param[@name=\"capture_packets\"]");            
            packetCaptureNode.InnerText = packetCapture ? "true" : "false";
            // InnerXml serializes the whole edited document again, so the rest of the XML is kept,
            // though its formatting may differ from the input.
            _xml = xDoc.InnerXml;
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public string XML
        {
            get { return _xml; }
            set { _xml = value; }
        }   
    }       
}
