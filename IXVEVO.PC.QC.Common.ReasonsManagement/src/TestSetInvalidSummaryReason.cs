/*
 * Collects invalid test sets from TestSetInvalidReason entries and reports them in a single main
 * message, with no sub or bullet text. Each entry keeps the set's ID and name. MainMessage lists
 * the entries sorted by ID, each shown as a link plus its ID and separated by commas, inside a
 * summary template. InitializeSummaryReasonIfNeeded clears the set between rounds, and
 * UpdateSummaryWithReason adds one entry per matching reason and ignores other types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXVEVO.PC.QC.Common;
using IXVEVO.PC.QC.Common.ReasonsManagement;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class TestSetInvalidSummaryReason : SummaryReason
    {
        private class TestSetInvalidReasonDataHolder : ITestSetInvalidReasonDataHolder
        {
            #region Equals & GetHashCode Methods
            /// <summary>
            /// Two holders are equal when both ID and name match. The hash uses only the ID, which
            /// stays consistent because equal holders share an ID; two reasons with the same ID but
            /// different names are both kept.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                if (!(obj is TestSetInvalidReasonDataHolder))
                {
                    throw new ArgumentException("obj is not TestSetInvalidReasonDataHolder");
                }

                TestSetInvalidReasonDataHolder testSetInvalidReasonDataHolder = (TestSetInvalidReasonDataHolder)obj;
                return string.Equals(TestSetId, testSetInvalidReasonDataHolder.TestSetId) && string.Equals(TestSetName, testSetInvalidReasonDataHolder.TestSetName);
            }

            public override int GetHashCode()
            {
                return new { TestSetId }.GetHashCode();
            }
            #endregion

            #region ITestSetInvalidReasonDataHolder Implementation

            public string TestSetId { get; set; }
            public string TestSetName { get; set; }

            #endregion
        }

        #region constants
        /// <summary>
        /// Filled with {0} as the type, {1} as the ID and {2} as the display name. For ID 42 named
        /// Smoke, this gives an anchor whose href is ITestSet:42 and whose text is Smoke.
        /// </summary>
        private const string TEST_SET_LINK_PARAM = "<a href=\"{0}:{1}\">{2}</a>";
        #endregion

        #region Fields
        HashSet<ITestSetInvalidReasonDataHolder> _failReasons = new HashSet<ITestSetInvalidReasonDataHolder>();
        #endregion

        #region Constructor
        public TestSetInvalidSummaryReason(Delegate translator) : base(translator)
        {
        }
        #endregion

        #region Getters
        public override ReasonMessage MainMessage
        {
            get
            {
                StringBuilder testSetMessage = new StringBuilder();
                string separator = string.Empty;
                // IDs are sorted as strings, not numbers, so "10" comes before "9".
                foreach (ITestSetInvalidReasonDataHolder failInstance in _failReasons.OrderBy(r => r.TestSetId))
                {
                    string testSetLink = String.Format(TEST_SET_LINK_PARAM, "ITestSet", failInstance.TestSetId, failInstance.TestSetName);
                    // The separator is empty for the first item and Strings.CommaWithSpace after
                    // that, so the list never starts with a separator. An empty set fills the
                    // summary template with an empty string.
                    testSetMessage.AppendFormat(Messages.TestSetsAreInvalidIndividualMessage, separator, testSetLink, failInstance.TestSetId);
                    separator = Strings.CommaWithSpace;
                }

                return new ReasonMessage(String.Format(Messages.TestSetsAreInvalidSummaryMessage, testSetMessage.ToString()), new List<string>(), null, false, false);
            }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Left empty, so no reason type is rejected here.
        /// </summary>
        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
            _failReasons.Clear();
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            if (reason is TestSetInvalidReason)
            {
                var testSetInvalidReason = (TestSetInvalidReason)reason;

                _failReasons.Add(new TestSetInvalidReasonDataHolder
                {
                    TestSetId = testSetInvalidReason.TestSetId,
                    TestSetName = testSetInvalidReason.TestSetName
                });
            }
        }
        #endregion
    }
}
