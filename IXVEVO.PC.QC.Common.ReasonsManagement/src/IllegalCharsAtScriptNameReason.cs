/*
 * Fail reason for a script name with illegal characters, holding both as strings, classed as a
 * linked-entity reason and summarised by IllegalCharsAtScriptNameSummaryReason.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class IllegalCharsAtScriptNameReason : FailReason
    {
        public string ScriptName { get; set; }
        public string IllegalChars { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            // The cast makes overload resolution pick the visitor's FailReason overload.
            return visitor.Visit((FailReason)this);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override System.Type SummaryReasonType()
        {
            return typeof(IllegalCharsAtScriptNameSummaryReason);
        }
    }
}
