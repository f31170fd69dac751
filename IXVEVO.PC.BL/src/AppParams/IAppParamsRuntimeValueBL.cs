using System.Collections.Generic;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AppParams
{
    /// <summary>
    ///     Application parameter runtime value BL interface.
    /// </summary>
    public interface IAppParamsRuntimeValueBL : IEntityBL<IAppParamRuntimeValue>
    {
        /// <summary>
        /// Returns only the values that belong to the given reservation.
        /// </summary>
        IList<IAppParamRuntimeValue> GetAppParamsRuntimeValuesByReservationId(int reservationId);
    }
}
