/*
 * Describes a test as a hierarchical, subtyped and versioned entity. It holds its CLOB data,
 * errors, protocol type, status, creator, step and vuser counts, storage path, working mode and a
 * dependency flag. Constants name the test types, the protocol types and a dual test mode as
 * strings.
 */
using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Versions;
using System.ComponentModel;

namespace IXVEVO.PC.BL.Tests
{
    public interface ITest : IHierarchicalEntity, ISubTypeEntity, IVersionedEntity
    {
        [Description("CLOB data of the test")]
        string CLOB { get; set; }

        [Description("Errors ")]
        string Errors { get; set; }

        [Description("Last modification")]
        DateTime? LastModified { get; set; }

        [Description("Protocol type")]
        string ProtocolType { get; set; }

        [Description("Created by")]
        string CreatedBy { get; set; }

        /// <summary>
        /// SLADefined and Valid are ints rather than bools, and this interface does not restrict
        /// which values they take.
        /// </summary>
        [Description("SLA defined")]
        int SLADefined { get; set; }

        [Description("Status")]
        string Status { get; set; }

        [Description("Steps")]
        int Steps { get; set; }

        [Description("Storage path")]
        String StoragePath { get; set; }

        [Description("Is valid")]
        int Valid { get; set; }

        /// <summary>
        /// An int here, while ITask.VerStamp is a string.
        /// </summary>
        [Description("Ver stamp")]
        int VerStamp { get; set; }

        [Description("Number of vusers")]
        int Vusers { get; set; }

        [Description("Description")]
        string Description { get; set; }

        [Description("Working mode")]
        string WorkingMode { get; set; }

        /// <summary>
        /// Nullable, so "not checked yet" (null) stays distinct from 0; check HasValue before
        /// comparing with 1.
        /// </summary>
        [Description("Check if the test has dependencies.  1 = the test has dependencies ; 0 = no dependencies ; null = was not checked yet.  For all update operations (update or undo checkout) this attribute should be ignored ;")]
        int? HasDependencies { get; set; }

    }

    /// <summary>
    /// Every member is a const string, so the values are compiled into the code that uses them;
    /// callers compare type and protocol fields against these exact texts, including case.
    /// </summary>
    public static class TestConsts
    {
        public const string TEST_SERVICE_TEST_MODE_DUAL = "DUAL_TEST";

        public const string TEST_TYPE_DB = "DB-TEST";

        public const string TEST_TYPE_JMETER = "JMETER-TEST";

        public const string TEST_TYPE_PC = "PERFORMANCE-TEST";

        public const string TEST_TYPE_QTP = "QUICKTEST_TEST";

        public const string TEST_TYPE_ST = "SERVICE-TEST";

        public const string QTP_PROTOCOL_TYPE = "QuickTest Professional";

        public const string ST_PROTOCOL_TYPE = "Service Test";

        public const string JMETER_PROTOCOL_TYPE = "jmeter";
    }
}
