/*
 * Exposes the start-run answer as keyed values, with a null status reading as 0 and a null info
 * text reading as an empty string through Convert.
 */
using System;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Runs
{
    /// <summary>
    /// Answer of the test-instance command startrun.
    /// </summary>
    public class StartRunResponse : Resource, IStartRunResponse
    {
        public string Info
        {
            get { return Convert.ToString(this["Info"]); }
            set { this["Info"] = value; }
        }

        public int SuccessStatus
        {
            get { return Convert.ToInt32(this["SuccessStatus"]); }
            set { this["SuccessStatus"] = value; }
        }
    }
}
