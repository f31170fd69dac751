using System;
using IXVEVO.PC.BL.DBConnections;
using IXVEVO.PC.BL.QC.Api;
using System.Collections.Specialized;
using Resource = IXVEVO.PC.Rest.Resource;

namespace IXVEVO.PC.BL.QC.DBConnections
{
    public class DBConnectionBL : CommandBL, IDBConnectionBL
    {
        public DBConnectionBL()
            : base(@"database")
        {
        }

        /// <summary>
        /// Asks the server for database settings, with labProject sent as 1 or 0. The reply comes
        /// back encrypted in SecuredInfo and is decrypted when Data is read.
        /// </summary>
        public NameValueCollection GetParameters(bool labProject)
        {
            BL.Commands.ISecuredInfo secInfo = BLRegistry.Resolve<BL.Commands.ISecuredInfo>();
            Resource proj = new Resource();
            proj[@"IsLabProject"] = labProject ? 1 : 0;
            Execute("parameters", @proj, @secInfo);
            return ToNameValueCollection(secInfo.Data);
        }

        /// <summary>
        /// Parses "key=value;key=value". Entries without '=' are skipped, and each entry is split
        /// at its first '=' only, so "a=b=c" gives a with value b=c. Repeated keys are added together as more values.
        /// </summary>
        private static System.Collections.Specialized.NameValueCollection ToNameValueCollection(string s)
        {
            var pairs = new NameValueCollection();
            string[] vals = s.Split(';');
            string[] pair;
            foreach (string val in vals)
            {
                pair = val.Split(new[] { '=' }, 2);
                if (pair != null && pair.Length >= 2)
                {
                    pairs.Add(pair[0], pair[1]);
                }
            }
            return pairs;
        }
    }
}
