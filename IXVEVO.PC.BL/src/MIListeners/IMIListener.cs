using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.MIListeners
{
    /// <summary>
    /// Represents the MIListeners found in the REST.
    /// </summary>
    public interface IMIListener : INamedEntity
    {
        /// <summary>
        /// Gets or sets the ip.
        /// </summary>
        /// <value>
        /// The ip.
        /// </value>
        string Ip
        {
            // Address of the listener.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the purpose.
        /// </summary>
        /// <value>
        /// The purpose.
        /// </value>
        string Purpose
        {
            // Purpose drives the split between monitoring and diagnostics listeners in
            // IMIListenerBL.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        string Comments
        { 
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>
        /// The date the MIListener was created
        /// </value>
        DateTime? CreationDate
        {
            // Nullable; null means no creation date is recorded.
            get;
            set;
        }
    }
}
