/*
 * Looks up project-properties records through the shared EntityBL filter mechanism: each lookup
 * puts field/value pairs in a NameValueCollection, wraps it in a Filter and passes it to the base
 * Get or GetUnique. The name lookup and GetAllActive add the Active state to the query, but the
 * UID lookups do not, so Get(puid) and GetByPUIDs can return projects in any state. GetCurrent
 * resolves the project from the caller's AppContext domain and project name. GetLabProject does
 * not query this resource at all; it builds a Project from IProjectInfoBL data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System.Web;
using IXVEVO.PC.Rest.Serializers;

namespace IXVEVO.PC.BL.QC.Projects
{
    public class ProjectBL : EntityBL<IProject, Project>, IProjectBL
    {
        public ProjectBL()
            : base("project-properties")
        { }

        /// <summary>
        /// Matches domain and project name among Active projects only, the same state that
        /// GetAllActive filters on.
        /// </summary>
        public IProject Get(String domain, string project)
        {
            NameValueCollection query = new NameValueCollection(3);
            query.Add("domain", domain);
            query.Add("project-name", project);
            // The state goes into the query as the enum's integer value in string form, not as its
            // name.
            query.Add("state", ((int)ProjectState.Active).ToString());

            Filter queryFilter = new Filter
            {
                Query = query
            };

            return GetUnique(queryFilter, false, "");
        }

        public IProject Get(string puid)
        {
            NameValueCollection query = new NameValueCollection(1);
            query.Add("project-uid", puid);
            Filter queryFilter = new Filter
            {
                Query = query
            };

            return GetUnique(queryFilter, false, "");
        }

        public System.Collections.Generic.IList<IProject> GetByPUIDs(System.Collections.Generic.IEnumerable<string> puids)
        {
            // BuildOrQuery turns the UID list into a single query that matches any of the values.
            // Because ToList is called on puids, a null sequence throws here before any request is
            // made.
            Filter queryFilter = new Filter
            {
                Query = Filter.BuildOrQuery("project-uid", puids.ToList())
            };

            return Get(queryFilter, false, "");
        }

        public IList<IProject> GetAllActive()
        {
            NameValueCollection query = new NameValueCollection(1);
            query.Add("state", ((int)ProjectState.Active).ToString());

            var queryFilter = new Filter
            {
                Query = query
            };

            return Get(queryFilter, false, "");
        }

        public IProject GetCurrent()
        {
            var appContext = AppContext.Current;

            // The result depends on the domain and project bound to the current AppContext.
            // Because Get(domain, project) filters on Active, an inactive current project is not
            // found by this call.
            return Get(appContext.Domain, appContext.Project);
        }

        public bool IsVersioningEnabled()
        {
            IInfo result = BLRegistry.Resolve<IInfo>();
            Execute("isversioningenabled", null, result);

            // The 'isversioningenabled' command fills result.Data with a boolean in text form, and
            // FromQCBool converts that text to a bool.
            return SerializaitonHelper.FromQCBool(result.Data);
        }

        public IProject GetLabProject()
        {
            IProjectInfo info = null;
            var projectInfoBl = BLRegistry.Resolve<IProjectInfoBL>();
            info = projectInfoBl.GetLabProjectInfo();
            // Only the name and UID come from the lab project info, while the domain comes from
            // the current AppContext. If GetLabProjectInfo returns null, this line throws.
            return new Project() { Name=info.Name, Domain=AppContext.Current.Domain, UniqueID=info.ProjectUid };
        }
    }
}
