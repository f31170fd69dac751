/*
 * Represents a demand record attached to a test and reaches it through a LoadTestDemandBL built
 * for one test. The properties carry no FieldName attributes; each reads and writes the inherited
 * indexer under its field key and converts the value with Convert. As a result, a null stored
 * value reads as 0 for the int properties.
 */
using System;

using IXVEVO.PC.BL.LoadTestDemands;

namespace IXVEVO.PC.BL.QC.LoadTestDemands
{
    public class LoadTestDemand : Api.IdResource, ILoadTestDemand
    {
        public LoadTestDemand()
            : base("load-test-demand")
        {
        }

        /// <summary>
        /// TestID is stored under parent-id, which links the demand to its test.
        /// </summary>
        public int TestID
        {
            get { return Convert.ToInt32(this["parent-id"]); }
            set { this["parent-id"] = value; }
        }

        public int Amount
        {
            get { return Convert.ToInt32(this["lg-amount"]); }
            set { this["lg-amount"] = value; }
        }

        public string Context
        {
            get { return Convert.ToString(this["lg-context"]); }
            set { this["lg-context"] = value; }
        }

        public string Filter
        {
            get { return Convert.ToString(this["lg-filterstring"]); }
            set { this["lg-filterstring"] = value; }
        }

        public int AllocType
        {
            get { return Convert.ToInt32(this["alloc-type"]); }
            set { this["alloc-type"] = value; }
        }

        public string Purpose
        {
            get { return Convert.ToString(this["purpose"]); }
            set { this["purpose"] = value; }
        }
    }

    public class LoadTestDemandBL : Api.EntityBL<ILoadTestDemand, LoadTestDemand>, ILoadTestDemandBL
    {
        private const string DEMANDS_URLET_FORMAT = @"tests/{0}/load-test-demands";
        internal new const string DEMANDS_TYPE = "load-test-demands";

        /// <summary>
        /// The route is built per test: testId 15 gives tests/15/load-test-demands, so each
        /// instance serves the demands of a single test.
        /// </summary>
        public LoadTestDemandBL(int testId) : base(string.Format(DEMANDS_URLET_FORMAT, testId))
        {
        }
    }
}
