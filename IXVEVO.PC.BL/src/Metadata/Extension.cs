/*
 * Immutable description of an extension: its name, display name and version string, fixed at
 * construction because the setters are private.
 */
namespace IXVEVO.PC.BL.Metadata
{
    public class Extension
    {
        public Extension(string name, string displayName, string version)
        {
            Name = name;
            DisplayName = displayName;
            Version = version;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string Version { get; private set; }
    }
}
