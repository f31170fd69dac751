/*
 * Describes an uploaded template file; its size and upload date are kept as strings.
 */
namespace IXVEVO.PC.BL.AnalysisTemplates
{
    public interface IAnalysisTemplateFileInfo
    {
        string Name { get; set; }

        string FileSize { get; set; }

        string UploadedBy { get; set; }

        string UploadedDate { get; set; }
    }
}
