using IXVEVO.PC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// A downloaded script has no content (its .usr file is missing); ScriptIds names the scripts.
    /// </summary>
    [Serializable]
    public class ScriptMissingContentException : PCException
    {
        public ScriptMissingContentException(string message, IList<int> scriptIds)
            : base(message)
        {
            ScriptIds = scriptIds;
        }

        protected ScriptMissingContentException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public IList<int> ScriptIds { get; private set; }
    }
}
