/*
 * Binds Availability to the "availabilities" collection through the generic EntityBL base and
 * exposes it as IAvailabilityBL.
 */
using IXVEVO.PC.BL.Availabilities;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.Availabilities
{
    public class AvailabilityBL : EntityBL<IAvailability, Availability>, IAvailabilityBL
    {
        public AvailabilityBL()
            : base("availabilities")
        {

        }

        public string CalculateAvailability()
        {
            return "";
        }
    }
}
