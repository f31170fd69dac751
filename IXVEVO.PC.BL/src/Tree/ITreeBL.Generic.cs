using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// A tree of folders of type TFolder holding entities of type TEntity.
    /// </summary>
    public interface ITreeBL<TFolder, TEntity> : ITreeBL
    {
    }
}
