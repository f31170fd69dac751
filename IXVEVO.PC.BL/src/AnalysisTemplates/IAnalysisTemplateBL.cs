/*
 * Extends the generic resource business logic with moving an analysis template file between a
 * local path and the resource with the given id.
 */
using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.AnalysisTemplates
{
    /// <summary>
    /// analysis template business logic
    /// </summary>
    public interface IAnalysisTemplateBL : IResourceBL<IAnalysisTemplate>
    {
        void UploadAnalysisTemplate(int resourceId, string localFilePathToUpload);      
        int DownloadAnalysisTemplate(int resourceId, string localPathToDownloadTo);        
    }
}
