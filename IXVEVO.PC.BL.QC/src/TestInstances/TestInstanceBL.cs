/*
 * Serves the "test-instances" collection with query helpers that list instances by test set, by
 * test or by last-modified month. It also runs two server commands, candidate reservations and
 * start run, each of which takes a request object and fills a response resolved from BLRegistry.
 * Test-set queries come in two forms: a cross key "test-set.id" that returns only related test
 * fields, and a direct "cycle-id" key with no field selection.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.TestInstances;

namespace IXVEVO.PC.BL.QC.TestInstances
{
    public class TestInstanceBL : QC.Api.EntityBL<ITestInstance, TestInstance>, ITestInstanceBL
    {
        internal const string TYPE = "test-instances";
        public TestInstanceBL()
            : base(TYPE)
        {
        }

        public IList<ITestInstance> GetChildTestInstances(int testSetId, bool withBlob = false)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add( "test-set.id", testSetId.ToString());
            // Only fields of the related test are requested, each with the "test." prefix.
            List<string> fields = new List<string>() {"test.id", "test.name", "test.last-modified", "test.vc-version-number", "test.check-out-user-name", "test.vc-status", "test.pc-sla-defined"};
            // withBlob adds test.pc-blob to those fields, which otherwise leave it out.
            if(withBlob)
            {
                fields.Add("test.pc-blob");
            }
            Filter filter = new Filter {Query = query, Fields=fields};
            
            return Get(filter);
        }

        public IList<ITestInstance> GetCurrentMonth()
        {
            IList<string> fields = new List<string>
           {
               "id",
               "owner",
               "last-modified"
           };
            NameValueCollection nameValues = new NameValueCollection();
            // Gives "[PreviousMonth] or [ThisMonth]", so instances modified in the previous month
            // are included as well as those from the current month.
            string dateFilter = string.Format("{0} or {1}", "[PreviousMonth]", "[ThisMonth]");
            nameValues.Add("last-modified", dateFilter);

            Filter filter = new Filter
            {
                Query = nameValues,
                Fields = fields
            };

            return Get(filter);
        }

        public ICandidateReservationsResponse GetCandidateReservations(ICandidateReservationsRequest data, int id)
        {
            ICandidateReservationsResponse candidateReservations = BLRegistry.Resolve<ICandidateReservationsResponse>();
            // Execute sends data for instance id and fills candidateReservations, which is then
            // returned.
            Execute("getcandidatereservations", data, candidateReservations, id);
            return candidateReservations;

        }

        public IStartRunResponse StartRun(IStartRunData data, int id)
        {
            IStartRunResponse startRunResponse = BLRegistry.Resolve<IStartRunResponse>();
            // Same command pattern as GetCandidateReservations, using the "startrun" command.
            Execute("startrun", data, startRunResponse, id);
            return startRunResponse;
        }

        public IList<ITestInstance> GetByTestSet(int testSetId)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add("cycle-id", testSetId.ToString());
            Filter filter = new Filter {Query = query};
            return Get(filter);
        }

        public IList<ITestInstance> GetByTest(int testId)
        {
            NameValueCollection query = new NameValueCollection();
            query.Add("test-id", testId.ToString());
            // Limits results to performance-test instances of that test, with the same test fields
            // as GetChildTestInstances but without the blob.
            query.Add("subtype-id", "hp.pc.test-instance.performance-test");
            Filter filter = new Filter { Query = query, Fields = new List<string>(){"test.id", "test.name", "test.last-modified", "test.vc-version-number", "test.check-out-user-name", "test.vc-status", "test.pc-sla-defined"} };
            return Get(filter);
        }
    }
}
