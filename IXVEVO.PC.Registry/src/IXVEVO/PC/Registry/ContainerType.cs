/*
 * Container kinds; ConfigString stores them by integer, Unity as 0 and Windsor as 1.
 */
namespace IXVEVO.PC.Registry
{
    public enum ContainerType
    {
        Unity,
        Windsor
    }
}
