/*
 * Turns a test into a load-test Script, copying its ID, name and resource type and working out its
 * protocol type.
 */
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Collections
{
    public static class ScriptsManger
    {

        public static Script ConvertTestToLTScript(this ITest test)
        {
            return new Script{ID = test.ID, Name = test.Name, ScriptType = test.ResourceType, ProtocolType = DiscoverProtocolType(test)};
        }


        /// <summary>
        /// The test's own ProtocolType wins when non-empty. Otherwise two resource types map to
        /// fixed names, and any other resource type returns the original null or empty value.
        /// </summary>
        public static string DiscoverProtocolType(this ITest test)
        {
            string protocolType = test.ProtocolType;

            if (string.IsNullOrEmpty(protocolType))
            {
                switch (test.ResourceType)
                {
                    case "QUICKTEST_TEST":
                        protocolType = "QuickTest Professional";
                        break;
                    case "SERVICE-TEST":
                        protocolType = "Service Test";
                        break;
                    default:
                        break;
                }
            }
            return protocolType;
        }
    }
}
