using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Availabilities
{
    /// <summary>
    /// Availability business logic 
    /// </summary>
    public interface IAvailabilityBL : IEntityBL<IAvailability>
    {
        /// <summary>
        /// Calculates availability
        /// </summary>
        /// <returns>A calculated availability</returns>
        string CalculateAvailability();
    }
}
