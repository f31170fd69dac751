/*
 * Turns reservation requests into calls on business services resolved from BLRegistry: reading and
 * updating reservation records, creating host demands, and issuing stop, replace-controller and
 * replace-hosts commands. Reading a reservation's machines is the central path. GetReservationData
 * first rejects a reservation whose stored fail reason holds resource or license reasons. It then
 * gathers the host ids of all demands, fetches those hosts in chunks of at most 50, and builds
 * controller and load generator entries by each demand's purpose. AllocateHosts, GetNewHosts and
 * InvalidController reuse that read to report hosts after a change. Host id lists travel as
 * ';'-separated strings in both directions, and no state is kept between calls besides the shared
 * logger.
 */
#region Imports

using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.TestInstances;

using IXVEVO.PC.BL.LegacyApi;
using IXVEVO.PC.BL.NetworkProfiles;
using IXVEVO.PC.BL.ReservationDemands;
using IXVEVO.PC.BL.Reservations.Exceptions;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.QC.Common.ReasonsManagement;


using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.BL.Commands;

#endregion

namespace IXVEVO.PC.BL.Reservations
{
    /// <summary>
    /// The reservation facade. provides higher level business logic calls.
    /// The calls to this method will result other affects beside basic CRUD operations.
    /// </summary>
    public class ReservationFacadeBL : IReservationFacadeBL
    {
        #region Constants

        /// <summary>
        /// Matched with Contains against each demand's Purpose, so any purpose that includes this
        /// text counts as a controller demand.
        /// </summary>
        public const string CONTROLLER = "Controller";
        /// <summary>
        /// Purpose text that marks a demand's hosts as data processors for GetDpReservationData,
        /// matched with Contains.
        /// </summary>
        private const string DATA_PROCESSOR = "Data Processor";
        /// <summary>
        /// Caps how many ids one GetByIds call receives; GetHostsByChunks splits larger id sets
        /// into runs of this size.
        /// </summary>
        private const int HOSTS_MAX_CHUNK_REQUEST = 50;        
        /// <summary>
        /// Written as the Purpose of demands created here and matched with Contains when demands
        /// are read back, so hosts from those demands come back as load generators.
        /// </summary>
        public const string LOADGENERATOR = "Load Generator";

        #endregion Constants

        #region IReservationFacadeBL Members

        /// <summary>
        /// One logger shared by every instance of the facade.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ReservationFacadeBL));

        /// <summary>
        /// Adds hosts to reservation and returns added resources
        /// </summary>
        /// <param name="reservationID">reservation id</param>
        /// <param name="hostsNum">number of hosts</param>
        /// <param name="hostsDemands">hosts demands</param>
        /// <returns>resource of added hosts</returns>
        public IList<ActualHost> AllocateHosts(int reservationID, int hostsNum, string[] hostsDemands)
        {
            _logger.Entry("AllocateHosts");
            IList<ActualHost> oldActualHosts;
            ActualHost oldControllerMachine;
            PostRunActionEnum oldPostRunActions;
            
            // The current hosts are read before the demand is created so GetNewHosts can tell
            // added hosts apart by ID. This read also throws for a reservation carrying fail
            // reasons, before anything is created.
            GetReservationData(reservationID, out oldControllerMachine, out oldActualHosts, out oldPostRunActions);
            IList<ActualHost> newHosts = null;

            // Returns null with no change when hostsNum is zero or negative, and also when
            // hostsDemands has entries, because only the non-filter case creates a demand.
            if (hostsNum > 0)
            {
                //If allocation is not filter based
                if (hostsDemands == null || hostsDemands.Count() == 0)
                {
                    //Adding host demand to the reservation
                    IReservationDemandBL reservationDemandBl = BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(reservationID));
                    // One automatic demand asks for hostsNum load generators at once; the demand
                    // service decides which hosts fill it.
                    IReservationDemand reservationDemand = BLRegistry.Resolve<IReservationDemand>();
                    reservationDemand.ReservationId = reservationID;
                    reservationDemand.Purpose = LOADGENERATOR;
                    reservationDemand.ResrevationDemandType = (int)ReservationDemandTypeEnum.Automatic;
                    reservationDemand.Source = (int)ResrevationDemandSources.ByUser;
                    reservationDemand.Amount = hostsNum;
                    // After this create, the reservation is read again and only hosts whose ID was
                    // absent from the earlier list are returned.
                    reservationDemandBl.Create(reservationDemand);
                    
                    //Getting newly allocated hosts
                    newHosts = GetNewHosts(reservationID, oldActualHosts);
                }
            }

            _logger.Exit("AllocateHosts");
            // Holds only the added hosts, not the whole reservation, and is empty when the re-read
            // shows no new IDs.
            return newHosts;
        }

        /// <summary>
        /// Adds specific load generator hosts to the reservation by their names
        /// </summary>
        /// <param name="reservationID">reservation id</param>
        /// <param name="hostsNames">names of the hosts to add</param>
        public void AllocateSpecificHosts(int reservationID, IList<string> hostsNames)
        {
            _logger.Entry("AllocateSpecificHosts");

            IReservationDemandBL reservationDemandBl = BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(reservationID));
            // Each name becomes its own manual demand for exactly one host, and all demands go to
            // the service in a single Create call. An empty name list reaches Create as an empty
            // list. Unlike AllocateHosts nothing is returned, so callers must read the reservation
            // again to see the hosts.
            IList<IReservationDemand> reservationDemands = new List<IReservationDemand>();

            foreach (string hostName in hostsNames)
            {
                IReservationDemand reservationDemand = BLRegistry.Resolve<IReservationDemand>();
                reservationDemand.ReservationId = reservationID;
                reservationDemand.Purpose = LOADGENERATOR;
                reservationDemand.ResrevationDemandType = (int)ReservationDemandTypeEnum.Manual;
                reservationDemand.Source = (int)ResrevationDemandSources.ByUser;
                reservationDemand.Amount = 1;
                // The host name itself is the filter, so each demand targets that one host.
                reservationDemand.FilterString = hostName;
                reservationDemands.Add(reservationDemand);
            }

            reservationDemandBl.Create(reservationDemands);
            _logger.Exit("AllocateSpecificHosts");
        }

        /// <summary>
        /// Adds vusers to the load generator machines of the reservation
        /// </summary>
        /// <param name="reservationID">reservation id</param>
        /// <param name="numOfVusersToAdd">number of vusers to add</param>
        /// <param name="vuds">specifies whether the vusers are in vuds format</param>
        /// <returns>total number of vusers added to each loadgenerator machine</returns>
        public int AddVusers(int reservationID, int numOfVusersToAdd, bool vuds)
        {
            _logger.Entry("AddVusers");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservation = reservationBl.Get(reservationID);

            // ReservationVusers is the field GetReservationAdditionalVusersNum reads back,
            // separate from ReservationTotalVusers read by GetReservationVusersNum.
            reservation.ReservationVusers += numOfVusersToAdd;
            if (vuds)
            {
                // A missing VUD count starts at zero, e.g. null plus 10 gives 10. The same amount
                // has already been added to ReservationVusers above.
                reservation.VUDs = (reservation.VUDs ?? 0) + numOfVusersToAdd;
                reservation.VUDSMode = "Y";
            }
            reservationBl.Update(reservationID, reservation);
            _logger.Exit("AddVusers");
            // Returns the requested amount as given, not the new total stored on the reservation.
            return numOfVusersToAdd;
        }
        #endregion

        #region Reservation Machines info methods

        /// <summary>
        /// gets the machine (controller,load generator, and postrunactions) information of the reservation
        /// </summary>
        /// <param name="reservationID">reservation id</param>
        /// <param name="cntrlMachine">reservation controller in the form of ActualHost referece</param>        
        /// <param name="hosts">reservation load generator hosts in the form of ActualHost array reference</param>
        /// <param name="postRunActions">reservation post run actions of the reservation in the form of PostRunActionEnum</param>
        public void GetReservationData(int reservationID, out ActualHost cntrlMachine, out IList<ActualHost> hosts, out PostRunActionEnum postRunActions)
        {
            _logger.Entry("GetReservationData");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationID);
            IReservationDemandBL reservationDemandBl = BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(reservationID));
            IList<IReservationDemand> reservationDemands = reservationDemandBl.Get();
            _logger.Debug(() => string.Format("Got {0} demands for reservation {1}", reservationDemands != null ? reservationDemands.Count.ToString() : "null", reservationID));
            IHost host = null;
            ActualHost controllerHost=null;
            IDictionary<int, IHost> id2Hosts = null;
            IList<ActualHost> hostsResult = new List<ActualHost>();
            
            INetworkProfileBL profileBl = BLRegistry.Resolve<INetworkProfileBL>();
            // Fetched once and applied to every host filled below.
            NetworkProfile networkProfile = profileBl.GetNetworkProfile(null);

            
            // Runs before any host lookup, so a reservation with resource or license fail reasons
            // throws InvalidReservationException without touching hosts.
            ValidateReservationAllocation(reservationResource);

            try
            {            
                // One map covers the hosts of all demands, so an id shared by several demands is
                // fetched once.
                id2Hosts = GetId2HostResources(reservationDemands);
            }
            catch (Exception e)
            {
                // Lookup failures are logged with the reservation id and the same exception is
                // raised again.
                string message = string.Format("Failed to get hosts for reservation ID:{0}.", reservationID);
                _logger.ErrorEx(message);
                throw e;
            }

            foreach (IReservationDemand reservationDemand in reservationDemands)
            {
                _logger.Debug(() => string.Format("Inspecting demand id: [{0}], amount is [{1}], purpose is [{2}], context is [{3}], hosts are [{4}]",
                                         reservationDemand.ID, reservationDemand.Amount, reservationDemand.Purpose, reservationDemand.Context, reservationDemand.AllocatedHosts));
                
                // Demands without a purpose are skipped and contribute neither a controller nor
                // load generators.
                if (reservationDemand.Purpose == null)
                {
                    _logger.Debug(() => "Null purpose field for reservation demand");
                    continue;
                }

                // A purpose containing both names is handled by both branches. With several
                // controller demands the last one wins; with none, cntrlMachine comes back null.
                if (reservationDemand.Purpose.Contains(CONTROLLER))
                {
                    // AllocatedHosts of a controller demand is expected to hold a single id. An id
                    // the lookup did not return leaves host null for the check below.
                    int controllerID = Convert.ToInt32(reservationDemand.AllocatedHosts);
                    id2Hosts.TryGetValue(controllerID, out host);
                    if (host == null)
                    {
                        string message = string.Format("Failed to get controller host for reservation ID:{0}. HostID:{1}", reservationID, controllerID);
                        _logger.ErrorEx(message);
                        throw new MissingControllerInReservationException(controllerID, message);
                    }

                    // The controller receives the demand's whole Context string, while each load
                    // generator below gets one ';'-separated part of it.
                    controllerHost = new ActualHost();
                    HostFacadeBL.FillActualHost(controllerHost, host, reservationDemand.Context, networkProfile);
                }

                if (reservationDemand.Purpose.Contains(LOADGENERATOR))
                {
                    // A missing id here fails the whole call with every missing id listed, rather
                    // than skipping those hosts.
                    int[] hostIDs = GetIDs(reservationDemand.AllocatedHosts);

                    var missingHostIds = hostIDs.Except(id2Hosts.Keys).ToArray();
                    if (missingHostIds.Count() > 0)
                    {
                        // Ids are ordered by their text, so missing 9 and 10 appear as "10, 9".
                        string ids = string.Join(", ", missingHostIds.OrderBy(i => i.ToString()).ToArray());
                        string message = string.Format("Failed to get Load Generator hosts for reservation ID:{0}. Host IDs: {1}.", reservationID, ids);
                        _logger.ErrorEx(message);
                        throw new MissingLGSInReservationException(missingHostIds, message);
                    }

                    // Contexts pair with host ids by position: Context "a;b" with hosts "5;6;7"
                    // gives host 5 "a", host 6 "b" and host 7 a null context.
                    string[] contexts = new string[] {};

                    if (!String.IsNullOrEmpty(reservationDemand.Context))
                    {
                        contexts = reservationDemand.Context.Split(';');
                    }

                    int contextCounter = 0;

                    //Reading all hosts
                    foreach (var id in hostIDs)
                    {
                        ActualHost actualHost = new ActualHost();                        
                        // Indexing id2Hosts cannot miss here because missing ids were rejected
                        // above.
                        HostFacadeBL.FillActualHost(actualHost, id2Hosts[id], contextCounter < contexts.Length ? contexts[contextCounter] : null, networkProfile);
                        hostsResult.Add(actualHost);
                        contextCounter++;
                    }
                }                        
            }

            cntrlMachine = controllerHost;
            hosts = hostsResult;

            // A stored post-run action is converted to the enum by its number, and a null value
            // becomes DoNothing. A number with no named member still converts, as an unnamed enum
            // value.
            postRunActions = (PostRunActionEnum)(reservationResource.PostRunAction.HasValue ? Enum.ToObject(typeof(PostRunActionEnum), Convert.ToInt32(reservationResource.PostRunAction)) : PostRunActionEnum.DoNothing);

            _logger.Exit("GetReservationData");
        }

        /// <summary>
        /// Flattens the ';'-separated AllocatedHosts of every demand into one id list, removes
        /// duplicates, fetches the hosts in chunks and keys them by host.ID. Ids the lookup does
        /// not return are simply absent from the map; GetReservationData checks for them per
        /// demand. A demand whose AllocatedHosts GetIDs cannot parse makes the whole map fail.
        /// </summary>
        private IDictionary<int, IHost> GetId2HostResources(IList<IReservationDemand> reservationDemands)
        {
            List<int> allocatedHosts = new List<int>();
            IDictionary<int, IHost> id2Hosts = new Dictionary<int, IHost>();

            foreach (IReservationDemand reservationDemand in reservationDemands)
            {
                allocatedHosts.AddRange(GetIDs(reservationDemand.AllocatedHosts));
            }

            // Keeps each id once; e.g. demands "3;5" and "5;8" yield 3, 5 and 8.
            int[] ids = allocatedHosts.Distinct().ToArray();
            IList<IHost> hosts = GetHostsByChunks(ids);


            foreach (var host in hosts)
            {
                // Dictionary.Add throws ArgumentException if the lookup returns two hosts with the
                // same ID.
                id2Hosts.Add(host.ID, host);
            }

            return id2Hosts;
        }

        /// <summary>
        /// Sends the ids in consecutive runs of at most HOSTS_MAX_CHUNK_REQUEST and concatenates
        /// the replies in request order. For 120 ids that means ranges starting at 0, 50 and 100
        /// with counts 50, 50 and 20. An empty array makes no request and returns an empty list.
        /// </summary>
        private IList<IHost> GetHostsByChunks(int[] ids)
        {
            IHostBL hostBl = BLRegistry.Resolve<IHostBL>();

            List<int> idsList = new List<int>(ids);
            List<IHost> totalHosts = new List<IHost>();

            for (int i = 0; i < idsList.Count; i += HOSTS_MAX_CHUNK_REQUEST)
            {
                // Takes the smaller of the chunk size and what remains, so GetRange never reads
                // past the end.
                int count = idsList.Count - i > HOSTS_MAX_CHUNK_REQUEST ? HOSTS_MAX_CHUNK_REQUEST : idsList.Count - i;                
                IList<IHost> hosts = hostBl.GetByIds(idsList.GetRange(i, count));
                totalHosts.AddRange(hosts);
            }

            return totalHosts;
        }

        /// <summary>
        /// Treats a non-empty fail reason as XML for ReasonDataManager and throws
        /// InvalidReservationException with one line per resource or license summary reason. An
        /// empty reason, or one that yields no such summaries, returns normally and the reservation
        /// is used as is.
        /// </summary>
        private void ValidateReservationAllocation(IReservation reservationResource)
        {
            string reason = reservationResource.ReservationFailReason;
            if (!string.IsNullOrEmpty(reason))
            {
                StringBuilder sb = new StringBuilder();
                ReasonDataManager rdm = new ReasonDataManager();
                rdm.LoadReasonsFromXML(reason);
                List<SummaryReason> reasons = rdm.GetAllResourceAndLicenseSummaryReasons();
                if(reasons.Count > 0)
                {
                    foreach (SummaryReason sReason in reasons)
                    {
                        sb.AppendLine(string.Format("{0}", sReason.MainMessage.GetMessageFromSummaryReason(sReason)));
                    }
                    throw new InvalidReservationException(sb.ToString());
                }
            }
        }
        #endregion

        #region Commands methods

        /// <summary>
        /// Gets reservation end time
        /// </summary>
        /// <param name="reservationId">reservation id</param>
        /// <returns>returns a DateTime object with reservation end time</returns>
        public DateTime GetReservationEndTime(int reservationId)
        {            
            _logger.Entry("GetReservationEndTime");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationId);
            DateTime result = reservationResource.ReservationEndTime;

            _logger.Entry("GetReservationEndTime");
            return result;
        }

        /// <summary>
        /// Gets number of reservation vusers
        /// </summary>
        /// <param name="reservationId">reservation id</param>
        /// <returns>number of users</returns>
        public int? GetReservationVusersNum(int reservationId)
        {
            _logger.Entry("GetReservationVusersNum");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationId);
            // May be null and is passed through as null; GetReservationAdditionalVusersNum reads
            // the separate ReservationVusers field instead.
            int? result = reservationResource.ReservationTotalVusers;

            _logger.Entry("GetReservationVusersNum");
            return result;
        }

        public int GetReservationAdditionalVusersNum(int reservationId)
        {
            _logger.Entry("GetReservationAdditionalVusersNum");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationId);
            // Reads the field AddVusers increments, not ReservationTotalVusers.
            int result = reservationResource.ReservationVusers;

            _logger.Entry("GetReservationAdditionalVusersNum");
            return result;
        }

        ///<summary>
        /// Gets number of reservation vuds
        /// </summary>
        /// <param name="reservationId">reservation id</param>
        /// <returns>number of vuds</returns>
        public int GetReservationVudsNum(int reservationId)
        {
            _logger.Entry("GetReservationVudsNum");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationId);            
            // A reservation without a VUD count reports 0 rather than null.
            int result = reservationResource.VUDs ?? 0;

            _logger.Entry("GetReservationVudsNum");
            return result;
        }

        /// <summary>
        /// replacing invalid controller using command
        /// </summary>
        public void InvalidController(int reservationID, ActualHost failedControllerMachine, out ActualHost newControllerMachine, out IList<ActualHost> hosts)
        {
            _logger.Entry(string.Format("InvalidController, reservation id: {0}", reservationID));

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();            
            
            try
            {
                // The service chooses the replacement. The new controller is learned by reading
                // the reservation again below, not from this call.
                reservationBl.ReplaceController(reservationID);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed to execute the InvalidController (replace controller) command, for reservation with id {0}", reservationID), ex);
                throw;
            }

            PostRunActionEnum reservationPostRunAction;
            // Re-reading also refreshes the load generator list and throws if the reservation now
            // carries fail reasons; the post-run action read here is discarded.
            GetReservationData(reservationID, out newControllerMachine, out hosts, out reservationPostRunAction);

            _logger.Exit(string.Format("InvalidController, reservation id: {0}", reservationID));
        }

        public IList<ActualHost> InvalidHostsInReservation(int reservationID, ICollection<ActualHost> failedHosts, ICollection<ActualHost> okHosts)
        {
            // Same as the four-argument overload with the host status change requested.
            return InvalidHostsInReservation(reservationID, failedHosts, okHosts, true);
        }

        /// <summary>
        /// replacing invalid hosts in the reservation
        /// </summary>
        public IList<ActualHost> InvalidHostsInReservation(int reservationID, ICollection<ActualHost> failedHosts, ICollection<ActualHost> okHosts, bool changeHostRuntimeStatus)
        {
            _logger.Entry(string.Format("InvalidHostsInReservation, reservation id: {0}", reservationID));

            string ids = string.Empty;          

            INetworkProfileBL profileBl = BLRegistry.Resolve<INetworkProfileBL>();
            NetworkProfile networkProfile = profileBl.GetNetworkProfile(null);

            // Failed and healthy hosts are sent as ';'-separated id strings; e.g. failed hosts 4
            // and 9 become "4;9" once the trailing separator is trimmed.
            foreach (ActualHost host in failedHosts)
            {
                ids += host.ID + ";";
            }

            if (ids.EndsWith(";"))
            {
                ids = ids.TrimEnd(';');
            }

            string ok_ids = string.Empty;
            foreach (ActualHost okHost in okHosts)
            {
                ok_ids += okHost.ID + ";";
            }

            if (ok_ids.EndsWith(";"))
            {
                ok_ids = ok_ids.TrimEnd(';');
            }

            // With no failed hosts no command is sent, and the method returns null rather than an
            // empty list.
            if (!string.IsNullOrEmpty(ids))
            {
                BLRegistry.Resolve<IHostBL>();
                IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
                try
                {
                    IReplaceHost replaceHostCommand = BLRegistry.Resolve<IReplaceHost>();                    
                    replaceHostCommand.FailedHostIds = ids;
                    replaceHostCommand.OkHostIds = ok_ids;
                    replaceHostCommand.ChangeHostStatus = changeHostRuntimeStatus;
                    IInfo infoResult = reservationBl.ReplaceHosts(reservationID, replaceHostCommand);
                    // The command answers with ';'-separated ids of the hosts to use. int.Parse
                    // throws on an empty or non-numeric part, and that exception is logged and
                    // raised again by the catch below.
                    string[] hostIdParts = infoResult.Data.Split(';');                    

                    IList<ActualHost> hostsResult = new List<ActualHost>();

                    int[] hostIDs = hostIdParts.Select(x => int.Parse(x)).ToArray();

                    // Hosts come back in the order the lookup returns them. Each one is filled
                    // with an empty context, unlike GetReservationData, which passes demand
                    // contexts.
                    IList<IHost> hosts = GetHostsByChunks(hostIDs);

                    foreach (var host in hosts)
                    {
                        ActualHost actualHost = new ActualHost();
                        HostFacadeBL.FillActualHost(actualHost, host, string.Empty, networkProfile);
                        hostsResult.Add(actualHost);
                    }

                    _logger.Exit(string.Format("InvalidHosts, reservation id: {0}", reservationID));
                    return hostsResult;
                }
                catch (Exception ex)
                {
                    _logger.Error(
                        string.Format("Failed to execute InvalidHosts, for reservation with id {0}", reservationID), ex);
                    throw;
                }
            }
            _logger.Exit(string.Format("InvalidHosts, reservation id: {0}", reservationID));
            return null;
        }

        /// <summary>
        /// Updates reservation end time to be prolonged by "time" amount of time
        /// </summary>
        /// <param name="reservationID">id of reservation to prolong</param>
        /// <param name="time">time to prolong reservation by</param>
        /// <returns>true if successeded</returns>
        public bool ProlongReservation(int reservationID, TimeSpan time)
        {
            _logger.Entry("ProlongReservation");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationID);
            // The span is added as given, so a negative value moves the end earlier. The method
            // returns true whenever Update does not throw.
            reservationResource.ReservationEndTime += time;
            reservationBl.Update(reservationID, reservationResource);

            _logger.Exit("Prolong reservation");
            return true;
        }


        /// <summary>
        /// Updates reservation end time to be shorten by "time" amount of time
        /// </summary>
        /// <param name="reservationID">id of reservation to shorten</param>
        /// <param name="time">time by which to shorten the whole reservation</param>
        /// <returns>true if successed</returns>
        public bool ShortenReservation(int reservationID, TimeSpan time)
        {
            _logger.Entry("ShortenReservation");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationID);
            // Subtracting a negative span lengthens the reservation instead.
            reservationResource.ReservationEndTime -= time;
            reservationBl.Update(reservationID, reservationResource);

            _logger.Exit("ShortenReservation");
            return true;
        }

        /// <summary>
        /// Stops reservation run-time and performs any post run actions (if any)
        /// </summary>
        /// <param name="reservationId">id of reservation to stop</param>
        public void StopReservation(int reservationId, PostRunTimeSlotActionsEnum postRunTimeSlotAction, bool preserveAutostart)
        {
            _logger.Entry(string.Format("StopReservation, reservation id: {0}", reservationId));
            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();

            try
            {
                // Both options travel to the service in one stop command; failures are logged with
                // the reservation id and raised unchanged.
                IStop stopCommand = BLRegistry.Resolve<IStop>();
                stopCommand.PreserveAutostart = preserveAutostart;
                stopCommand.PostRunTimeSlotAction = postRunTimeSlotAction;
                reservationBl.Stop(reservationId, stopCommand);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed to execute the stop command, for reservation with id {0}", reservationId), ex);
                throw;
            }
            _logger.Exit(string.Format("StopReservation, reservation id: {0}", reservationId));
        }

        /// <summary>
        /// Asks the service to create a data processor reservation and reports the outcome through
        /// the return value and out parameters. A negative ReservationId in the result means
        /// failure: the method returns false with the service's FailReason, and reservationId stays
        /// -1. Otherwise it returns true with the new id and an empty failReason. Exceptions from
        /// the service are logged with all inputs and raised again.
        /// </summary>
        public bool CreateReservationForDP(int qcRunId, string operation, int duration, int numOfHosts, string qcUserName, string initialHostRuntimeState, out int reservationId, out string failReason)
        {
            _logger.Entry(string.Format("CreateReservationForDP, duration: {0}, numOfHosts: {1}, name: {2}, initialHostRuntimeState: {3}, qcRunId: {4}, operation: {5}",
                                        duration, numOfHosts, qcUserName, initialHostRuntimeState, qcRunId, operation));                
            
            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            // Set before the call so both out parameters are assigned on every path that returns.
            reservationId = -1;
            failReason = string.Empty;
            bool succeeded;

            try
            {
                IReservationCreationData data = BLRegistry.Resolve<IReservationCreationData>();
                data.Duration = duration;
                data.NumOfHosts = numOfHosts;
                data.UserName = qcUserName;
                data.HostRuntimeState = initialHostRuntimeState;
                data.RunId = qcRunId;
                data.Operation = operation;

                ICreateReservationForDP result = reservationBl.CreateForDP(data);

                if (result.ReservationId < 0)
                {
                    failReason = result.FailReason;
                    succeeded = false;
                }
                else
                {
                    reservationId = result.ReservationId;                
                    succeeded = true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed to execute the newfordp command, duration: {0}, numOfHosts: {1}, name: {2}, initialHostRuntimeState: {3}, qcRunId: {4}, operation: {5}",
                                        duration, numOfHosts, qcUserName, initialHostRuntimeState, qcRunId, operation), ex);
                throw;
            }

            _logger.Exit(string.Format("CreateReservationForDP, duration: {0}, numOfHosts: {1}, name: {2}, initialHostRuntimeState: {3}, qcRunId: {4}, operation: {5}", 
                duration, numOfHosts, qcUserName, initialHostRuntimeState, qcRunId, operation));
            return succeeded;
        }

        /// <summary>
        /// Collects the hosts of every demand whose Purpose contains the data processor text, after
        /// the same fail-reason check GetReservationData uses. There is no controller or post-run
        /// action in the result, and each host gets an empty context. Ids the lookup does not
        /// return are left out without an error, unlike the load generator path in
        /// GetReservationData.
        /// </summary>
        public void GetDpReservationData(int reservationID, out IList<ActualHost> hosts)
        {
            _logger.Entry("GetDpReservationData");

            IReservationBL reservationBl = BLRegistry.Resolve<IReservationBL>();
            IReservation reservationResource = reservationBl.Get(reservationID);
            IReservationDemandBL reservationDemandBl = BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(reservationID));
            IList<IReservationDemand> reservationDemands = reservationDemandBl.Get();
            
            IList<ActualHost> hostsResult = new List<ActualHost>();

            IHostBL hostBl = BLRegistry.Resolve<IHostBL>();
            INetworkProfileBL profileBl = BLRegistry.Resolve<INetworkProfileBL>();
            NetworkProfile networkProfile = profileBl.GetNetworkProfile(null);


            ValidateReservationAllocation(reservationResource);

            foreach (IReservationDemand reservationDemand in reservationDemands)
            {
                if (reservationDemand.Purpose.Contains(DATA_PROCESSOR))
                {
                    int[] hostIDs = GetIDs(reservationDemand.AllocatedHosts);
                    IList<IHost> demandHosts = GetHostsByChunks(hostIDs);

                    //Reading all hosts
                    foreach (var host in demandHosts)
                    {
                        ActualHost actualHost = new ActualHost();
                        HostFacadeBL.FillActualHost(actualHost, host, string.Empty, networkProfile);
                        hostsResult.Add(actualHost);
                    }
                }
            }

            hosts = hostsResult;

            _logger.Exit("GetDpReservationData");
        }
        #endregion

        #region private methods
        ///<summary>
        /// Gets the IDs of the hosts in the string
        /// </summary>
        /// <param name="string idString">the string</param>
        /// <returns>int[] the array of the ids</returns>
        private static int[] GetIDs(string idString)
        {
            // Converts every ';'-separated part with Convert.ToInt32, e.g. "3;17;42" gives [3, 17,
            // 42]. An empty part, as from "" or a trailing ';', throws FormatException, and a null
            // string throws on Split. Every AllocatedHosts value passed here must therefore be a
            // non-empty id list.
            string[] idParts = idString.Split(';');
            List<int> retVal = new List<int>();
            foreach (string s in idParts)
            {
                retVal.Add(Convert.ToInt32(s));
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Returns new added hosts
        /// </summary>
        /// <param name="reservationID">reservation id</param>
        /// <param name="oldHosts">old hosts in the reservation</param>
        /// <returns>new added host resources</returns>
        private IList<ActualHost> GetNewHosts(int reservationID, IList<ActualHost> oldHosts)
        {
            // Reads the reservation's current load generators and keeps those whose ID is not in
            // oldHosts; the controller and post-run action from the read are ignored. Because
            // comparison is by ID only, a host already present is never reported, even if its
            // other details changed.
            IList<ActualHost> newHosts;
            ActualHost cntrlMachine;
            PostRunActionEnum postRunActions;
            GetReservationData(reservationID, out cntrlMachine, out newHosts, out postRunActions);
            IList<ActualHost> addedHosts = new List<ActualHost>();
            foreach (ActualHost host in newHosts)
            {
                if (!HostPresent(host, oldHosts))
                {
                    addedHosts.Add(host);
                }
            }

            return addedHosts;
        }

        /// <summary>
        /// Tells if a host present in the list
        /// </summary>
        /// <param name="host">host</param>
        /// <param name="hosts">hosts</param>
        /// <returns>true if present</returns>
        private static bool HostPresent(ActualHost host, IList<ActualHost> hosts)
        {
            // Linear scan by ID; an empty list gives false. GetNewHosts calls this once per
            // current host, so the cost grows with the product of both list sizes.
            foreach (ActualHost h in hosts)
            {
                if (h.ID == host.ID)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
