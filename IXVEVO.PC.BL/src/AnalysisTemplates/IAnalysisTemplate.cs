/*
 * Defines the resource type name and fixed zip file name for analysis templates, and the template
 * contract: a string payload plus file metadata.
 */
using System;
using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.AnalysisTemplates
{
    public static class AnalysisTemplateConsts
    {
        public const String RESOURCE_TYPE_VALUE = "Analysis Template";
        public const String AnalysisTemplateFixedFileName = "AT.zip";       
    }

    public interface IAnalysisTemplate : IResource
    {
        string ResourceData { get; set; }        
        IAnalysisTemplateFileInfo AnalysisTemplateFileInfo { get; set; }
    }
}
