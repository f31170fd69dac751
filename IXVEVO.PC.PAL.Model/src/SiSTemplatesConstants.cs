/*
 * Fixed archive file name, description text and folder name for the SiS templates.
 */
using System;

namespace IXVEVO.PC.PAL.Model
{
    public class SiSTemplatesConstants
    {
        public const String SIS_TEMPLATES_ZIP_FILENAME = "SiSTemplates.zip";
        public const String SIS_TEMPLATES_ZIP_DESCRIPTION = "SiS Templates Archive";
        public const String SIS_TEMPLATES_FOLDER = "SiSTemplates";

    }
}
