using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Projects;

namespace IXVEVO.PC.BL.QC.Projects
{
	/// <summary>
	/// Entity path is the getLabProjectInfo command, not a plural collection.
	/// </summary>
	internal class ProjectInfoBL : EntityBL<IProjectInfo, ProjectInfo>, IProjectInfoBL
	{
		        

		public ProjectInfoBL()
			: base("getLabProjectInfo")
		{
		}

		public IProjectInfo GetLabProjectInfo()
		{ 
			// Empty filter since the request takes no query parameters.
			Filter filter = new Filter { };
            // Passing empty string for "queryName" as this method serves the following GET request:
            // http{s}://{PC-Server}:8080/PC/get/getLabProjectInfo
            // And not the regular GetUnique request:
            // http{s}://{PC-Server}:8080/PC/get/projectinfos/{projectId}
            string queryName = "";
            return GetUnique(filter, false, queryName);
        }
	}


}
