/*
 * Holds one action block's id, page numbers, name, rename flag, color, collapsed flag, and a
 * dictionary from integers to integer arrays in ContainingFlows.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.PAL.Model.Data
{
    public class ActionBlock
    {
        public int Id { get; set; }
        public int[] Pages { get; set; }
        public string Name { get; set; }
        public bool IsRenamed { get; set; }
        public string Color { get; set; }
        public bool IsCollapsed { get; set; }
        public Dictionary<int, int[]> ContainingFlows { get; set; }
    }
}
