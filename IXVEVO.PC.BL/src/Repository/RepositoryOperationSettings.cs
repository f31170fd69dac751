using System;

namespace IXVEVO.PC.BL.Repository
{
    /// <summary>
    /// Contains generic repository operation settings. Generic to all entities (actually to IResource based entities)
    /// </summary>
    public class RepositoryOperationSettings
    {
        /// <summary>
        /// The entity id involved - for example test id etc
        /// </summary>
        public int EntityId { get; set; }

        /// <summary>
        /// Location to write a temporary files to the hard disk
        /// </summary>
        public string TempFilesPath { get; set; }

        /// <summary>
        /// Version number
        /// </summary>
        public int? Version { get; set; }
    }
}
