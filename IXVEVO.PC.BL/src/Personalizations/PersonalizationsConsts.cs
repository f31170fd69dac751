/*
 * Reserved user name string whose value equals the constant's own name.
 */
namespace IXVEVO.PC.BL.Personalizations
{
    public static class PersonalizationsConsts
    {
        public const string GLOBAL_USER_NAME = "GLOBAL_USER_NAME";
    }
}
