namespace IXVEVO.PC.BL.Resources
{
    /// <summary>
    /// Resources of any subtype.
    /// </summary>
    public interface IResourceBL : IResourceBL<IResource>
    {
    }
}
