/*
 * Describes one version record of an entity: its number, VcStatus, creator, last-modified time,
 * and who checked it in and out.
 */
using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Versions
{
    public interface IVersionInfo : IEntity
    {
        DateTime? LastModified { set; get; }
        string CreatedBy { set; get; }
        int VersionNumber { set; get; }
        VcStatus VersionStatus { set; get; }
        string CheckedInBY { set; get; }
        string CheckedOutBY { set; get; }
    }
}
