using System.Collections.Generic;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// A user flow: the pages visited in order, the think times between them (ms) and how often
    /// the flow ran.
    /// </summary>
    public class ScenarioFlow
    {
        public int[] Pages { get; set; }
        public IEnumerable<double> ThinkTimes { get; set; }
        public int Iterations { get; set; }
        public bool IsVisible { get; set; }
        /// <summary>
        /// Share of the traffic the flow covers, as a fraction (0 to 1).
        /// </summary>
        public double CoveragePercentageUnrounded { get; set; }
        /// <summary>
        /// Set by BlockFinder: the flow as a run of action blocks.
        /// </summary>
        public List<RunLogicBlock> RunLogicBlocks { get; set; }
    }
}
