/*
 * Wraps a command response whose realizedTopologies string lists quoted 'key':'text' pairs;
 * ListAsDictionary re-parses that string into a new dictionary on every read.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// The business instance for the environment Configuration.
    /// </summary>
    public class RealizedTopology : Resource, IRealizedTopology
    {
        /// <summary>
        /// Constructor of the environment configuration business instance.
        /// </summary>
        public RealizedTopology() : base("GenericCommandResponse") { }

        [FieldName("realizedTopologies")]
        public string List { get; set; }

        public Dictionary<string, string> ListAsDictionary
        {
            get
            {
                // For 'a':'X','b':'Y' this yields a→X and b→Y; a side that is empty or holds an
                // apostrophe does not match and is skipped.
                var regexp = new Regex(@"'(?<value>[^']+)':'(?<text>[^']+)'");
                var matches = regexp.Matches(List);
                var results = new Dictionary<string, string>();

                foreach (Match match in matches)
                {
                    if (match.Success)
                    {
                        // Dictionary.Add throws on a repeated key, so a duplicated key fails the
                        // whole read.
                        results.Add(match.Groups["value"].Value, match.Groups["text"].Value);
                    }
                }

                return results;
            }
        }
    }
}
