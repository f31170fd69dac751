/*
 * The only member is test = 1, so the default value 0 has no name.
 */
namespace IXVEVO.PC.BL.Repository
{
    public enum RepositoryType
    {
        test = 1
    }
}
