/*
 * Carries the diagnostics settings a collation uses: a run identifier, two flags, two XML
 * documents held as plain strings, a timeout and a listener string. The single constructor sets
 * all of them together, and each can be changed afterwards through its setter; nothing is checked
 * or parsed here. It is serializable, so it can be serialized inside CollatorConfiguration, which
 * holds one.
 */
using System;

namespace IXVEVO.PC.LT.Model.Collator
{
    [Serializable]
    public class DiagnosticsConfiguration
    {
        private String _j2eeRunID;
        private bool _isJ2eeOverFW;
        private bool _isJ2EESession;
        private String _facadeInfoXML;
        private String _j2EEInfoXML;
        private int _diagnosticsTimeOut;
        private string _mIListener; 

        /// <summary>
        /// With no parameterless constructor, every instance must be given all seven values; nulls
        /// and any timeout number are stored unchanged.
        /// </summary>
        public DiagnosticsConfiguration(String j2eeRunID, bool isJ2eeOverFW, bool isJ2EESession, String facadeInfoXML, String j2EEInfoXML, int diagnosticsTimeOut, String mIListener)
        {
            _j2eeRunID = j2eeRunID;
            _isJ2eeOverFW = isJ2eeOverFW;
            _isJ2EESession = isJ2EESession;
            _facadeInfoXML = facadeInfoXML;
            _j2EEInfoXML = j2EEInfoXML;
            _diagnosticsTimeOut = diagnosticsTimeOut;
            _mIListener = mIListener;
        }

        public String J2eeRunID
        {
            get { return _j2eeRunID; }
            set { _j2eeRunID = value; }
        }

        public bool IsJ2eeOverFW
        {
            get { return _isJ2eeOverFW; }
            set { _isJ2eeOverFW = value; }
        }

        public bool IsJ2EESession
        {
            get { return _isJ2EESession; }
            set { _isJ2EESession = value; }
        }

        public String FacadeInfoXML
        {
            get { return _facadeInfoXML; }
            set { _facadeInfoXML = value; }
        }

        public String J2EEInfoXML
        {
            get { return _j2EEInfoXML; }
            set { _j2EEInfoXML = value; }
        }

        public int DiagnosticsTimeOut
        {
            get { return _diagnosticsTimeOut; }
            set { _diagnosticsTimeOut = value; }
        }

        public string MI_Listener
        {
            get { return _mIListener; }
            set { _mIListener = value; }
        }
    }
}
