/*
 * Monitor data kinds; SiS is currently the only member.
 */
namespace IXVEVO.PC.PAL.Model.Data
{
    public enum MonitorsDataType
    {
        SiS
    }
}
