/*
 * Turns an exception chain into serializable copies. Build recurses down InnerException and makes
 * one SubstitutionException per level, keeping each original's type name, message and stack trace
 * as strings. GetObjectData and the serialization constructor round-trip the two extra fields
 * under matching keys.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.ServiceModel.Errors
{
    /// <summary>
    /// Stands for an exception that can not be serialized: it keeps the original type name,
    /// message and stack trace, and its inner chain is substituted the same way.
    /// </summary>
    [Serializable]
    public class SubstitutionException : Exception
    {
        private readonly string _originalStackTrace;

        /// <summary>
        /// stackTrace may be null, and the StackTrace property then falls back to the base value.
        /// </summary>
        public SubstitutionException(string originalTypeName, string message, string stackTrace, Exception inner)
            : base(message, inner)
        {
            OriginalTypeName = originalTypeName;
            _originalStackTrace = stackTrace;
        }

        protected SubstitutionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            OriginalTypeName = info.GetString("OriginalTypeName");
            _originalStackTrace = info.GetString("OriginalStackTrace");
        }

        public string OriginalTypeName { get; private set; }

        public override string StackTrace
        {
            // An original that was never thrown has a null StackTrace. A substitute of new
            // Exception("x") therefore shows base.StackTrace, which is where the substitute itself
            // was thrown, if it ever was.
            get { return _originalStackTrace ?? base.StackTrace; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // These key names must match the ones read in the serialization constructor.
            info.AddValue("OriginalTypeName", OriginalTypeName);
            info.AddValue("OriginalStackTrace", _originalStackTrace);
        }

        public static Exception Build(Exception error)
        {
            // A null inner ends the recursion. For example, A wrapping B gives Sub(A) wrapping
            // Sub(B) wrapping null.
            if (error == null)
                return null;
            return new SubstitutionException(error.GetType().FullName, error.Message, error.StackTrace,
                                             Build(error.InnerException));
        }
    }
}
