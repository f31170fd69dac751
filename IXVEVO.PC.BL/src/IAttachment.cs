using System;
using System.IO;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL
{
    /// <summary>
    /// PC attachment
    /// </summary>
    public interface IAttachment : INamedEntity
    {
        /// <summary>
        ///     Gets/Sets the attachment description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        ///     Gets/Sets last modification date
        /// </summary>
        DateTime LastModified { get; set; }

        /// <summary>
        ///     Gets/Sets File size
        /// </summary>
        long FileSize { get; set; }

        /// <summary>
        ///     Gets/Sets Data stream
        /// </summary>
        Stream Data { get; set; }
    }
}
