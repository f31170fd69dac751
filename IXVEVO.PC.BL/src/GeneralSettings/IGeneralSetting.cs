/*
 * Defines a named setting entity whose display name, section and value are all stored as strings.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.GeneralSettings
{
    public interface IGeneralSetting : INamedEntity
    {
        string DisplayName
        {
            get;
            set;
        }

        string Section
        {
            get;
            set;
        }

        string Value
        {
            get;
            set;
        }
    }
}
