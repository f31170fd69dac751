/*
 * Gathers TestTypeToPurposeMismatchFailReason entries into a set that keeps test name, host name,
 * required purposes, host purposes and test set name. Only exact repeats of all five values
 * collapse into one. InitializeSummaryReasonIfNeeded clears the set before a round, and
 * UpdateSummaryWithReason adds matching reasons and records through _isTestSetLevel whether the
 * latest one had a test set name. MainMessage is fixed text. BulletMessages writes one line per
 * entry, ordered by test set and then test name, and the flag picks which of two formats every
 * line uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXVEVO.PC.QC.Common.ReasonsManagement;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    
    public class TestTypeToPurposeMismatchFailSummaryReason : SummaryReason
    {
        /// <summary>
        /// Equality needs all five strings to match, but the hash uses only test, host and test set
        /// names. That subset keeps equal holders hashing alike, while entries that differ only in
        /// purposes remain separate.
        /// </summary>
        private class TestTypeToPurposeMismatchFailReasonDataHolder : ITestTypeToPurposeMismatchFailReasonDataHolder
        {
            #region Equals & GetHashCode Methods
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException("obj");
                }

                if (!(obj is TestTypeToPurposeMismatchFailReasonDataHolder))
                {
                    throw new ArgumentException("obj is not TestTypeToPurposeMismatchFailReasonDataHolder");
                }

                TestTypeToPurposeMismatchFailReasonDataHolder testTypeToPurposeMismatchFailReasonDataHolder = (TestTypeToPurposeMismatchFailReasonDataHolder)obj;
                return string.Equals(TestName, testTypeToPurposeMismatchFailReasonDataHolder.TestName) && string.Equals(HostName, testTypeToPurposeMismatchFailReasonDataHolder.HostName) && string.Equals(RequiredPurposes, testTypeToPurposeMismatchFailReasonDataHolder.RequiredPurposes) && string.Equals(HostPurposes, testTypeToPurposeMismatchFailReasonDataHolder.HostPurposes) && string.Equals(TestSetName, testTypeToPurposeMismatchFailReasonDataHolder.TestSetName);
            }

            public override int GetHashCode()
            {
                return new { TestName, HostName, TestSetName }.GetHashCode();
            }
            #endregion

            #region ITestTypeToPurposeMismatchFailReasonDataHolder Implementation

            public string TestName { get; set; }
            public string RequiredPurposes { get; set; }
            public string HostName { get; set; }
            public string HostPurposes { get; set; }
            public string TestSetName { get; set; }

            #endregion
        }

        #region Fields

        private HashSet<ITestTypeToPurposeMismatchFailReasonDataHolder> _failReasons = new HashSet<ITestTypeToPurposeMismatchFailReasonDataHolder>();
        /// <summary>
        /// True when the latest matching reason had no test set name;
        /// InitializeSummaryReasonIfNeeded does not reset it.
        /// </summary>
        private bool _isTestSetLevel = true; //Assumption: Initialized with value for TSL
        #endregion

        #region Constructor
        public TestTypeToPurposeMismatchFailSummaryReason(Delegate translator) : base(translator)
        {
        }
        #endregion

        #region Getters
        public override ReasonMessage MainMessage
        {
            // The main text is fixed and does not include the number of entries.
            get { return new ReasonMessage(Messages.TestTypeToPurposeMismatchMainReason, new List<string>(), null, false, false); }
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
                // Null test set names sort first, and every line, the last one included, ends with
                // a newline.
                foreach (ITestTypeToPurposeMismatchFailReasonDataHolder failInstance in _failReasons.OrderBy(r => r.TestSetName).ThenBy(r => r.TestName))
                {
                    // One flag applies to all entries, so the last reason added picks the format
                    // for the whole list.
                    if (_isTestSetLevel)
                    {
                        // Lines at test set level pass HostPurposes as the fourth value.
                        message.AppendLine(String.Format(Messages.TestTypeToPurposeMismatchBulletReasonTestSet, failInstance.HostName, failInstance.RequiredPurposes, failInstance.TestName, failInstance.HostPurposes));
                    }
                    else
                    {
                        // Other lines pass TestSetName in that position instead of HostPurposes.
                        message.AppendLine(String.Format(Messages.TestTypeToPurposeMismatchBulletReasonBVS, failInstance.HostName, failInstance.RequiredPurposes, failInstance.TestName, failInstance.TestSetName));
                    }
                }

                return new ReasonMessage(message.ToString(), new List<string>(), null, false, false);
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Left empty, so every reason type passes; filtering happens in UpdateSummaryWithReason.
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
            // Reasons of other types are ignored without error.
            if (reason is TestTypeToPurposeMismatchFailReason)
            {
                var testTypeToPurposeMismatchFailReason = (TestTypeToPurposeMismatchFailReason)reason;

                _failReasons.Add(new TestTypeToPurposeMismatchFailReasonDataHolder
                {
                    HostName = testTypeToPurposeMismatchFailReason.HostName,
                    HostPurposes = testTypeToPurposeMismatchFailReason.HostPurposes,
                    RequiredPurposes = testTypeToPurposeMismatchFailReason.RequiredPurposes,
                    TestName = testTypeToPurposeMismatchFailReason.TestName,
                    TestSetName = testTypeToPurposeMismatchFailReason.TestSetName,
                });

                // Updated even when the add was a duplicate, so it always follows the latest
                // matching reason.
                _isTestSetLevel = string.IsNullOrEmpty(testTypeToPurposeMismatchFailReason.TestSetName);
            }
        }
        #endregion
    }
}
