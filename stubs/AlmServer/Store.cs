// Stand-in for the ALM server (see Program.cs): the in-memory store it answers from, and the
// rules it applies to it (queries, ordering, paging, versions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AlmServer
{
    public class UserRecord
    {
        public string Name;
        public string Password;
        /// <summary>A viewer may read but not create, change or delete.</summary>
        public bool ReadOnly;
    }

    public class AuditRecord
    {
        public int Id;
        public string Action;
        public DateTime Time;
        public string User;
        public List<string> ChangedFields = new List<string>();
    }

    public class AttachmentRecord
    {
        public int Id;
        public string Name;
        public string Description;
        public DateTime LastModified;
        public byte[] Data;

        public EntityRecord ToEntity()
        {
            EntityRecord entity = new EntityRecord { Id = Id, Type = "attachment" };
            entity.Set("id", Id.ToString());
            entity.Set("name", Name);
            entity.Set("description", Description);
            entity.Set("last-modified", LastModified.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture));
            entity.Set("file-size", Data.Length.ToString());
            return entity;
        }
    }

    public class VersionRecord
    {
        public int Number;
        public Dictionary<string, List<string>> Fields;
        public Dictionary<string, byte[]> Storage;
    }

    public class EntityRecord
    {
        public int Id;
        public string Type;
        public Dictionary<string, List<string>> Fields = new Dictionary<string, List<string>>();
        public Dictionary<string, byte[]> Storage = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public List<AttachmentRecord> Attachments = new List<AttachmentRecord>();
        public List<VersionRecord> Versions = new List<VersionRecord>();
        public List<AuditRecord> Audits = new List<AuditRecord>();
        public string LockedBy;
        public CollectionStore Collection;
        /// <summary>The state before the current check-out, restored by an undo.</summary>
        public VersionRecord BeforeCheckOut;
        /// <summary>Collections of the entity's own children, by name.</summary>
        public Dictionary<string, CollectionStore> Nested = new Dictionary<string, CollectionStore>(StringComparer.OrdinalIgnoreCase);
        public CollectionStore Children(string name)
        {
            CollectionStore collection;
            if (!Nested.TryGetValue(name, out collection))
            {
                collection = new CollectionStore { Name = name };
                Nested.Add(name, collection);
            }
            return collection;
        }

        public string Get(string name)
        {
            List<string> values;
            return Fields.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        public void Set(string name, string value)
        {
            Fields[name] = new List<string> { value ?? string.Empty };
        }

        public VersionRecord Snapshot(int number)
        {
            return new VersionRecord
            {
                Number = number,
                Fields = Fields.ToDictionary(p => p.Key, p => new List<string>(p.Value)),
                Storage = new Dictionary<string, byte[]>(Storage, StringComparer.OrdinalIgnoreCase)
            };
        }

        public void Restore(VersionRecord version)
        {
            Fields = version.Fields.ToDictionary(p => p.Key, p => new List<string>(p.Value));
            Storage = new Dictionary<string, byte[]>(version.Storage, StringComparer.OrdinalIgnoreCase);
        }
    }

    public class CollectionStore
    {
        public string Name;
        public SortedDictionary<int, EntityRecord> Entities = new SortedDictionary<int, EntityRecord>();
        /// <summary>Every field name an entity of the collection has had: each entity is answered with all of them.</summary>
        public List<string> FieldNames = new List<string>();
        public int NextId = 1;

        public void Learn(IEnumerable<string> names)
        {
            FieldNames.AddRange(names.Where(n => !FieldNames.Contains(n)).ToList());
        }
    }

    public class EventLogRecord
    {
        public int Id;
        public string User;
        public DateTime Time;
        public string TemplateName;
        public List<string> ActionParams = new List<string>();
        public List<string> ContextParams = new List<string>();
        public List<string> DescriptionParams = new List<string>();
    }

    public class ProjectStore
    {
        public string Domain;
        public string Name;
        /// <summary>Extension name to display name.</summary>
        public Dictionary<string, string> Extensions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, CollectionStore> Collections = new Dictionary<string, CollectionStore>(StringComparer.OrdinalIgnoreCase);
        public List<EventLogRecord> EventLogs = new List<EventLogRecord>();

        public CollectionStore Collection(string name)
        {
            CollectionStore collection;
            if (!Collections.TryGetValue(name, out collection))
            {
                collection = new CollectionStore { Name = name };
                Collections.Add(name, collection);
            }
            return collection;
        }
    }

    public class HostEventRecord
    {
        public string Project;
        public string Command;
        public Dictionary<string, string> Inputs;
    }

    /// <summary>
    /// Everything the stand-in knows. Callers hold the lock on the store while they use it.
    /// </summary>
    public class Store
    {
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        public Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>(StringComparer.OrdinalIgnoreCase);
        public List<ProjectStore> Projects = new List<ProjectStore>();
        public Dictionary<string, string> SiteParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> RevokedTokens = new HashSet<string>();
        public HashSet<string> OpenSessions = new HashSet<string>();
        public List<HostEventRecord> HostEvents = new List<HostEventRecord>();
        /// <summary>Execution items waiting for a host, by host unique id.</summary>
        public Dictionary<string, Queue<string>> ExecutionItems = new Dictionary<string, Queue<string>>(StringComparer.OrdinalIgnoreCase);
        public List<string> RequestLog = new List<string>();
        public string ServerVersion = "1.0";
        public string LogLevel = "INFO";
        public bool MockStatus;
        /// <summary>The header an external login names its user in.</summary>
        public string ExternalUserHeader = "X-External-User";
        public int NextAttachmentId = 1;
        public int NextEventLogId = 1;

        public Store()
        {
            SiteParams["PC_LIMITED_PROJECTS"] = string.Empty;
            SiteParams["USE_LOCAL_HELP"] = "N";
        }

        public void AddUser(string name, string password, bool readOnly = false)
        {
            Users[name] = new UserRecord { Name = name, Password = password, ReadOnly = readOnly };
        }

        /// <summary>
        /// Adds a project; each extension is "NAME" or "NAME=Display name".
        /// </summary>
        public ProjectStore AddProject(string domain, string name, params string[] extensions)
        {
            ProjectStore project = new ProjectStore { Domain = domain, Name = name };
            foreach (string extension in extensions.Where(e => !string.IsNullOrEmpty(e)))
            {
                string[] parts = extension.Split(new[] { '=' }, 2);
                project.Extensions[parts[0]] = parts.Length > 1 ? parts[1] : parts[0];
            }
            Projects.Add(project);
            // The project's lab properties, as the server keeps them for every project.
            CollectionStore properties = project.Collection("project-properties");
            EntityRecord record = new EntityRecord { Id = properties.NextId++, Type = "project-property", Collection = properties };
            record.Set("id", record.Id.ToString());
            record.Set("domain", domain);
            record.Set("project-name", name);
            record.Set("state", "1");
            record.Set("project-uid", Guid.NewGuid().ToString());
            properties.Entities.Add(record.Id, record);
            return project;
        }

        public ProjectStore FindProject(string domain, string name)
        {
            return Projects.FirstOrDefault(p => string.Equals(p.Domain, domain, StringComparison.OrdinalIgnoreCase)
                                                && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Reads the Users, Projects and SiteParams settings: "user:password[:viewer];..",
        /// "DOMAIN/PROJECT[:EXT[=Display],EXT2];.." and "NAME=VALUE;..".
        /// </summary>
        public void Configure(string users, string projects, string siteParams)
        {
            foreach (string user in Split(users))
            {
                string[] parts = user.Split(':');
                AddUser(parts[0], parts.Length > 1 ? parts[1] : string.Empty, parts.Length > 2 && parts[2] == "viewer");
            }
            foreach (string project in Split(projects))
            {
                string[] nameAndExtensions = project.Split(new[] { ':' }, 2);
                string[] domainAndName = nameAndExtensions[0].Split('/');
                AddProject(domainAndName[0], domainAndName[1], nameAndExtensions.Length > 1 ? nameAndExtensions[1].Split(',') : new string[0]);
            }
            foreach (string param in Split(siteParams))
            {
                string[] parts = param.Split(new[] { '=' }, 2);
                SiteParams[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
            }
        }

        private static IEnumerable<string> Split(string list)
        {
            return (list ?? string.Empty).Split(';').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        #region Queries

        /// <summary>
        /// Whether an entity matches a query such as "{name['*abc*'];id[1 or 2];date[>='x' AND &lt;='y']}":
        /// every field condition must hold; a condition holds when one of its "or" alternatives
        /// does; an alternative holds when all its "AND" terms do.
        /// </summary>
        public static bool Matches(EntityRecord entity, string query)
        {
            if (string.IsNullOrWhiteSpace(query))
            {
                return true;
            }
            string body = query.Trim();
            if (body.StartsWith("{") && body.EndsWith("}"))
            {
                body = body.Substring(1, body.Length - 2);
            }

            foreach (string condition in SplitOutside(body, ";"))
            {
                if (condition.Trim().Length == 0)
                {
                    continue;
                }
                int open = condition.IndexOf('[');
                int close = condition.LastIndexOf(']');
                if (open <= 0 || close < open)
                {
                    throw new FormatException("Bad query condition: " + condition);
                }
                string field = condition.Substring(0, open).Trim();
                string expression = condition.Substring(open + 1, close - open - 1);
                List<string> values;
                entity.Fields.TryGetValue(field, out values);
                string value = values != null && values.Count > 0 ? string.Join(";", values) : string.Empty;

                bool any = SplitOutside(expression, " or ")
                    .Any(alternative => SplitOutside(alternative, " AND ").All(term => TermHolds(value, term.Trim())));
                if (!any)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool TermHolds(string value, string term)
        {
            bool negate = false;
            if (term.StartsWith("not ", StringComparison.OrdinalIgnoreCase))
            {
                negate = true;
                term = term.Substring(4).Trim();
            }

            string op = "=";
            foreach (string candidate in new[] { ">=", "<=", "<>", ">", "<", "=" })
            {
                if (term.StartsWith(candidate))
                {
                    op = candidate;
                    term = term.Substring(candidate.Length).Trim();
                    break;
                }
            }
            // An unquoted None stands for an empty value (a field with nothing in it).
            string expected = term == "None" ? string.Empty : Unquote(term);

            bool holds;
            if (op == "=" || op == "<>")
            {
                bool equal = expected.Contains("*")
                    ? Regex.IsMatch(value, "^" + Regex.Escape(expected).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline)
                    : Compare(value, expected) == 0;
                holds = op == "=" ? equal : !equal;
            }
            else
            {
                // An empty field is neither before nor after anything.
                int comparison = Compare(value, expected);
                holds = value.Length > 0 && (op == ">=" ? comparison >= 0 : op == "<=" ? comparison <= 0 : op == ">" ? comparison > 0 : comparison < 0);
            }
            return negate ? !holds : holds;
        }

        private static string Unquote(string term)
        {
            if (term.Length >= 2 && (term[0] == '\'' || term[0] == '"') && term[term.Length - 1] == term[0])
            {
                return term.Substring(1, term.Length - 2);
            }
            return term;
        }

        /// <summary>
        /// Numbers compare as numbers, everything else as text without case (dates in
        /// "yyyy-MM-dd HH:mm:ss" sort as text).
        /// </summary>
        public static int Compare(string a, string b)
        {
            double x, y;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                return x.CompareTo(y);
            }
            return string.Compare(a ?? string.Empty, b ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Splits at a separator that is outside quotes and brackets.
        /// </summary>
        public static List<string> SplitOutside(string text, string separator)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            char quote = '\0';
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[' || c == '{')
                {
                    depth++;
                }
                else if (c == ']' || c == '}')
                {
                    depth--;
                }
                else if (depth == 0 && string.Compare(text, i, separator, 0, separator.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    i += separator.Length - 1;
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        /// <summary>
        /// Orders by "{field[ASC];field2[DESC]}".
        /// </summary>
        public static IEnumerable<EntityRecord> Order(IEnumerable<EntityRecord> entities, string orderBy)
        {
            if (string.IsNullOrWhiteSpace(orderBy))
            {
                return entities;
            }
            string body = orderBy.Trim().TrimStart('{').TrimEnd('}');
            IOrderedEnumerable<EntityRecord> ordered = null;
            foreach (string part in SplitOutside(body, ";").Where(p => p.Trim().Length > 0))
            {
                int open = part.IndexOf('[');
                string field = (open > 0 ? part.Substring(0, open) : part).Trim();
                bool descending = open > 0 && part.Substring(open).IndexOf("DESC", StringComparison.OrdinalIgnoreCase) >= 0;
                Comparer<string> comparer = Comparer<string>.Create(Compare);
                Func<EntityRecord, string> key = e => e.Get(field);
                ordered = ordered == null
                    ? (descending ? entities.OrderByDescending(key, comparer) : entities.OrderBy(key, comparer))
                    : (descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
            }
            return ordered ?? entities;
        }

        #endregion
    }
}
