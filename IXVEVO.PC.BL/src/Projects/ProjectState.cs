/*
 * Starts at 1, so the default value 0 matches neither member.
 */
namespace IXVEVO.PC.BL.Projects
{
    public enum ProjectState
    {
        Active = 1,
        Deleted = 2
    }
}
