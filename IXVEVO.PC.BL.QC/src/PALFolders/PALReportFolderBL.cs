/*
 * Reads PAL report folders from "pal-report-folders". It lists the child folders of a folder, and
 * it lists child reports under the same parent id by passing the "pal-reports" resource name to
 * GetChildren.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.PALFolders;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.QC.PAL;

namespace IXVEVO.PC.BL.QC.PALFolders
{
    public class PALReportFolderBL : EntityBL<IPALReportFolder, PALReportFolder>, IPALReportFolderBL
    {
        public PALReportFolderBL() : base("pal-report-folders")
        {
        }

        public IList<IPALReportFolder> GetChildFolders(int id)
        {
            return GetChildren<IPALReportFolder, PALReportFolder>(id);
        }

        public IList<IPALReport> GetChildReports(int id)
        {
            return GetChildren<IPALReport, PALReport>(id, "pal-reports");
        }
    }
}
