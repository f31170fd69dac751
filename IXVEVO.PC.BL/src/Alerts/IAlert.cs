/*
 * Describes an alert as a named entity with a sub type, holding its dispatch data, user details,
 * subscription type and charge group as plain strings.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Alerts
{
    // Enriched interfaces of base alert entity
    //
    public interface IAlert : INamedEntity, ISubTypeEntity
    {
        string DispatchableData { get; set; }

        string UserName { get; set; }

        string UserEmail { get; set; }

        string AlertSubscriptionType { get; set; }

        string AlertSubscriptionTypeName { get; set; }

        string ChargeGroup { get; set; }

        string Description { get; set; }
    }
}
