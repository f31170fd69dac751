/*
 * Pairs an action id with a count in two public fields.
 */
namespace IXVEVO.PC.PAL.Model.Data
{
    public class RunLogicBlock
    {
        public int ActionId;
        public int Count;
    }
}
