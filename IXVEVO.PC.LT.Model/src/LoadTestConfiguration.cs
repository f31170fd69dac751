using System;
using System.Collections.ObjectModel;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model
{
    /// <summary>
    /// Holds configuration of load test being ran currently.
    /// </summary>
    [Serializable()]
    public class LoadTestConfiguration
    {
		#region CTORS
		/// <summary>
		/// LoadTestConfiguration ctor
		/// </summary>
		/// <param name="loadTestId">load test Id</param>
		/// <param name="qcRunId">QC run Id</param>
		/// <param name="runId">run Id</param>
		/// <param name="hostId">host Id</param>
		/// <param name="usingVuds">USING VUDS feature</param>
		public LoadTestConfiguration(int loadTestId, int qcRunId, int runId, int hostId, bool usingVuds)
			: this(loadTestId, qcRunId, runId)
		{
			// Runs after the three-id constructor, so LoadTestId, QCRunId and RunId are set first.
			// PCSUrl stays null on this path.
			this.HostId = hostId;
			this.UsingVuds  = usingVuds;
		}

		/// <summary>
		/// LoadTestConfiguration ctor
		/// </summary>
		/// <param name="loadTestId">load test Id</param>
		/// <param name="qcRunId">QC run Id</param>
		/// <param name="runId">run Id</param>
		/// <param name="pcsUrl">pcURL</param>
		/// <param name="usingVuds">USING VUDS feature</param>
		public LoadTestConfiguration(int loadTestId, int qcRunId, int runId, string pcsUrl, bool usingVuds)
			: this(loadTestId, qcRunId, runId)
		{
			// Used when the agent is identified by URL instead of a host id; HostId stays 0 on
			// this path.
			this.PCSUrl = pcsUrl;
			this.UsingVuds = usingVuds;
		}

        /// <summary>
		/// LoadTestConfiguration ctor
		/// </summary>
		/// <param name="loadTestId">load test Id</param>
		/// <param name="qcRunId">QC run Id</param>
		/// <param name="runId">run Id</param>
		/// <param name="hostId">host Id</param>
		/// <param name="usingVuds">USING VUDS feature</param>
		/// <param name="vudsAmount">VUDS Amount</param>
		public LoadTestConfiguration(int loadTestId, int qcRunId, int runId, int hostId, bool usingVuds, Nullable<int> vudsAmount)
            : this(loadTestId, qcRunId, runId)
        {
            // A null vudsAmount means no amount was given, which is different from an amount of
            // zero.
            this.HostId = hostId;
            this.UsingVuds = usingVuds;
            this.VudsAmount = vudsAmount;
        }

        /// <summary>
        /// LoadTestConfiguration ctor
        /// </summary>
        /// <param name="loadTestId">load test Id</param>
        /// <param name="qcRunId">QC run Id</param>
        /// <param name="runId">run Id</param>
        /// <param name="pcsUrl">pcURL</param>
        /// <param name="usingVuds">USING VUDS feature</param>
        /// <param name="vudsAmount">VUDS Amount</param>
        public LoadTestConfiguration(int loadTestId, int qcRunId, int runId, string pcsUrl, bool usingVuds, Nullable<int> vudsAmount)
            : this(loadTestId, qcRunId, runId)
        {
            this.PCSUrl = pcsUrl;
            this.UsingVuds = usingVuds;
            this.VudsAmount = vudsAmount;
        }

		/// <summary>
		/// basic LoadTestConfiguration ctor
		/// </summary>
		/// <param name="loadTestId">load test Id</param>
		/// <param name="qcRunId">QC run Id</param>
		/// <param name="runId">run Id</param>
		public LoadTestConfiguration(int loadTestId, int qcRunId, int runId)
		{
			// Every other constructor chains to this one, so the three ids are always set there
			// before any host or URL fields.
			this.LoadTestId = loadTestId;
			this.QCRunId = qcRunId;
			this.RunId = runId;
		}

		/// <summary>
		/// parameterless LoadTestConfiguration ctor
		/// </summary>
		public LoadTestConfiguration()
		{
		}
		#endregion

		/// <summary>
        /// Holds the general setting for the run of the load test
        /// </summary>
        public GeneralSettings GeneralSettings { get; set; }

        /// <summary>
        /// Represents the id of loadtest.
        /// </summary>
        public int LoadTestId { get; set; }

        /// <summary>
        /// Run Id as assigned by Performance Center
        /// </summary>
        public int RunId { get; set; }

        /// <summary>
        /// Run Id as assigned by Quality Center
        /// </summary>
        public int QCRunId { get; set; }

        /// <summary>
        /// Contains a host ID if the QTP load generator is actually an Actual Host.
        /// </summary>
        public int HostId { get; set; }

        /// <summary>
        /// Url of agent this run is being ran on.
        /// </summary>
        public string PCSUrl { get; set; }

        /// <summary>
        /// Configuration of Load generators
        /// </summary>
        public Collection<ActualHost> LoadGenerators { get; set; }

        /// <summary>
        /// Load test controller
        /// </summary>
        public ActualHost Controller { get; set; }

        /// <summary>
        /// Collate mode which is used at the end of the run. Used only for local runs to define if full collate will be performed by PCS. Values: "Collate" or "Do not collate"
        /// </summary>
        public PostRunAction PostRunCollateMode { get; set; }

        /// <summary>
        /// Defines if the Using VUDS option is chosen for the run
        /// </summary>
        public bool UsingVuds { get; set; }

        /// <summary>
        /// Gets/Sets the LoadTest
        /// </summary>
        public LoadTest LoadTest { get; set; }

        /// <summary>
        /// Gets the reservation id set for that run.
        /// </summary>
        public int ReservationId { get; set; }

        /// <summary>
        /// Gets/Sets the vuds amount
        /// </summary>
        public int? VudsAmount { get; set; }
    }
}
