/*
 * Models a test instance as an entity that links a TestId to a TestSetId. It carries status,
 * responsible, subtype and last-modified text, and can hold the ITest itself.
 */
using System.ComponentModel;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.TestInstances
{
    public interface ITestInstance : IEntity
    {
        /// <summary>
        /// A string here, whereas ITest and ITestSet hold LastModified as DateTime values, so
        /// comparing them needs parsing.
        /// </summary>
        [Description("Date when last time the test instances was modified")]
        string LastModified { set; get; }

        [Description("test related to test instance")]
        string Responsible { set; get; }

        [Description("test id related to test instance")]
        int TestId { set; get; }

        [Description("test set id of test instance")]
        int TestSetId { set; get; }

        [Description("status of test instance")]
        string TestStatus { set; get; }

        [Description("Subtype id of test instance")]
        string SubtypeId { set; get; }

        ITest Test { set; get; }
    }
}
