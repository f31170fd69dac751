using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.AppParams;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;



namespace IXVEVO.PC.BL.QC.AppParams
{
    /// <summary>
    /// Business logic for AppParams.
    /// Provides methods to manipulate AppParamRuntimeValue entity.
    /// </summary>
    public class AppParamsRuntimeValueBL : EntityBL<IAppParamRuntimeValue, AppParamRuntimeValue>, IAppParamsRuntimeValueBL
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AppParamsRuntimeValueBL));

        /// <summary>
        /// AppParamsRuntimeValueBL constructor.
        /// </summary>
        public AppParamsRuntimeValueBL() : base("app-param-runtime-values") {}

        /// <summary>
        /// Gets the app params runtime values of the given reservation.
        /// </summary>
        /// <param name="reservationId"></param>
        public IList<IAppParamRuntimeValue> GetAppParamsRuntimeValuesByReservationId(int reservationId)
        {
            _logger.Entry("GetAppParamsRuntimeValuesByReservationId");


            // The message is built lazily, so the formatting is skipped when debug logging is off.
            _logger.Debug(() => string.Format("Get app params runtime values for reservation id {0}", reservationId));
            
            // The reservation id is sent as a query value, so only the records of that reservation
            // come back.
            NameValueCollection query = new NameValueCollection { { AppParamRuntimeValue.RESERVATION_ID, reservationId.ToString() } };
            Filter appParamRuntimeValueFilter = new Filter { Query = query };
            // Exit is logged before the REST call, so time spent in Get is not included between
            // the entry and exit logs.
            _logger.Exit("GetAppParamsRuntimeValuesByReservationId");
            return Get(appParamRuntimeValueFilter, false, "");
        }
    }
}
