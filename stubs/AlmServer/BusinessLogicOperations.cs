// Stand-in for the ALM server (see Program.cs): the answers the PC business layer (031/032) needs
// beyond plain entity collections. Asset relations live in the project's "assets-relations"
// collection; X/N/assets-relations is the view of those owned by entity N of X, and a check-in keeps
// the relations of the new version (X/N/versions/V/assets-relations). A query "uses-test.id[N]"
// on tests, resources or topologies gives the entities the relations of test N point at, and a
// condition on held entities ("test.subtype-id[..]") on a folder collection gives the folders
// holding such entities (anywhere below them with keep-hierarchical). Deleting a test, resource or
// topology breaks the relations that point at it and records a deleted-asset info
// (X/N/deleted-assets-infos) for each owner. A test's or resource's ver-stamp counts its changes.
// issupportvc, istypesupportvc and isversioningenabled answer Y unless the site parameter
// VERSION_CONTROL is N. Reservation demands are allocated hosts when created (by name for a manual
// demand, else the first free hosts of the purpose); a demand that cannot be met gets reasons XML in
// its and its reservation's fail-reason. The reservation commands replacecontroller, replacehosts,
// stop, abort and newfordp (a Data Processor reservation) work on those demands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security;
using System.Xml.Linq;

namespace AlmServer
{
    public partial class AlmServerHost
    {
        private const string RELATIONS = "assets-relations";
        private const string DELETED_ASSETS = "deleted-assets-infos";
        private const string DEMANDS = "reservation-demands";

        /// <summary>Relation end types of the collections relations point at.</summary>
        private static readonly Dictionary<string, string> RelatedTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "tests", "TEST" }, { "resources", "RESOURCE" }, { "topologies", "TOPOLOGY" }
        };

        /// <summary>The type a deleted asset is recorded under, by collection.</summary>
        private static readonly Dictionary<string, string> DeletedTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "tests", "TEST" }, { "resources", "RESOURCES" }, { "topologies", "TOPOLOGY" }
        };

        private static readonly HashSet<string> VersionControlQuestions = new HashSet<string> { "issupportvc", "istypesupportvc", "isversioningenabled" };

        /// <summary>The relations of each checked-in version, by "collection/id/version".</summary>
        private readonly Dictionary<string, CollectionStore> _versionRelations = new Dictionary<string, CollectionStore>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The business layer's paths under a project, or null for the plain entity handling.
        /// </summary>
        private Response BusinessLogicRoute(Request request, ProjectStore project, List<string> segments)
        {
            int id;
            bool entityPath = segments.Count >= 2 && int.TryParse(segments[1], out id);
            CollectionStore relations = project.Collection(RELATIONS);

            if (segments.Count >= 2 && segments.Count <= 3 && VersionControlQuestions.Contains(segments[segments.Count - 1]))
            {
                // Version control is on for the project (and every test type) unless the site
                // parameter VERSION_CONTROL says N.
                string enabled;
                Store.SiteParams.TryGetValue("VERSION_CONTROL", out enabled);
                EntityRecord asked = segments.Count == 3 ? Find(project.Collection(segments[0]), int.Parse(segments[1])) : null;
                return CommandWith(request, segments[segments.Count - 1], asked, "info", enabled == "N" ? "N" : "Y");
            }
            if (segments.Count == 1 && request.Method == "GET" && (request.QueryValue("query") ?? string.Empty).Contains("uses-"))
            {
                return UsedEntities(request, project, project.Collection(segments[0]));
            }
            if (segments.Count == 1 && request.Method == "GET" && segments[0].EndsWith("-folders") && CrossConditions(request.QueryValue("query")).Any())
            {
                return FoldersHolding(request, project, project.Collection(segments[0]));
            }
            if (entityPath && segments.Count == 3 && segments[2] == RELATIONS)
            {
                EntityRecord owner = Find(project.Collection(segments[0]), int.Parse(segments[1]));
                if (request.Method == "POST")
                {
                    return CreateRelations(request, relations, segments[0], owner);
                }
                return List(request, relations.Entities.Values.Where(r => OwnedBy(r, segments[0], owner.Id)));
            }
            if (entityPath && segments.Count == 5 && segments[2] == "versions" && segments[4] == RELATIONS)
            {
                CollectionStore kept;
                Find(project.Collection(segments[0]), int.Parse(segments[1]));
                if (!_versionRelations.TryGetValue(project.Name + "/" + segments[0] + "/" + segments[1] + "/" + segments[3], out kept))
                {
                    throw new HttpError(HttpStatusCode.NotFound, ENTITY_NOT_FOUND, "No such version");
                }
                return List(request, kept.Entities.Values);
            }
            if (entityPath && segments.Count == 3 && segments[2] == DELETED_ASSETS)
            {
                return List(request, Find(project.Collection(segments[0]), int.Parse(segments[1])).Children(DELETED_ASSETS).Entities.Values);
            }
            if (entityPath && segments.Count == 4 && segments[2] == "versions" && segments[3] == "check-in" && request.Method == "POST")
            {
                Response checkedIn = RouteCollection(request, project.Collection(segments[0]), segments.Skip(1).ToList());
                EntityRecord entity = Find(project.Collection(segments[0]), int.Parse(segments[1]));
                CollectionStore kept = new CollectionStore { Name = RELATIONS };
                foreach (EntityRecord relation in relations.Entities.Values.Where(r => OwnedBy(r, segments[0], entity.Id)))
                {
                    kept.Entities.Add(relation.Id, Copy(relation, kept));
                }
                _versionRelations[project.Name + "/" + segments[0] + "/" + segments[1] + "/" + entity.Get("vc-version-number")] = kept;
                return checkedIn;
            }
            if (DeletedTypes.ContainsKey(segments[0]) && request.Method == "DELETE" && (segments.Count == 1 || (entityPath && segments.Count == 2)))
            {
                List<int> ids = segments.Count == 2 ? new List<int> { int.Parse(segments[1]) }
                    : (request.QueryValue("ids-to-delete") ?? string.Empty).Split(',').Where(i => i.Length > 0).Select(int.Parse).ToList();
                List<EntityRecord> deleted = ids.Select(i => Find(project.Collection(segments[0]), i)).ToList();
                Response answer = RouteCollection(request, project.Collection(segments[0]), segments.Skip(1).ToList());
                deleted.ForEach(asset => AssetDeleted(project, segments[0], asset));
                return answer;
            }
            if (segments[0] == "reservations")
            {
                return ReservationRoute(request, project, segments);
            }
            if (segments[0] == RELATIONS && segments.Count == 1 && request.Method == "DELETE")
            {
                List<EntityRecord> owners = (request.QueryValue("ids-to-delete") ?? string.Empty).Split(',').Where(i => i.Length > 0)
                    .Select(i => Find(relations, int.Parse(i))).Select(r => Owner(project, r)).ToList();
                Response answer = RouteCollection(request, relations, new List<string>());
                owners.Where(o => o != null).ToList().ForEach(o => Stamp(o, 2));
                return answer;
            }
            if (segments[0] == "tests" || segments[0] == "resources")
            {
                return VerStamped(request, project, segments);
            }
            return null;
        }

        /// <summary>
        /// A test's or resource's ver-stamp counts its changes: it starts at 0, and each update of
        /// it adds 1 and each relation or demand added to or deleted from it adds 2.
        /// </summary>
        private Response VerStamped(Request request, ProjectStore project, List<string> segments)
        {
            CollectionStore assets = project.Collection(segments[0]);
            if (segments.Count == 1 && request.Method == "POST")
            {
                int first = assets.NextId;
                Response created = RouteCollection(request, assets, new List<string>());
                foreach (EntityRecord asset in assets.Entities.Values.Where(t => t.Id >= first && t.Get("ver-stamp") == null))
                {
                    asset.Set("ver-stamp", "0");
                }
                return created;
            }
            int id;
            if (segments.Count < 2 || !int.TryParse(segments[1], out id))
            {
                return null;
            }
            if (segments.Count == 2 && request.Method == "PUT")
            {
                Response updated = RouteCollection(request, assets, segments.Skip(1).ToList());
                Stamp(Find(assets, id), 1);
                return updated;
            }
            if (segments.Count >= 3 && segments[2] == "load-test-demands" && (request.Method == "POST" || request.Method == "DELETE"))
            {
                CollectionStore demands = Find(assets, id).Children(segments[2]);
                int before = demands.Entities.Count;
                int first = demands.NextId;
                Response answer = RouteCollection(request, assets, segments.Skip(1).ToList());
                int changed = request.Method == "POST" ? demands.Entities.Keys.Count(k => k >= first) : before - demands.Entities.Count;
                Stamp(Find(assets, id), 2 * changed);
                return answer;
            }
            return null;
        }

        private static void Stamp(EntityRecord entity, int by)
        {
            int stamp;
            int.TryParse(entity.Get("ver-stamp"), out stamp);
            entity.Set("ver-stamp", (stamp + by).ToString(CultureInfo.InvariantCulture));
        }

        private static EntityRecord Owner(ProjectStore project, EntityRecord relation)
        {
            string ownerCollection = RelatedTypes.FirstOrDefault(t => string.Equals(t.Value, relation.Get("from-endpoint-type"), StringComparison.OrdinalIgnoreCase)).Key;
            EntityRecord owner = null;
            int ownerId;
            if (ownerCollection != null && int.TryParse(relation.Get("from-endpoint-id"), out ownerId))
            {
                project.Collection(ownerCollection).Entities.TryGetValue(ownerId, out owner);
            }
            return owner;
        }

        private static bool OwnedBy(EntityRecord relation, string ownerCollection, int ownerId)
        {
            string type;
            RelatedTypes.TryGetValue(ownerCollection, out type);
            return relation.Get("from-endpoint-id") == ownerId.ToString(CultureInfo.InvariantCulture)
                   && (type == null || string.Equals(relation.Get("from-endpoint-type"), type, StringComparison.OrdinalIgnoreCase));
        }

        private static EntityRecord Copy(EntityRecord source, CollectionStore collection)
        {
            return new EntityRecord
            {
                Id = source.Id,
                Type = source.Type,
                Collection = collection,
                Fields = source.Fields.ToDictionary(p => p.Key, p => new List<string>(p.Value))
            };
        }

        /// <summary>
        /// New relations of an owner; the owner's end is the one in the path.
        /// </summary>
        private Response CreateRelations(Request request, CollectionStore relations, string ownerCollection, EntityRecord owner)
        {
            CheckWrite(request, null);
            XElement xml = request.Xml();
            List<EntityRecord> created = (xml.Name == "Entities" ? xml.Elements("Entity") : new[] { xml }).Select(e => Add(request, relations, e)).ToList();
            Stamp(owner, 2 * created.Count);
            foreach (EntityRecord relation in created)
            {
                relation.Set("from-endpoint-id", owner.Id.ToString(CultureInfo.InvariantCulture));
                if (string.IsNullOrEmpty(relation.Get("from-endpoint-type")))
                {
                    relation.Set("from-endpoint-type", RelatedTypes.ContainsKey(ownerCollection) ? RelatedTypes[ownerCollection] : ownerCollection);
                }
                if (string.IsNullOrEmpty(relation.Get("is-broken")))
                {
                    relation.Set("is-broken", "N");
                }
            }
            if (xml.Name == "Entities")
            {
                return Response.Of(new XElement("Entities", new XAttribute("TotalResults", created.Count), created.Select(e => ToXml(e))), HttpStatusCode.Created);
            }
            return Response.Of(ToXml(created[0]), HttpStatusCode.Created);
        }

        /// <summary>
        /// The entities of a collection that the relations of the owner named in "uses-X.id[N]"
        /// point at, filtered further by the rest of the query.
        /// </summary>
        private Response UsedEntities(Request request, ProjectStore project, CollectionStore collection)
        {
            string body = request.QueryValue("query").Trim().TrimStart('{').TrimEnd('}');
            List<string> rest = new List<string>();
            HashSet<int> used = null;
            foreach (string condition in Store.SplitOutside(body, ";").Where(c => c.Trim().Length > 0))
            {
                string trimmed = condition.Trim();
                if (!trimmed.StartsWith("uses-"))
                {
                    rest.Add(trimmed);
                    continue;
                }
                int open = trimmed.IndexOf('[');
                string owner = trimmed.Substring(5, open - 5).Replace(".id", string.Empty);
                string ownerCollection = owner.EndsWith("y") ? owner.TrimEnd('y') + "ies" : owner + "s";
                int ownerId = int.Parse(trimmed.Substring(open + 1, trimmed.LastIndexOf(']') - open - 1).Trim('\'', '"'), CultureInfo.InvariantCulture);
                string relatedType;
                RelatedTypes.TryGetValue(collection.Name, out relatedType);
                used = new HashSet<int>(project.Collection(RELATIONS).Entities.Values
                    .Where(r => OwnedBy(r, ownerCollection, ownerId) && string.Equals(r.Get("to-endpoint-type"), relatedType, StringComparison.OrdinalIgnoreCase))
                    .Select(r => int.Parse(r.Get("to-endpoint-id"), CultureInfo.InvariantCulture)));
            }
            request.Query["query"] = "{" + string.Join(";", rest) + "}";
            return List(request, collection.Entities.Values.Where(e => used == null || used.Contains(e.Id)));
        }

        /// <summary>
        /// Conditions on the entities a folder holds, such as "test.subtype-id[DB-TEST]".
        /// </summary>
        private static List<string> CrossConditions(string query)
        {
            return Store.SplitOutside((query ?? string.Empty).Trim().TrimStart('{').TrimEnd('}'), ";")
                .Select(c => c.Trim()).Where(c => c.IndexOf('[') > 0 && c.Substring(0, c.IndexOf('[')).Contains(".")).ToList();
        }

        /// <summary>
        /// Folders (filtered by the rest of the query) holding an entity that meets the cross
        /// conditions: directly, or anywhere below them with keep-hierarchical.
        /// </summary>
        private Response FoldersHolding(Request request, ProjectStore project, CollectionStore folders)
        {
            List<string> cross = CrossConditions(request.QueryValue("query"));
            string prefix = cross[0].Substring(0, cross[0].IndexOf('.'));
            string held = "{" + string.Join(";", cross.Select(c => c.Substring(prefix.Length + 1))) + "}";
            HashSet<string> holding = new HashSet<string>(project.Collection(prefix + "s").Entities.Values
                .Where(e => Store.Matches(e, held)).Select(e => e.Get("parent-id")));
            bool below = string.Equals(request.QueryValue("keep-hierarchical"), "y", StringComparison.OrdinalIgnoreCase)
                         || string.Equals(request.QueryValue("keep-hierarchical"), "true", StringComparison.OrdinalIgnoreCase);
            Func<EntityRecord, bool> holds = null;
            holds = folder => holding.Contains(folder.Id.ToString(CultureInfo.InvariantCulture))
                              || (below && folders.Entities.Values.Any(f => f.Get("parent-id") == folder.Id.ToString(CultureInfo.InvariantCulture) && f.Id != folder.Id && holds(f)));
            List<string> rest = Store.SplitOutside(request.QueryValue("query").Trim().TrimStart('{').TrimEnd('}'), ";").Select(c => c.Trim())
                .Where(c => c.Length > 0 && !cross.Contains(c)).ToList();
            request.Query["query"] = "{" + string.Join(";", rest) + "}";
            return List(request, folders.Entities.Values.Where(holds));
        }

        /// <summary>
        /// The relations (current and kept with versions) that point at a deleted asset are broken,
        /// and each owner records the asset as deleted.
        /// </summary>
        private void AssetDeleted(ProjectStore project, string collection, EntityRecord asset)
        {
            string relatedType = RelatedTypes[collection];
            string assetId = asset.Id.ToString(CultureInfo.InvariantCulture);
            IEnumerable<EntityRecord> pointing = project.Collection(RELATIONS).Entities.Values
                .Concat(_versionRelations.Values.SelectMany(v => v.Entities.Values))
                .Where(r => r.Get("to-endpoint-id") == assetId && string.Equals(r.Get("to-endpoint-type"), relatedType, StringComparison.OrdinalIgnoreCase))
                .ToList();
            foreach (EntityRecord relation in pointing)
            {
                relation.Set("is-broken", "Y");
                EntityRecord owner = Owner(project, relation);
                if (owner == null)
                {
                    continue;
                }
                CollectionStore deleted = owner.Children(DELETED_ASSETS);
                if (!deleted.Entities.Values.Any(d => d.Get("id") == assetId && d.Get("description") == DeletedTypes[collection]))
                {
                    EntityRecord info = new EntityRecord { Id = deleted.NextId++, Type = "deleted-assets-info", Collection = deleted };
                    info.Set("id", assetId);
                    info.Set("name", asset.Get("name"));
                    info.Set("description", DeletedTypes[collection]);
                    deleted.Entities.Add(info.Id, info);
                }
            }
        }

        #region Reservations

        private Response ReservationRoute(Request request, ProjectStore project, List<string> segments)
        {
            CollectionStore reservations = project.Collection("reservations");
            if (segments.Count == 2 && segments[1] == "newfordp" && request.Method == "POST")
            {
                return NewForDataProcessing(request, project, reservations);
            }
            int id;
            if (segments.Count < 3 || !int.TryParse(segments[1], out id))
            {
                return null;
            }
            EntityRecord reservation = Find(reservations, id);
            if (segments.Count == 3 && segments[2] == DEMANDS && request.Method == "POST")
            {
                CheckWrite(request, reservation);
                XElement xml = request.Xml();
                List<EntityRecord> created = (xml.Name == "Entities" ? xml.Elements("Entity") : new[] { xml })
                    .Select(e => Add(request, reservation.Children(DEMANDS), e)).ToList();
                created.ForEach(demand => Allocate(project, reservation, demand));
                if (xml.Name == "Entities")
                {
                    return Response.Of(new XElement("Entities", new XAttribute("TotalResults", created.Count), created.Select(e => ToXml(e))), HttpStatusCode.Created);
                }
                return Response.Of(ToXml(created[0]), HttpStatusCode.Created);
            }
            if (segments.Count != 3)
            {
                return null;
            }
            Dictionary<string, string> inputs = Inputs(request);
            switch (segments[2])
            {
                case "replacecontroller":
                    CheckWrite(request, reservation);
                    foreach (EntityRecord demand in reservation.Children(DEMANDS).Entities.Values.Where(d => (d.Get("purpose") ?? string.Empty).Contains("Controller")))
                    {
                        int failed = int.Parse(demand.Get("allocated-hosts"), CultureInfo.InvariantCulture);
                        EntityRecord replacement = FreeHosts(project, "Controller").FirstOrDefault(h => h.Id != failed);
                        if (replacement == null)
                        {
                            throw new HttpError(HttpStatusCode.Conflict, "replace-controller-failed", "No other controller is free for reservation " + id);
                        }
                        demand.Set("allocated-hosts", replacement.Id.ToString(CultureInfo.InvariantCulture));
                    }
                    return Command(request, segments[2], reservation);
                case "replacehosts":
                    CheckWrite(request, reservation);
                    List<string> given = new List<string>();
                    foreach (string failed in (Input(inputs, "FailedHostIds") ?? string.Empty).Split(';').Where(h => h.Length > 0))
                    {
                        EntityRecord demand = reservation.Children(DEMANDS).Entities.Values.FirstOrDefault(d => AllocatedIds(d).Contains(failed));
                        EntityRecord replacement = demand == null ? null : FreeHosts(project, "Load Generator").FirstOrDefault();
                        if (replacement != null)
                        {
                            string newId = replacement.Id.ToString(CultureInfo.InvariantCulture);
                            demand.Set("allocated-hosts", string.Join(";", AllocatedIds(demand).Select(h => h == failed ? newId : h)));
                            given.Add(newId);
                        }
                    }
                    return CommandWith(request, segments[2], reservation, "info", string.Join(";", given));
                case "stop":
                case "abort":
                    CheckWrite(request, reservation);
                    reservation.Set("end-time", DateTime.Now.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture));
                    if (inputs.ContainsKey("reservation_post_stop_action"))
                    {
                        reservation.Set("post-stop-action", inputs["reservation_post_stop_action"]);
                    }
                    return CommandWith(request, segments[2], reservation, "info", reservation.Id.ToString(CultureInfo.InvariantCulture));
            }
            return null;
        }

        private Response CommandWith(Request request, string command, EntityRecord entity, string name, string value)
        {
            Response response = Command(request, command, entity);
            XElement xml = XElement.Parse(System.Text.Encoding.UTF8.GetString(response.Body));
            xml.Element("Fields").Elements("Field").Where(f => (string)f.Attribute("Name") == name).Remove();
            xml.Element("Fields").Add(FieldXml(name, new List<string> { value }));
            return Response.Of(xml);
        }

        private static List<string> AllocatedIds(EntityRecord demand)
        {
            return (demand.Get("allocated-hosts") ?? string.Empty).Split(';').Where(h => h.Length > 0).ToList();
        }

        /// <summary>
        /// Hosts of a purpose that no demand of any reservation holds, lowest id first.
        /// </summary>
        private static IEnumerable<EntityRecord> FreeHosts(ProjectStore project, string purpose)
        {
            HashSet<string> taken = new HashSet<string>(project.Collection("reservations").Entities.Values
                .SelectMany(r => r.Children(DEMANDS).Entities.Values).SelectMany(AllocatedIds));
            return project.Collection("hosts").Entities.Values
                .Where(h => (h.Fields.ContainsKey("purpose") ? string.Join(";", h.Fields["purpose"]) : string.Empty).Contains(purpose)
                            && !string.Equals(h.Get("state"), "Non Operational", StringComparison.OrdinalIgnoreCase)
                            && !taken.Contains(h.Id.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Gives a new demand its hosts: the host its filter names (type 1, manual) or the first
        /// free hosts of its purpose. What cannot be given is told in reasons XML.
        /// </summary>
        private static void Allocate(ProjectStore project, EntityRecord reservation, EntityRecord demand)
        {
            string purpose = demand.Get("purpose") ?? "Load Generator";
            int amount;
            int.TryParse(demand.Get("demanded-amount"), out amount);
            List<EntityRecord> free = FreeHosts(project, purpose).ToList();
            List<EntityRecord> given;
            string reason = null;
            string start = reservation.Get("start-time") ?? DateTime.Now.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture);
            string end = reservation.Get("end-time") ?? start;
            if (demand.Get("type") == "1")
            {
                string name = demand.Get("filterstring");
                given = free.Where(h => string.Equals(h.Get("name"), name, StringComparison.OrdinalIgnoreCase)).Take(1).ToList();
                if (given.Count == 0)
                {
                    reason = string.Format("<Reason reasonClass='SpecificReasonHostInUse' startTime='{0}' endTime='{1}'><Property name='SpecificHost' value='{2}'/><Property name='Purpose' value='{3}'/><Property name='DemandID' value='{4}'/></Reason>",
                        start, end, SecurityElement.Escape(name), SecurityElement.Escape(purpose), demand.Id);
                }
            }
            else
            {
                given = free.Take(amount).ToList();
                if (given.Count < amount)
                {
                    reason = string.Format("<Reason reasonClass='MachinesReason' startTime='{0}' endTime='{1}'><Property name='SubclassIndicator' value='ExceedPoolTotal'/><Property name='Requested' value='{2}'/><Property name='Max' value='{3}'/></Reason>",
                        start, end, amount, free.Count);
                }
            }
            demand.Set("allocated-hosts", string.Join(";", given.Select(h => h.Id.ToString(CultureInfo.InvariantCulture))));
            demand.Set("feasible-amount", given.Count.ToString(CultureInfo.InvariantCulture));
            if (reason != null)
            {
                demand.Set("fail-reason", "<Reasons>" + reason + "</Reasons>");
                string previous = reservation.Get("fail-reason");
                reservation.Set("fail-reason", string.IsNullOrEmpty(previous) ? "<Reasons>" + reason + "</Reasons>" : previous.Replace("</Reasons>", reason + "</Reasons>"));
            }
        }

        /// <summary>
        /// A Data Processor reservation of num_of_hosts hosts for duration minutes; refused (with
        /// the reasons) when not enough Data Processors are free.
        /// </summary>
        private Response NewForDataProcessing(Request request, ProjectStore project, CollectionStore reservations)
        {
            CheckWrite(request, null);
            Dictionary<string, string> inputs = Inputs(request);
            int duration, hosts;
            int.TryParse(Input(inputs, "duration"), out duration);
            int.TryParse(Input(inputs, "num_of_hosts"), out hosts);
            EntityRecord reservation = new EntityRecord { Id = reservations.NextId++, Type = "reservation", Collection = reservations };
            reservation.Set("id", reservation.Id.ToString(CultureInfo.InvariantCulture));
            reservation.Set("name", "Data Processing " + Input(inputs, "run_id"));
            reservation.Set("created-by", Input(inputs, "user_name"));
            reservation.Set("start-time", DateTime.Now.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture));
            reservation.Set("end-time", DateTime.Now.AddMinutes(duration).ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture));
            reservation.Set("current-run-id", Input(inputs, "run_id"));
            CollectionStore demands = reservation.Children(DEMANDS);
            EntityRecord demand = new EntityRecord { Id = demands.NextId++, Type = "reservation-demand", Collection = demands };
            demand.Set("id", demand.Id.ToString(CultureInfo.InvariantCulture));
            demand.Set("parent-id", reservation.Id.ToString(CultureInfo.InvariantCulture));
            demand.Set("purpose", "Data Processor");
            demand.Set("demanded-amount", hosts.ToString(CultureInfo.InvariantCulture));
            demands.Entities.Add(demand.Id, demand);
            Allocate(project, reservation, demand);
            if (!string.IsNullOrEmpty(reservation.Get("fail-reason")))
            {
                return CommandWith(request, "newfordp", null, "reason_list", reservation.Get("fail-reason"));
            }
            reservations.Entities.Add(reservation.Id, reservation);
            return CommandWith(request, "newfordp", null, "reservation_id", reservation.Id.ToString(CultureInfo.InvariantCulture));
        }

        #endregion
    }
}
