using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// This sets what the trend report does once it reaches its run limit. The constructor sets
    /// MaxRunsInReport to 10.
    /// </summary>
    public enum ActionOnMaxRunsReachedEnum
    {
        RollOver,
        LimitToMaxRuns
    }
    /// <summary>
    /// Represents Load Test.
    /// </summary>
    [Serializable]
    [XmlRoot("loadTest")]
    [DataContract]
    public class LoadTest : IBasicProperties, IVersionedProperties
    {
        #region Test LT 10

        #region Ctor

        /// <summary>
        /// Every new test gets a dedicated virtual controller. It has the Controller purpose and an
        /// auto-allocated demand with ID 0, so Controller is never null until a caller replaces it.
        /// </summary>
        public LoadTest()
        {
            _controller = new VirtualHost();
            _controller.Purposes = new HostPurposes(new List<string>(new string[] { "Controller" }));
            _controller.Name = "Dedicated";
            _controller.Demand = new Demand();
            _controller.Demand.ID = 0;
            _controller.Demand.Name = "Controller";
            _controller.Demand.Purposes = new HostPurposes(new List<string>(new string[] { "Controller" }));
            _controller.Demand.AllocationType = HostAllocationType.Auto;
            _controller.Demand.Context = "";

            // The value 0 means no analysis template, which UsingAnalysisTemplateResource relies
            // on.
            AnalysisTemplateResourceId = NO_ANALYSIS_TEMPLATE_ATTACHED;
            // Fields that were not written keep their default. DataContract deserialization skips
            // this constructor, so CollateVuserLogs would come back false from an old payload that
            // lacks it.
            CollateVuserLogs = true;

            AutomaticTrendingSettings = new AutomaticTrendingSettings();
            AutomaticTrendingSettings.MaxRunsInReport = 10;
        }

        #endregion

        #region Members

        #region Private and Protected

        [DataMember]
        private int _id;

        [DataMember]
        private string _name;

        [DataMember]
        private string _description;

        [DataMember]
        private HostBase _controller;

        [DataMember]
        private Scheduler _scheduler;

        [DataMember]
        private bool _useIPSpoofing;

        [DataMember]
        private bool _pauseSchedulerBeforeStart;

        [DataMember]
        private float _duration;

        [DataMember]
        private string _slaDefinitions;

        [DataMember]
        private string _resultDirectory;

        [DataMember]
        private HostDistributionModes _hostDistributionMode;

        [DataMember]
        private int _requestedNumOfVusers;

        [DataMember]
        private int _requestedNumOfVusersForLicense;

        [DataMember]
        private bool _isPercentageMode;

        [DataMember]
        private bool _isValid;

        [DataMember]
        private bool _isLTExists;

        [DataMember]
        private string _rendezPolicyXML;

        [DataMember]
        private string _topologyMonitorSetName;

        private const string DEFAULT_TOPOLOGY_MONITOR_SET_NAME = "Default";

        private const int NO_ANALYSIS_TEMPLATE_ATTACHED = 0;

        [DataMember]
        private Topology _topology;

        [DataMember]
        private int _topologyUniqueID;

        [DataMember]
        private Diagnostics _diagnostics;

        /// <summary>
        /// Domain, project, version-control fields, the version stamp and PC settings travel only
        /// over DataContract. They are never written to the saved XML.
        /// </summary>
        [XmlIgnore]
        [DataMember]
        private string _domain;
        [DataMember]
        [XmlIgnore]
        private string _project;

        [DataMember]
        private bool _usingVuds;

        [DataMember]
        private Nullable<int> _vudsAmount;

        [DataMember]
        private int _currentRunId;

        [DataMember]
        private Nullable<int> _maxConcurrentVusers;
        [XmlIgnore]
        [DataMember]
        private Nullable<int> _vcVersionNumber;
        [DataMember]
        [XmlIgnore]
        private string _vcStatus;
        [XmlIgnore]
        [DataMember]
        private string _vcUserName;
        [DataMember]
        [XmlIgnore]
        private string _vcComments;

        /// <summary>
        /// The version stamp of the test that was loaded
        /// </summary>
        [XmlIgnore]
        [DataMember]
        private int _verStamp;

        /// <summary>
        /// Needed for the creation of the Quick report
        /// </summary>
        [DataMember]
        [XmlIgnore]
        private PcSettings _pcSettings;

        [DataMember]
        private string _servicesSimulationConfiguration;

        /// <summary>
        /// Invalidity list
        /// </summary>
        [XmlArrayItem("LoadTestInvalidity", typeof(Invalidity))]
        [XmlArray("LoadTestInvalidity")]
        [DataMember]
        private Collection<Invalidity> _loadTestInvalidity = new Collection<Invalidity>();

        /// <summary>
        /// Groups list
        /// </summary>
        [XmlArray("groups")]
        [XmlArrayItem("group", typeof(Group))]
        [DataMember]
        private Collection<Group> _groups = new Collection<Group>();

        /// <summary>
        /// Hosts list
        /// </summary>
        [DataMember]
        [XmlArrayItem("HostBase", typeof(HostBase))]
        [XmlArray("HostBase")]
        private Collection<HostBase> _hosts = new Collection<HostBase>();

        /// <summary>
        /// Mpnitors over ITA machines
        /// </summary>
        [DataMember]
        [XmlArrayItem("monitorProfiles", typeof(MonitorProfile))]
        [XmlArray("monitorProfiles")]
        private Collection<MonitorProfile> _monitorProfiles = new Collection<MonitorProfile>();

        /// <summary>
        /// Monitors over firewall machines
        /// </summary>
        [DataMember]
        [XmlArrayItem("MonitorsOverFirewall", typeof(MonitorOverFirewall))]
        [XmlArray("MonitorsOverFirewall")]
        private Collection<MonitorOverFirewall> _monitorsOverFirewall = new Collection<MonitorOverFirewall>();

        [DataMember]
        private NetworkVirtualizationSettings _networkVirtualizationSettings =
            new NetworkVirtualizationSettings();

        /// <summary>
        /// collection of unique ids for monitor profiles
        /// </summary>
        [DataMember]
        private Collection<int> _monitorProfileUniqueIDs = new Collection<int>();

        /// <summary>
        /// collection of unique ids for monitor over firewall
        /// </summary>
        [DataMember]
        private Collection<int> _monitorOfwUniqueIDs = new Collection<int>();

        /// <summary>
        /// True (default) if test should be stopped by Schedulr when its finished
        /// </summary>
        [DataMember]
        private bool _stopLTWhenSchedulerEnds = true;

        /// <summary>
        /// Holds the scheduler name the was always specified in the controller command line
        /// mode - the possible values Global/Custom/Simple.
        /// </summary>
        [DataMember]
        private short _schedulerType = 1;

        /// <summary>
        /// specific for a license check
        /// </summary> 
        [DataMember]
        private short _requestedMachinesCount;

        [DataMember]
        private AutomaticTrendingSettings _automaticTrendingSettings;

        [DataMember]
        private int _analysisTemplateResId;

        [DataMember]
        private bool _collateVuserLogs;
        
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// True if test already exist on /PerfCenter explorer
        /// </summary>
        public bool IsLTExists
        {
            get { return _isLTExists; }
            set { _isLTExists = value; }
        }

        /// <summary>
        /// true if load test valid to run. False otherwise ( i.e. if there are errors)
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public short RequestedMachinesCount
        {
            get { return _requestedMachinesCount; }
            set { _requestedMachinesCount = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the Controller
        /// </summary>
        public HostBase Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the load test invalidities
        /// </summary>
        public Collection<Invalidity> LoadTestInvalidity
        {
            get { return _loadTestInvalidity; }
            set { _loadTestInvalidity = value; }
        }

        public bool IsPercentageMode
        {
            get { return _isPercentageMode; }
            set { _isPercentageMode = value; }
        }
        /// <summary>
        /// Getter/Setter - Returns/Sets the ID
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Getter/Setter - Returns/Sets the name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Getter/Setter - Returns/Sets the description
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the result directory
        /// </summary>
        public string ResultDirectory
        {
            get { return _resultDirectory; }
            set { _resultDirectory = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the list of groups
        /// </summary>
        public Collection<Group> Groups
        {
            get { return _groups; }
            set { _groups = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets groups Scheduler (if any)
        /// </summary>
        public Scheduler Scheduler
        {
            get { return _scheduler; }
            set { _scheduler = value; }
        }

        /// <summary>
        /// Returns all hosts used by the test (by all groups)
        /// </summary>
        public Collection<HostBase> Hosts
        {
            // The result is a new list with each host only once, in the order the groups list
            // them. Adding to it does not change the test. Contains uses the host type's own
            // equality, and that is reference equality unless HostBase overrides it.
            get
            {
                Collection<HostBase> retVal = new Collection<HostBase>();

                foreach (Group g in Groups)
                {
                    foreach (HostBase h in g.Hosts)
                    {
                        if (!retVal.Contains(h))
                            retVal.Add(h);
                    }
                }

                return retVal;
            }
            set
            {
                _hosts = value;
            }
        }

        /// <summary>
        /// Returns all ActualHosts used by the test (by all groups)
        /// </summary>
        public Collection<ActualHost> GetActualHosts()
        {
            Collection<ActualHost> retVal = new Collection<ActualHost>();

            foreach (Group g in Groups)
            {
                foreach (HostBase h in g.Hosts)
                {
                    // The type tag is checked before the cast, so the as-cast does not give null
                    // for a host of another type.
                    if (h.GetHostType() == HostType.Actual &&
                        !retVal.Contains(h as ActualHost))
                        retVal.Add(h as ActualHost);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns all VirtualHosts used by the test (by all groups)
        /// </summary>
        public Collection<VirtualHost> GetVirtualHosts()
        {
            Collection<VirtualHost> retVal = new Collection<VirtualHost>();

            foreach (Group g in Groups)
            {
                foreach (HostBase h in g.Hosts)
                {
                    if (h.GetHostType() == HostType.Virtual &&
                        !retVal.Contains(h as VirtualHost))
                        retVal.Add(h as VirtualHost);
                }
            }

            return retVal;
        }

        /// <summary>
        /// True if IP Spoofing should be used when running test.
        /// No implemented yet and not covered by PHH3
        /// </summary>
        public bool UseIPSpoofing
        {
            get { return _useIPSpoofing; }
            set { _useIPSpoofing = value; }
        }

        /// <summary>
        /// INternal one used for debug purposes. No documented for GUI
        /// </summary>
        public bool PauseSchedulerBeforeStart
        {
            get { return _pauseSchedulerBeforeStart; }
            set { _pauseSchedulerBeforeStart = value; }
        }

        /// <summary>
        /// True (default) if test should be stopped by Schedulr when its finished
        /// </summary>
        public bool StopLTWhenSchedulerEnds
        {
            get
            {
                return _stopLTWhenSchedulerEnds;
            }
            set
            {
                _stopLTWhenSchedulerEnds = value;
            }
        }


        /// <summary>
        /// Gets/sets monitor profile unique IDs of this test
        /// </summary>
        public Collection<int> MonitorProfileUniqueIDs
        {
            get { return _monitorProfileUniqueIDs; }
            set { _monitorProfileUniqueIDs = value; }
        }

        /// <summary>
        /// Gets/sets monitor OFW unique IDs of this test
        /// </summary>
        public Collection<int> MonitorOfwUniqueIDs
        {
            get { return _monitorOfwUniqueIDs; }
            set { _monitorOfwUniqueIDs = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the duration (minutes) of this test.
        /// If sctipts are mixed - this property equals to max(scriptruntime, forthe script)
        /// </summary>
        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the sla deifninition property of this test.
        /// </summary>
        public string SLADefinitions
        {
            get { return _slaDefinitions; }
            set { _slaDefinitions = value; }
        }

        /// <summary>
        /// Getter/Setter - Returns/Sets the host distribution mode of this test.
        /// </summary>
        public HostDistributionModes HostDistributionMode
        {
            get { return _hostDistributionMode; }
            set { _hostDistributionMode = value; }
        }

        /// <summary>
        /// True if Virtual hosts are enabled.
        /// </summary>
        public bool IsVirtualHostsEnabled()
        {
            // Virtual hosts are usable only when generators are assigned to groups by hand. Every
            // automatic mode turns them off.
            return (_hostDistributionMode == HostDistributionModes.AssignLoadGeneratorsToGroupsManually);
        }

        /// <summary>
        /// Gets/sets the requested maximum number of vusers that will run in this test.
        /// Whatever input is given number of vusers might be smaller than this nubmer
        /// </summary>
        public int RequestedNumOfVusers
        {
            get { return _requestedNumOfVusers; }
            set { _requestedNumOfVusers = value; }
        }

        /// <summary>
        /// Gets/sets the requested maximum number of vusers that will run in this test
        /// </summary>
        public int RequestedNumOfVusersForLicense
        {
            get { return _requestedNumOfVusersForLicense; }

            set { _requestedNumOfVusersForLicense = value; }
        }

        /// <summary>
        /// Gets/sets the scheduler type of this LT ( custom or GlobaL)
        /// </summary>
        public short SchedulerType
        {
            get { return _schedulerType; }
            set { _schedulerType = value; }
        }

        /// <summary>
        /// Software conflicts
        /// </summary>
        public bool CheckIfNameInUse(string name)
        {
            // This always returns false, whatever name is passed in.
            return false;
        }

        public Collection<MonitorProfile> MonitorProfiles
        {
            get { return _monitorProfiles; }
            set { _monitorProfiles = value; }
        }

        public Collection<MonitorOverFirewall> MonitorsOverFirewall
        {
            get
            {
                return _monitorsOverFirewall;
            }
            set
            {
                _monitorsOverFirewall = value;
            }
        }

        /// <summary>
        /// Gets/Sets a Wan Emlation configuration object which reflacts the LT's configuration
        /// </summary>
        public NetworkVirtualizationSettings NetworkVirtualizationSettings
        {
            get
            {
                // Reading this property may change state. When old-style WAN emulation hosts are
                // found, the stored settings are overwritten with a conversion built from those
                // hosts, and this happens on every read. A value set earlier through the setter is
                // then lost.
                if (NetworkVirtualizationHelper.IsShunraInstalled())
                {
    
                    // GetOldWanEmulationHosts is given the host list rebuilt from the groups, not
                    // _hosts.
                    IList<HostBase> shunraHosts =
                        NetworkVirtualizationHelper.GetOldWanEmulationHosts(Hosts);
                    // Check if there are old WAN emulation hosts for conversion

                    if (shunraHosts != null && shunraHosts.Count > 0)
                    {
                        NetworkVirtualizationSettings networkVirtualizationConfiguration =
                            NetworkVirtualizationHelper.ConvertOldWanEmulation(shunraHosts);
                        
                        // In case that the networkVirtualizationConfiguration wasn't filled because the project wasn't saved or because
                        // there is no new HostBase with network virtualization in the LT yet
                        // It will be recreated from the old wan emulation value
                        _networkVirtualizationSettings = networkVirtualizationConfiguration;
                    }
                }

                return _networkVirtualizationSettings;
            }
            set
            {
                _networkVirtualizationSettings = value;
            }
        }

        public string RendezPolicyXML
        {
            get
            {

                return _rendezPolicyXML;
            }
            set
            {
                _rendezPolicyXML = value;
            }
        }

        public Topology Topology
        {
            get { return _topology; }
            set { _topology = value; }
        }

        public int TopologyUniqueID
        {
            get { return _topologyUniqueID; }
            set { _topologyUniqueID = value; }
        }

        public string TopologyMonitorSetName
        {
            get
            {
                // Both null and empty read as "Default", so this getter never returns null or
                // empty.
                if (!string.IsNullOrEmpty(_topologyMonitorSetName))
                    return _topologyMonitorSetName;
                else
                    return DEFAULT_TOPOLOGY_MONITOR_SET_NAME;
            }
            set
            {
                _topologyMonitorSetName = value;
            }
        }

        /// <summary>
        /// here because CompareXmlObject not tests load test's fields, but properties
        /// </summary>
        public string Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                _domain = value;
            }
        }

        /// <summary>
        /// here because CompareXmlObject not tests load test's fields, but properties
        /// </summary>
        public string Project
        {
            get
            {
                return _project;
            }
            set
            {
                _project = value;
            }
        }

        public Diagnostics Diagnostics
        {
            get
            {
                return _diagnostics;
            }
            set
            {
                _diagnostics = value;
            }
        }

        /// <summary>
        /// Indicates whether to use resource licenses.
        /// </summary>
        public bool UsingVuds
        {
            get
            {
                return _usingVuds;
            }
            set
            {
                _usingVuds = value;
            }
        }

        /// <summary>
        /// Amount of virtual user day licenses to use.
        /// Can be null, in case UsingVuds == false
        /// </summary>
        public Nullable<int> VudsAmount
        {
            get
            {
                return _vudsAmount;
            }
            set
            {
                _vudsAmount = value;
            }
        }

        /// <summary>
        /// The unique run id. Currently used when running a Load test on the
        /// PhCS server.
        /// </summary>
        public int CurrentRunId
        {
            get { return _currentRunId; }

            set { _currentRunId = value; }
        }

        public Nullable<int> MaxConcurrentVusers
        {
            get { return _maxConcurrentVusers; }

            set { _maxConcurrentVusers = value; }
        }

        /// <summary>
        /// Test version stamp
        /// </summary>
        [XmlIgnore]
        public Nullable<int> VcVersionNumber
        {
            get { return _vcVersionNumber; }
            set { _vcVersionNumber = value; }
        }

        /// <summary>
        /// Test status in version control
        /// </summary>
        [XmlIgnore]
        public string VcStatus
        {
            get { return _vcStatus; }
            set { _vcStatus = value; }
        }

        /// <summary>
        /// User name in checkout state
        /// </summary>
        [XmlIgnore]
        public string VcUserName
        {
            get { return _vcUserName; }
            set { _vcUserName = value; }
        }

        /// <summary>
        /// Comments for backup entry
        /// </summary>
        [XmlIgnore]
        public string VcComments
        {
            get { return _vcComments; }
            set { _vcComments = value; }
        }

        /// <summary>
        /// The version stamp of the test that was loaded
        /// </summary>
        [XmlIgnore]
        public int VerStamp
        {
            get { return _verStamp; }
            set { _verStamp = value; }
        }

        [XmlIgnore]
        public PcSettings PcSettings
        {
            get { return _pcSettings;}
            set { _pcSettings = value; }
        }

        public string ServicesSimulationConfiguration
        {
            get { return _servicesSimulationConfiguration; }
            set { _servicesSimulationConfiguration = value; }
        }
        public AutomaticTrendingSettings AutomaticTrendingSettings
        {
            get
            {
                return _automaticTrendingSettings;
            }
            set
            {
                _automaticTrendingSettings = value;
            }
        }

        #endregion

        #region AOQM

        [XmlIgnore]
        public bool UsingAnalysisTemplateResource
        {
            get
            {
                // Any value other than 0 counts as an attached template, negative values included.
                return (_analysisTemplateResId != NO_ANALYSIS_TEMPLATE_ATTACHED);
            }
            set
            {
                // Setting this to true does nothing. A template is attached only by setting
                // AnalysisTemplateResourceId.
                if (value == false)
                    _analysisTemplateResId = NO_ANALYSIS_TEMPLATE_ATTACHED;
            }
        }

        public int AnalysisTemplateResourceId
        {
            get
            {
                return _analysisTemplateResId;
            }
            set
            {
                _analysisTemplateResId = value;
            }
        }
        
        public bool CollateVuserLogs
        {
            get
            {
                return _collateVuserLogs;
            }
            set
            {
                _collateVuserLogs = value;
            }
        }

        #endregion

        #endregion        
    }
}
