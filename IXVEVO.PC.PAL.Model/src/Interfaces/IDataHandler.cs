using System;
using System.Collections.Generic;
using IXVEVO.PC.PAL.Model.Data;

namespace IXVEVO.PC.PAL.Model.Interfaces
{
    /// <summary>
    /// Data Handler Contract
    /// </summary>
    public interface IDataHandler
    {
        /// <summary>
        /// Data Handler Type
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Data Handler Flavor
        /// </summary>
        string Flavor { get; }
        /// <summary>
        /// Compared with Type and Flavor when choosing a handler for content.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Validates the data
        /// </summary>
        bool Validate();

        /// <summary>
        /// Handle Data
        /// </summary>
        void HandleData(string metadataPath, string dataPath, DateTime start, DateTime end);
        /// <summary>
        /// Check this first; GetExtraFiles lists the files only when it returns true.
        /// </summary>
        bool HasExtraFiles();
        /// <summary>
        /// Result of the last HandleData call for this handler.
        /// </summary>
        DataHandlerResult GetResult();
        List<string> GetExtraFiles();
    }
}
