/*
 * Serializable PAL exception for errors in handling SiS template zip files, with or without a
 * message.
 */
using System;
using IXVEVO.PC.PAL.Model.Exceptions;

namespace IXVEVO.PC.PAL.Model
{
    [Serializable]
    public class SiSTemplateZipHandlingException : PALException
    {
        public SiSTemplateZipHandlingException() { }
        public SiSTemplateZipHandlingException(string message) : base(message) { }
    }
}
