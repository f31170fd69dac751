using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AppParams
{
    /// <summary>
    ///     application parameter runtime value interface.
    /// </summary>
    public interface IAppParamRuntimeValue : INamedEntity
    {
        /// <summary>
        ///     gets/sets ReservationId field.
        /// </summary>
        int ReservationID { get; set; }

        /// <summary>
        ///     gets/sets Value field.
        /// </summary>
        string Value { get; set; }
    }
}
