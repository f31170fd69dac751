/*
 * Extension that counts a test as a Vugen script when its resource type is DB-TEST or
 * SERVICE-TEST.
 */
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.BL.Tests
{
    public static class TestHelper
    {
        public static bool IsVugenScript(this ITest test)
        {
            return test.ResourceType == "DB-TEST" ||
                test.ResourceType == "SERVICE-TEST";
        }
    }
}
