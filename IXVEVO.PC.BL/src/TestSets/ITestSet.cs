/*
 * Describes a test set as a hierarchical entity with a last-modified time, a comment and a
 * resource type, plus a constant naming the performance test-set type.
 */
using System;
using IXVEVO.PC.BL.Api;
using System.ComponentModel;

namespace IXVEVO.PC.BL.TestSets
{
    public interface ITestSet : IHierarchicalEntity
    {
        [Description("not used")]
        string ResourceType { get; set; }

        [Description("Date when last time the test set was modified")]
        DateTime LastModified { get; set; }

        [Description("comment")]
        String Comment { get; set; }
    }

    /// <summary>
    /// TEST_SET_TYPE_PC is const, so its value is compiled into each caller rather than read at run
    /// time.
    /// </summary>
    public static class TestSetConsts
    {
        public const string TEST_SET_TYPE_PC = "hp.pc.test-set.performance";
    }
}
