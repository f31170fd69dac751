/*
 * Identifies a run's stored data by run id, domain and project name; the interface exposes them
 * read-only, while RunStorageKey makes all three settable.
 */
#region Using directives

using System;
using IXVEVO.PC.LTOM.Model;

#endregion

namespace IXVEVO.PC.LT.Model
{
    public interface IRunStorageKey
    {
        int QCRunId { get; }
        String QCDomain { get; }
        String QCProjectName { get; }
    }

    public class RunStorageKey : IRunStorageKey
    {
        public int QCRunId { get; set; }
        public string QCDomain { get; set; }
        public string QCProjectName { get; set; }
    }
}
