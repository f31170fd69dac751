/*
 * Exposes a log level string stored under the indexer key "LogLevel".
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class ChangeLogLevel : Resource, IChangeLogLevel
    {
        public string LogLevel
        {
            get { return System.Convert.ToString(this["LogLevel"]); }
            set { this["LogLevel"] = value; }
        }
    }
}
