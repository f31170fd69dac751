using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// Base of every summary: it counts the reasons of one summary type, purpose and filter and
    /// renders them through its main, sub and bullet messages. The first reason added initializes
    /// the summary; every reason is checked and then folded in by UpdateSummaryWithReason.
    /// </summary>
    public abstract class SummaryReason
    {
        private ReasonType _reasonType = ReasonType.General;

        protected SummaryReason(Delegate translator)
        {
            MdGetLogicalRepresentationForPhysicalFilter = translator;
        }

        /// <summary>
        /// The filter translator handed to the messages that show a "Filter" value.
        /// </summary>
        protected Delegate MdGetLogicalRepresentationForPhysicalFilter { get; private set; }

        /// <summary>
        /// True once a reason has been added.
        /// </summary>
        public bool Initialized { get; private set; }

        public abstract ReasonMessage MainMessage { get; }

        public abstract ReasonMessage SubMessage { get; }

        public abstract ReasonMessage BulletMessages { get; }

        /// <summary>
        /// Unless overridden, the type of the reasons counted.
        /// </summary>
        public virtual ReasonType ReasonType
        {
            get { return _reasonType; }
        }

        public virtual ErrorLevel GetErrorLevel()
        {
            return ErrorLevel.Error;
        }

        public void AddReasonToCount(BaseReason reason)
        {
            AssertAddedReasonTypeIsCorrect(reason);
            if (!Initialized)
            {
                InitializeSummaryReasonIfNeeded();
                _reasonType = reason.ReasonType;
                Initialized = true;
            }
            UpdateSummaryWithReason(reason);
        }

        /// <summary>
        /// Throws unless the reason is summarized by this summary type.
        /// </summary>
        public virtual void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
            if (reason.SummaryReasonType() != GetType())
            {
                throw new ArgumentException(string.Format("{0} is not summarized by {1}", reason.GetType(), GetType()), "reason");
            }
        }

        public virtual void InitializeSummaryReasonIfNeeded()
        {
        }

        public virtual void UpdateSummaryWithReason(BaseReason reason)
        {
        }

        /// <summary>
        /// Empty or null entries count as zero, so ("2", null, "3") gives "5".
        /// </summary>
        protected string SumNumbersReturnString(params string[] numbersAsStrings)
        {
            int sum = 0;
            foreach (string anumber in numbersAsStrings)
                if (!String.IsNullOrEmpty(anumber))
                    sum += Convert.ToInt32(anumber);
            return sum.ToString();
        }
    }
}
