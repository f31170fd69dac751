/*
 * Two categories, with Host as 0 and Server as 1.
 */
namespace IXVEVO.PC.BL.Patches
{
    public enum PatchCategory
    {
        Host,
        Server
    }
}
