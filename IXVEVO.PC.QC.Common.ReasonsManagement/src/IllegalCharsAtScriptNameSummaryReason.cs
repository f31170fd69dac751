using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// Summary for scripts whose names hold illegal characters: a fixed message listing the
    /// characters a script name may not contain.
    /// </summary>
    public class IllegalCharsAtScriptNameSummaryReason : SummaryReason
    {
        public IllegalCharsAtScriptNameSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.IllegalCharsAtScriptName); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }
    }
}
