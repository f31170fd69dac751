/*
 * Maps load test group data tied to a test id and a group id. LoadTestGroupDataBL gives access to
 * it, with its route fixed per test at construction.
 */
using System;

using IXVEVO.PC.BL.LoadTestGroupsData;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.LoadTestGroupsData
{
    public class LoadTestGroupData : Api.IdResource, ILoadTestGroupData
    {
        public LoadTestGroupData() : base("load-test-group-data")
        {
        }

        [FieldName("ts-test-id")]
        public int TestID { get; set; }

        [FieldName("ltom-group-id")]
        public int LTOMGroupID { get; set; }

        [FieldName("rts")]
        public string RTS { get; set; }

        [FieldName("run-logic")]
        public string RunLogic { get; set; }

        [FieldName("command-line")]
        public string CommandLine { get; set; }
    }

    public class LoadTestGroupDataBL : Api.EntityBL<ILoadTestGroupData, LoadTestGroupData>, ILoadTestGroupDataBL
    {
        private const string GROUP_DATA_URLET_FORMAT = @"tests/{0}/load-test-groups-data";

        /// <summary>
        /// With testId 7 the base receives tests/7/load-test-groups-data, so a separate instance is
        /// needed for each test.
        /// </summary>
        public LoadTestGroupDataBL(int testId) : base(String.Format(GROUP_DATA_URLET_FORMAT, testId))
        {
        }
    }
}
