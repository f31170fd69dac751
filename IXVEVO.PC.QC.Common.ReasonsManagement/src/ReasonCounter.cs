/*
 * Groups reasons into summary objects keyed by the reason's summary type, purpose and filter, so
 * reasons that share all three feed one SummaryReason. The first reason for a key builds that
 * summary by reflection, handing it the translator delegate the counter was given, and later
 * reasons with the same key reuse it. Results are read back per ReasonType.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    internal partial class ReasonCounter
    {
        /// <summary>
        /// As a struct, its default equality compares all three values, so two reasons share a
        /// bucket only when type, purpose and filter string all match.
        /// </summary>
        private struct ReasonTypePurposeFilter
        {
            public ReasonTypePurposeFilter(Type reasonType, string purpose, string filterString)
                : this()
            {
                ReasonType = reasonType;
                Purpose = purpose;
                FilterString = filterString;
            }

            public Type ReasonType { get; private set; }
            public string Purpose { get; private set; }
            public string FilterString { get; private set; }
        }

        private readonly Dictionary<ReasonTypePurposeFilter, SummaryReason> _summaryReasons;
        private readonly Delegate _dGetLogicalRepresentationForPhysicalFilter;

        public ReasonCounter(Delegate getLogicalRepresentationForPhysicalFilter)
        {
            _dGetLogicalRepresentationForPhysicalFilter = getLogicalRepresentationForPhysicalFilter;
            _summaryReasons = new Dictionary<ReasonTypePurposeFilter, SummaryReason>();
        }

        public void AddReasonToCount(BaseReason reason, string demandKey)
        {
            // A null summary type means the reason is not counted at all.
            var reasonType = reason.SummaryReasonType();
            if (reasonType == null)
                return;

            // Reasons without the interface fall back to the BaseReason defaults, so they share
            // one bucket per summary type.
            var filter = 
                reason is IReasonWithDemandIDPurposeAndFilter ? (reason as IReasonWithDemandIDPurposeAndFilter).Filter : BaseReason.DefaultFilter;
            var purpose = 
                reason is IReasonWithDemandIDPurposeAndFilter ? (reason as IReasonWithDemandIDPurposeAndFilter).Purpose : BaseReason.DefaultPurpose; 
            
            var reasonTypePurposeFilter = new ReasonTypePurposeFilter(reasonType, purpose, filter);

            if (!_summaryReasons.ContainsKey(reasonTypePurposeFilter))
            {
                // The summary type needs a public constructor taking a single Delegate, or
                // GetConstructor returns null and the call fails.
                _summaryReasons.Add(reasonTypePurposeFilter, (SummaryReason)reasonType.GetConstructor(new[] { typeof(Delegate) }).Invoke(new object[] { _dGetLogicalRepresentationForPhysicalFilter }));
            }

            _summaryReasons[reasonTypePurposeFilter].AddReasonToCount(reason);
        }

        public void AddReasonsToCount(BaseReasonList reasons, string demandKey)
        {
            foreach (var baseReason in reasons)
            {
                AddReasonToCount(baseReason, demandKey);
            }
        }

        public List<SummaryReason> GetSummaryReasonsByType(ReasonType reasonType)
        {
            var reasons = new List<SummaryReason>();

            foreach (var summaryReason in _summaryReasons.Values)
            {
                // Summaries that never became initialized are left out even though their key
                // exists.
                if (summaryReason.Initialized && summaryReason.ReasonType == reasonType)
                    reasons.Add(summaryReason);
            }

            return reasons;
        }
    }
}
