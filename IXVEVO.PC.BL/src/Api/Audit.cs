/*
 * Records when an entity was last modified and by whom.
 */
using System;

namespace IXVEVO.PC.BL.Api
{
    public class Audit
    {
        public DateTime Modified { get; set; }
        public string ModifiedBy { get; set; }
    }
}
