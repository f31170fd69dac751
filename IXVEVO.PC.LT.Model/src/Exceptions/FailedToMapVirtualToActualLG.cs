/*
 * A PCException subtype with no state of its own, offering the usual message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToMapVirtualToActualLG : PCException
    {
        public FailedToMapVirtualToActualLG()
        { }

        public FailedToMapVirtualToActualLG(string message)
            : base(message)
        { }

        public FailedToMapVirtualToActualLG(string message, Exception inner)
            : base(message, inner)
        { }

        protected FailedToMapVirtualToActualLG(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
