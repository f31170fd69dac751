/*
 * Describes a topology as a hierarchical, subtyped entity. It holds creator, description, data,
 * layout and last-modified fields, plus the SisPort, SisServer, SisSSL, TopologySisGroupId and
 * SisUrl settings. It also carries monitor sets and a monitors switch, with a constant naming the
 * topology type.
 */
using System;
using IXVEVO.PC.BL.Api;
using System.ComponentModel;

namespace IXVEVO.PC.BL.Topologies
{
    public interface ITopology : IHierarchicalEntity,ISubTypeEntity
    {
        [Description("Create by ")]
        string CreatedBy
        {
            get;
            set;
        }

        [Description("")]
        string Data
        {
            get;
            set;
        }
        [Description("Description")]
        String Description
        {
            get;
            set;
        }
        [Description("")]
        string Layout
        {
            get;
            set;
        }

        /// <summary>
        /// SisPort and SisSSL are strings, not a number and a flag, so callers parse them.
        /// </summary>
        [Description("sis port")]
        string SisPort
        {
            get;
            set;
        }
        [Description("sis server")]
        string SisServer
        {
            get;
            set;
        }
        [Description("sis ssl")]
        string SisSSL
        {
            get;
            set;
        }

        /// <summary>
        /// Get-only, unlike the other Sis members, so it cannot be assigned through this interface.
        /// </summary>
        [Description("Url of sis topology")]
        string SisUrl
        {
            get;
        }
        [Description("Topology set sis group id")]
        string TopologySisGroupId
        {
            get;
            set;
        }
        [Description("Last modified date")]
        Nullable<DateTime> LastModified
        {
            get;
            set;
        }
        [Description("Monitor sets")]
        string MonitorSets
        {
            get;
            set;
        }
        /// <summary>
        /// A string rather than a bool, so its accepted values are not fixed here.
        /// </summary>
        [Description("Enable Monitors")]
        string EnableMonitors
        {
            get;
            set;
        }
    }

    public static class TopologyConsts
    {
        public const string TOPOLOGY_TYPE = "Topology";
    }
}
