/*
 * Gathers every setting a collation run needs into one serializable object: diagnostics settings,
 * the controller machine name, temporary result folders, the run machines list, a Vuser count, a
 * state code, timeouts, an output-size limit and several flags. Callers fill it through either
 * constructor and may change any value later through the setters. The exception is RunInformation,
 * which is created with the object and can only be edited in place. The second constructor runs
 * the first and then adds the load-generator dictionary, which the first leaves null. For the
 * object to serialize, every field's type must be serializable too.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model.Collator
{
    [Serializable]
    public class CollatorConfiguration
    {
        /// <summary>
        /// This field is readonly and its property has no setter, so each configuration keeps the
        /// same RunInformation for its whole lifetime and callers set that object's properties
        /// rather than replace it.
        /// </summary>
        private readonly RunInformation _runInformation = new RunInformation();
        private DiagnosticsConfiguration _diagConfig;
        private string _controllerMachineName;
        private string _tempResultDirectory;
        private string _tempResultRootDirectory;
        private string _runMachinesList;
        private int _vuserInvolved;
        private int _state;
        private int _mftTimeOut;
        private bool _deleteTemporaryFiles;

        /// <summary>
        /// Null unless the second constructor or the setter assigns it, so code that reads it must
        /// allow for null.
        /// </summary>
        private Dictionary<string, ActualHost> _loadGeneratorsList;

        private int _maxOuputSizePerResults;
        private bool _includeOutputMdbInRawResults;
        private bool _isLimitedProject;
        private bool _collateVuserLogs;

        public bool CollateVuserLogs
        {
            get { return _collateVuserLogs; }
            set { _collateVuserLogs = value; }
        }

        public DiagnosticsConfiguration DiagConfiguration
        {
            get { return _diagConfig; }
            set { _diagConfig = value; }
        }

        public string ControllerMachineName
        {
            get { return _controllerMachineName; }
            set { _controllerMachineName = value; }
        }

        public string TempResultDirectory
        {
            get { return _tempResultDirectory; }
            set { _tempResultDirectory = value; }
        }

        public string TempResultRootDirectory
        {
            get { return _tempResultRootDirectory; }
            set { _tempResultRootDirectory = value; }
        }

        public string RunMachinesList
        {
            get { return _runMachinesList; }
            set { _runMachinesList = value; }
        }

        public int VuserInvolved
        {
            get { return _vuserInvolved; }
            set { _vuserInvolved = value; }
        }

        public int State
        {
            get { return _state; }
            set { _state = value; }
        }

        public int MftTimeOut
        {
            get { return _mftTimeOut; }
            set { _mftTimeOut = value; }
        }

        public bool DeleteTemporaryFiles
        {
            get { return _deleteTemporaryFiles; }
            set { _deleteTemporaryFiles = value; }
        }

        public Dictionary<string, ActualHost> LoadGeneratorsList
        {
            get { return _loadGeneratorsList; }
            set { _loadGeneratorsList = value; }
        }

        public int MaxOuputSizePerResults
        {
            get { return _maxOuputSizePerResults; }
            set { _maxOuputSizePerResults = value; }
        }

        public bool IncludeOutputMdbInRawResults
        {
            get { return _includeOutputMdbInRawResults; }
            set { _includeOutputMdbInRawResults = value; }
        }

        public RunInformation RunInformation
        {
            get { return _runInformation; }
        }

        public bool IsLimitedProject
        {
            get { return _isLimitedProject; }
            set { _isLimitedProject = value; }
        }

        /// <summary>
        /// When omitted, isLimitedProject defaults to false and collateVuserLogs to true.
        /// Positional callers must pass includeOutputMdbInRawResults before maxOuputSizePerResults,
        /// the reverse of the field order above. No argument is validated: nulls and any int values
        /// are stored as given, and the load-generator dictionary is left null.
        /// </summary>
        public CollatorConfiguration(DiagnosticsConfiguration diagConfig, String controllerMachineName, 
            String tempResultDirectory, String tempResultRootDirectory,
            String runMachinesList, int vuserInvolved, int state, int mftTimeOut,
            bool includeOutputMdbInRawResults,
            int maxOuputSizePerResults,
            bool deleteTemporaryFiles,
            bool isLimitedProject = false,
            bool collateVuserLogs = true)
        {
            _diagConfig = diagConfig;
            _controllerMachineName = controllerMachineName;
            _tempResultDirectory = tempResultDirectory;
            _tempResultRootDirectory = tempResultRootDirectory;
            _runMachinesList = runMachinesList;
            _vuserInvolved = vuserInvolved;
            _state = state;
            _mftTimeOut = mftTimeOut;
            _maxOuputSizePerResults = maxOuputSizePerResults;
            _deleteTemporaryFiles = deleteTemporaryFiles;
            _includeOutputMdbInRawResults = includeOutputMdbInRawResults;
            _isLimitedProject = isLimitedProject;
            _collateVuserLogs = collateVuserLogs;
        }

        /// <summary>
        /// Takes the same arguments with the dictionary added after deleteTemporaryFiles, and the
        /// this(...) chain assigns all shared fields before the body runs. The twelfth argument
        /// decides the overload: a Dictionary or null selects this constructor, while a bool or no
        /// twelfth argument selects the first.
        /// </summary>
        public CollatorConfiguration(DiagnosticsConfiguration diagConfig, String controllerMachineName,
            String tempResultDirectory, String tempResultRootDirectory,
            String runMachinesList, int vuserInvolved, int state, int mftTimeOut,
            bool includeOutputMdbInRawResults,
            int maxOuputSizePerResults,
            bool deleteTemporaryFiles, Dictionary<string, ActualHost> loadGeneratorsList, 
            bool isLimitedProject = false, 
            bool collateVuserLogs = true)
            : this(diagConfig, controllerMachineName, tempResultDirectory, tempResultRootDirectory,
            runMachinesList, vuserInvolved, state, mftTimeOut, includeOutputMdbInRawResults, maxOuputSizePerResults, deleteTemporaryFiles, isLimitedProject, collateVuserLogs)
        {
            // The reference is kept, not copied, so later changes the caller makes to that
            // dictionary show through LoadGeneratorsList.
            _loadGeneratorsList = loadGeneratorsList;
        }
    }
}
