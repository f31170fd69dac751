/*
 * Script entry holding a per-script virtual-user total, that total as a percentage, and whether
 * the script exists.
 */
using IXVEVO.PC.LTOM.Model;
namespace IXVEVO.PC.BL.LoadTests.Wrappers.Utils
{
    public class ScriptData : Script
    {
        public ScriptData(string name, int vusers)
        {
            Name = name;
            Vusers = vusers;
        }

        public bool IsScriptExists { get; set; }
        public int Vusers { get; set; }
        public double VusersPercentage { get; set; }
    }
}
