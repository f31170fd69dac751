/*
 * Models a reservation-split request as an entity holding three XML documents: Resevation, Demand
 * and EnvConfiguration. ISplitReservationsBL.SplitReservations takes an instance of it as input.
 */
using IXVEVO.PC.BL.Api;
using System.ComponentModel;
using System.Xml.Linq;

namespace IXVEVO.PC.BL.SplitReservations
{
    public interface ISplitReservations : IEntity
    {
        [Description("Gets project Name. Needed in order to access AUT DB")]
        XDocument Resevation
        {
            set;
            get;
        }
        [Description("Gets project Name. Needed in order to access AUT DB")]
        XDocument Demand
        {
            set;
            get;
        }
        [Description("Gets project Name. Needed in order to access AUT DB")]
        XDocument EnvConfiguration
        {
            set;
            get;
        }

    }
}
