/*
 * Resource type string for PAL data sets.
 */
namespace IXVEVO.PC.BL.PAL
{
    public static class PALDataSetConsts
    {
        public const string RESOURCE_TYPE_VALUE = "PAL Data Set";
    }
}
