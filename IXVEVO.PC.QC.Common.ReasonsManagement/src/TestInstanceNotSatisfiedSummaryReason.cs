/*
 * Aggregates TestInstanceNotSatisfiedReason entries into one summary. UpdateSummaryWithReason
 * copies each reason's test name, testing host and test set name into a HashSet, so repeats of the
 * same three values count once, and InitializeSummaryReasonIfNeeded empties the set before a new
 * round. MainMessage reports the set's size. BulletMessages prints one line per entry, sorted by
 * test set and then test name, in a format chosen by _isTestSetLevel, which the most recent
 * matching reason sets. Both messages are built already filled and carry an empty label list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXVEVO.PC.QC.Common.ReasonsManagement;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class TestInstanceNotSatisfiedSummaryReason : SummaryReason
    {
        /// <summary>
        /// Two holders are equal when all three strings match (ordinal, with null equal to null);
        /// the hash uses the same three, so equal holders hash alike.
        /// </summary>
        private class TestInstanceNotSatisfiedReasonDataHolder : ITestInstanceNotSatisfiedReasonDataHolder
        {
            #region Equals & GetHashCode Methods

            public override bool Equals(object obj)
            {
                // Throws rather than returning false for null or a foreign type; the set only ever
                // holds this private type, so its own comparisons never reach these throws.
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                if (!(obj is TestInstanceNotSatisfiedReasonDataHolder))
                {
                    throw new ArgumentException("obj is not TestInstanceNotSatisfiedReasonDataHolder");
                }

                TestInstanceNotSatisfiedReasonDataHolder testInstanceNotSatisfiedReasonDataHolder = (TestInstanceNotSatisfiedReasonDataHolder)obj;
                return string.Equals(TestName, testInstanceNotSatisfiedReasonDataHolder.TestName) && string.Equals(TestingHost, testInstanceNotSatisfiedReasonDataHolder.TestingHost) && string.Equals(TestSetName, testInstanceNotSatisfiedReasonDataHolder.TestSetName);
            }

            public override int GetHashCode()
            {
                return new { TestName, TestingHost, TestSetName }.GetHashCode();
            }

            #endregion

            #region ITestInstanceNotSatisfiedReasonDataHolder Implementation

            public string TestName { get; set; }
            public string TestingHost { get; set; }
            public string TestSetName { get; set; }

            #endregion
        }

        #region Fields

        private HashSet<ITestInstanceNotSatisfiedReasonDataHolder> _failReasons = new HashSet<ITestInstanceNotSatisfiedReasonDataHolder>();
        /// <summary>
        /// True when the latest matching reason had a null or empty TestSetName;
        /// InitializeSummaryReasonIfNeeded leaves it unchanged.
        /// </summary>
        private bool _isTestSetLevel = true; //Assumption: Initialized with value for TSL

        #endregion

        #region Constructor

        public TestInstanceNotSatisfiedSummaryReason(Delegate translator) : base(translator)
        {
        }

        #endregion

        #region Getters

        public override ReasonMessage MainMessage
        {
            // Example: three reasons, two of which share test, host and test set, give a count of
            // 2.
            get { return new ReasonMessage(String.Format(Messages.TestInstanceNotSatisfiedMainReason, _failReasons.Count), new List<string>(), null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get
            {
                StringBuilder message = new StringBuilder();
                // Default string ordering puts a null TestSetName before any non-null one;
                // AppendLine ends every line, the last one included, with a newline.
                foreach (ITestInstanceNotSatisfiedReasonDataHolder instance in _failReasons.OrderBy(r => r.TestSetName).ThenBy(r => r.TestName))
                {
                    // A single flag covers all lines, so when reasons are mixed the last one added
                    // decides the format of every bullet.
                    if (_isTestSetLevel)
                    {
                        message.AppendLine(string.Format(Messages.TestInstanceNotSatisfiedBulletReasonTestSet, instance.TestName, instance.TestingHost));
                    }
                    else
                    {
                        message.AppendLine(string.Format(Messages.TestInstanceNotSatisfiedBulletReasonBVS, instance.TestName, instance.TestSetName, instance.TestingHost));
                    }
                }

                return new ReasonMessage(message.ToString(), new List<string>(), null, false, false);
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Left empty, so any reason type is accepted; the type filter is in
        /// UpdateSummaryWithReason.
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
            // Other reason types are ignored without error.
            if (reason is TestInstanceNotSatisfiedReason)
            {
                var testInstanceNotSatisfiedReason = (TestInstanceNotSatisfiedReason)reason;

                _failReasons.Add(new TestInstanceNotSatisfiedReasonDataHolder
                {
                    TestingHost = testInstanceNotSatisfiedReason.TestingHost,
                    TestName = testInstanceNotSatisfiedReason.TestName,
                    TestSetName = testInstanceNotSatisfiedReason.TestSetName
                });

                // Set even when the set rejected the entry as a duplicate, so it always follows
                // the latest matching reason.
                _isTestSetLevel = string.IsNullOrEmpty(testInstanceNotSatisfiedReason.TestSetName);
            }
        }

        #endregion
    }
}
