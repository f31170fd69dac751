/*
 * Holds an analysis template file's name, size, uploader and upload date as plain strings. It
 * converts them to and from text through Helper's CLOB serialization, always using the concrete
 * AnalysisTemplateFileInfo type.
 */
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
namespace IXVEVO.PC.BL.AnalysisTemplates
{
	public class AnalysisTemplateFileInfo : IAnalysisTemplateFileInfo
	{
		public string Name { get; set; }
		public string FileSize { get; set; }
		public string UploadedBy { get; set; }
		public string UploadedDate { get; set; }

		public static string Serialize(IAnalysisTemplateFileInfo fileStorageInfo)
		{
			return Helper.SerialzeToCLOB<AnalysisTemplateFileInfo>(fileStorageInfo);
		}

		public static IAnalysisTemplateFileInfo DeSerialize(string fileStorageXmlInfo)
		{
			return Helper.DeSerializeFromCLOB<AnalysisTemplateFileInfo>(fileStorageXmlInfo);
		}

		/// <summary>
		/// Builds a new concrete instance from any implementation by copying the four string
		/// properties. Strings are immutable, so the copy shares no mutable state with its source.
		/// </summary>
		public static AnalysisTemplateFileInfo Clone(IAnalysisTemplateFileInfo fileStorageInfo)
		{
			return new AnalysisTemplateFileInfo() { FileSize = fileStorageInfo.FileSize, Name = fileStorageInfo.Name, UploadedBy = fileStorageInfo.UploadedBy, UploadedDate = fileStorageInfo.UploadedDate };
		}
	}
}

namespace IXVEVO.PC.BL.AnalysisTemplates
{
	public interface IAnalysisTemplateFileInfo
	{
		string FileSize { get; set; }
		string Name { get; set; }
		string UploadedBy { get; set; }
		string UploadedDate { get; set; }
	}
}
