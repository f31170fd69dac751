/*
 * Declares test-instance operations: the standard entity, command, versioning and locking sets,
 * and lookups by test set, by test and for the current month. It adds two run calls that take
 * request data plus a test-instance id: one returns candidate reservations, the other starts a
 * run.
 */
using IXVEVO.PC.BL.Api;
using System.Collections.Generic;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Runs;
using System.ComponentModel;

namespace IXVEVO.PC.BL.TestInstances
{
    public interface ITestInstanceBL : IEntityBL<ITestInstance>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITestInstance>
    {
        [Description("Gets all child test instances of the specified test set")]
        IList<ITestInstance> GetChildTestInstances(int testSetId, bool withBlob);
        [Description("Gets all test instances in the specified test set")]
        IList<ITestInstance> GetByTestSet(int testSetId);
        [Description("Gets all test instances of the specified test ")]
        IList<ITestInstance> GetByTest(int testId);
        [Description("Gets all test instances launched in the last month")]
        IList<ITestInstance> GetCurrentMonth();

        [Description("Gets candidate reservations in which specific test could be run.")]
        ICandidateReservationsResponse GetCandidateReservations(ICandidateReservationsRequest data, int id);
        [Description("Run a test")]
        IStartRunResponse StartRun(IStartRunData data, int id);
    }

    /// <summary>
    /// PC_SUBTYPE_ID is const, so its value is compiled into every caller, and changing it needs
    /// those callers rebuilt.
    /// </summary>
    public static class TestInstanceConsts
    {
        public const string PC_SUBTYPE_ID = "hp.pc.test-instance.performance-test";
    }
}
