/*
 * A named list, identified by Id, holding string items.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Metadata
{
    public class ListData
    {
        public int Id { get; set; }

        public IList<string> Items { get; set; }

        public string Name { get; set; }
    }
}
