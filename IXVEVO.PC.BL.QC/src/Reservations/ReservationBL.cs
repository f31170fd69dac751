using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.BL.QC.Reservations
{
    /// <summary>
    /// Reservations of the lab. Host replacement, stop, abort and Data Processor reservations go
    /// through the service's reservation commands.
    /// </summary>
    public class ReservationBL : Api.EntityBL<IReservation, Reservation>, IReservationBL
    {
        internal const string TYPE = "reservations";

        public ReservationBL()
            : base(TYPE)
        {
        }

        /// <summary>
        /// The creation data is sent to the newfordp command; the answer carries the new
        /// reservation id or the reasons it was refused.
        /// </summary>
        public ICreateReservationForDP CreateForDP(IReservationCreationData reservationCreationData)
        {
            ICreateReservationForDP result = BLRegistry.Resolve<ICreateReservationForDP>();
            Execute("newfordp", reservationCreationData, result);
            return result;
        }

        public void ReplaceController(int id)
        {
            Execute("replacecontroller", null, null, id);
        }

        /// <summary>
        /// The answer's Data holds the ';'-separated ids of the hosts given in place of the failed
        /// ones.
        /// </summary>
        public IInfo ReplaceHosts(int id, IReplaceHost replaceHost)
        {
            IInfo info = BLRegistry.Resolve<IInfo>();
            Execute("replacehosts", replaceHost, info, id);
            return info;
        }

        public void Stop(int id, IStop preserveAutostart)
        {
            Execute("stop", preserveAutostart, null, id);
        }

        public int AbortReservation(int id)
        {
            IInfo info = BLRegistry.Resolve<IInfo>();
            Execute("abort", null, info, id);
            return Convert.ToInt32(info.Data);
        }

        /// <summary>
        /// The latest reservations of a project, newest start first; with isMyOnly only those the
        /// current user created.
        /// </summary>
        public IList<IReservation> GetTopReservations(string puid, int top, bool isMyOnly)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add(Reservation.PROJECT_UID, puid);
            if (isMyOnly)
            {
                query.Add(Reservation.CREATED_BY, AppContext.Current.UserName);
            }
            Filter filter = new Filter
            {
                Query = query,
                Sorting = new List<Filter.Sort> { new Filter.Sort { Field = Reservation.START_TIME, Order = Filter.Sort.Direction.DESC } }
            };
            int total;
            return Get(top, 1, filter, out total);
        }

        public IList<IReservation> GetReservationsByDateRange(DateRange dateRange)
        {
            return Get(ToQueryFilter(dateRange, Reservation.START_TIME));
        }
    }
}
