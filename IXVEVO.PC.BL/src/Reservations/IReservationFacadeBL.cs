/*
 * Works on reservations by ID: it adds vusers, allocates hosts, marks controllers and hosts
 * invalid, changes end times, and reads data back through out parameters of ActualHost.
 */
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Reservations
{
    public interface IReservationFacadeBL
    {
        int AddVusers(int reservationID, int numOfVusersToAdd, bool vuds);

        /// <summary>
        /// Returns the hosts that were allocated as a list of ActualHost.
        /// </summary>
        IList<ActualHost> AllocateHosts(int reservationID, int hostsNum, string[] hostsDemands);

        void AllocateSpecificHosts(int reservationID, IList<string> hostsNames);

        /// <summary>
        /// Returns a bool, with the new reservation ID and the fail reason as out parameters.
        /// </summary>
        bool CreateReservationForDP(int qcRunId, string operation, int duration, int numOfHosts, string qcUserName,
            string initialHostRuntimeState, out int reservationId, out string failReason);

        void GetDpReservationData(int reservationID, out IList<ActualHost> hosts);

        /// <summary>
        /// Reads the controller, hosts and post-run action in one call through out parameters.
        /// </summary>
        void GetReservationData(int reservationID, out ActualHost cntrlMachine, out IList<ActualHost> hosts, out PostRunActionEnum postRunActions);

        DateTime GetReservationEndTime(int reservationId);

        int? GetReservationVusersNum(int reservationId);

        int GetReservationAdditionalVusersNum(int reservationId);

        int GetReservationVudsNum(int reservationId);

        /// <summary>
        /// Takes the failed controller and returns its replacement and the host list through out
        /// parameters.
        /// </summary>
        void InvalidController(int reservationID, ActualHost failedControllerMachine, out ActualHost newControllerMachine, out IList<ActualHost> hosts);

        IList<ActualHost> InvalidHostsInReservation(int reservationID, ICollection<ActualHost> failedHosts, ICollection<ActualHost> okHosts);

        /// <summary>
        /// Same as the overload above, plus changeHostRuntimeStatus.
        /// </summary>
        IList<ActualHost> InvalidHostsInReservation(int reservationID, ICollection<ActualHost> failedHosts, ICollection<ActualHost> okHosts, bool changeHostRuntimeStatus);

        /// <summary>
        /// Prolong and shorten both take a TimeSpan and return a bool.
        /// </summary>
        bool ProlongReservation(int reservationID, TimeSpan time);

        bool ShortenReservation(int reservationID, TimeSpan time);

        /// <summary>
        /// postRunTimeSlotAction uses PostRunTimeSlotActionsEnum, where Automatic is -1.
        /// </summary>
        void StopReservation(int reservationId, PostRunTimeSlotActionsEnum postRunTimeSlotAction, bool preserveAutostart);
    }
}
