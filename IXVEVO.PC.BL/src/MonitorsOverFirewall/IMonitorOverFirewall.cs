using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.MonitorsOverFirewall
{
    // Enriched interfaces of base monitor over firewall entity
    //
    public interface IMonitorOverFirewall : IResource
    {
        /// <summary>
        /// Monitor over firewall shares the resource shape and adds only these three members.
        /// </summary>
        string Key { get; set; }
        int MIListenerId { get; set; }
        string FolderName { get; set; }
    }
}
