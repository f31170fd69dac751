namespace IXVEVO.PC.BL.QC.AnalysisTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using IXVEVO.LT.Logger;
    using IXVEVO.PC.BL.AnalysisTemplates;
    using IXVEVO.PC.BL.QC.Api;
    using IXVEVO.PC.Platform.Common;

    using IXVEVO.PC.BL.QC.Resources;


    /// <summary>
    /// Implementation of business logic for analysis template service
    /// </summary>
    public class AnalysisTemplateBL : ResourceBL<IAnalysisTemplate, AnalysisTemplate>, IAnalysisTemplateBL
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AnalysisTemplateBL));
        
        /// <summary>
        /// overriden to get a list of headers plus the resource inline data
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override IList<IAnalysisTemplate> GetHeaders(DateRange filter)
        {
            // Asks for the blob field too, so headers already carry the template data and no
            // per-item fetch is needed.
            IList<string> fields = new List<string>
                                       {
                                           IdResource.Id,
                                           Resource.FIELD_NAME, Resource.FIELD_DESCRIPTION, Resource.LAST_MODIFIED,
                                           Resource.CREATED_BY, Resource.LOCATION_TYPE, Resource.PARENT_ID, 
										   Resource.VC_VERSION_NUMBER, Resource.VC_USER_NAME, Resource.VC_STATUS,
                                           Resource.FIELD_TYPE,AnalysisTemplate.FIELD_DATA
                                       };
            // The quotes make the server compare against the whole value, which holds a space.
            NameValueCollection query = new NameValueCollection{{Resource.FIELD_TYPE, string.Format("\"{0}\"", AnalysisTemplate.ResourceTypeValue)}};

            // Filters by the last-modified field within the given date range.
            return GetHeaders(filter, fields, Resource.LAST_MODIFIED, query);
        }		

        /// <summary>
        /// Download analysis to local path
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="localPathToDownloadTo"></param>
        /// <returns>the analysis template downloaded</returns>
        public int DownloadAnalysisTemplate(int resourceId, string localPathToDownloadTo)
        {
            return _proxy.DownloadResourceFile(resourceId, localPathToDownloadTo);
        }

		/// <summary>
		/// upload the AT which located in the local folder
		/// </summary>
		/// <param name="resourceId">id of the resource to upload to</param>
		/// <param name="localFilePathToUpload">path to AT.zip</param>
		public void UploadAnalysisTemplate(int resourceId, string localFilePathToUpload)
		{
            _logger.Entry("UploadAnalysisTemplate");

		    string sFullSrcPath;
		    try
		    {

		        if (!File.Exists(localFilePathToUpload))
		        {
		            throw new ApplicationException(
		                string.Format("UploadAnalysisTemplate - File not exists: {0}", localFilePathToUpload));
		        }

		        string sFileNameSrc = Path.GetFileName(localFilePathToUpload);
		        // Only the exact, case-sensitive name "AT.zip" is uploaded in place; anything else
		        // is copied to that name first.
		        if (sFileNameSrc == "AT.zip")
		        {
		            sFullSrcPath = localFilePathToUpload;
		        }
		        else
		        {
		            string sFolderSrc = Path.GetDirectoryName(localFilePathToUpload);
		            // GetDirectoryName returns null for a root path, which leaves no place to
		            // create the copy.
		            if (sFolderSrc == null)
		            {
		                throw new ApplicationException(
		                    string.Format("UploadAnalysisTemplate - Folder Path not found: {0}", localFilePathToUpload));
		            }
		            sFullSrcPath = Path.Combine(sFolderSrc, "AT.zip");
		            // The source is copied aside first: where names ignore letter case, a source
		            // such as "at.zip" is the AT.zip deleted below.
		            string sTempPath = sFullSrcPath + ".tmp";
		            File.Copy(localFilePathToUpload, sTempPath, true);
		            if (File.Exists(sFullSrcPath))
		            {
		                // Any earlier AT.zip next to the source is overwritten, because File.Move
		                // would throw.
		                File.Delete(sFullSrcPath);
		            }
		            File.Move(sTempPath, sFullSrcPath);
		            // Checks that the copy really exists before uploading it.
		            if (!File.Exists(sFullSrcPath))
		            {
		                throw new ApplicationException(
		                    string.Format("UploadAnalysisTemplate - Failed to create AT.zip fixed name: {0}",
		                                  sFullSrcPath));
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        // Errors are logged and rethrown unchanged, so callers see the original exception.
		        _logger.Error("Fail to rename uploaded template to const fileName AT.zip", ex);
		        throw;
		    }




            _logger.Info(string.Format("Uploading: {0}", sFullSrcPath));

            // The copy made under the fixed name is not deleted after upload and stays beside the
            // source file.
            _proxy.UploadResourceFile(resourceId, sFullSrcPath);

            _logger.Exit("UploadAnalysisTemplate");
		}

        /// <summary>
        /// Upload analysis template to ALM
        /// </summary>
        /// <param name="resourceId">id of the resource to upload to</param>
        /// <param name="localFilePathToUpload">path to upload</param>
        public void UploadAnalysisTemplateRaw(int resourceId, string localFilePathToUpload)
        {
            // Uploads the file under its own name, without the copy to AT.zip.
            _logger.Info(string.Format("Uploading: {0}", localFilePathToUpload));

            _proxy.UploadResourceFile(resourceId, localFilePathToUpload);
        }
    }
}
