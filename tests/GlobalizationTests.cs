/*
 * Checks that each string-key enum has non-empty text in its ResourceManager catalogue and
 * spot-checks a few messages. The run-missing template is a composite format string filled from
 * run id, domain and project in argument order.
 */
using System;
using System.Linq;
using IXVEVO.PC.Globalization;
using Xunit;

namespace IXVEVO.Tests
{
    public class GlobalizationTests
    {
        [Fact]
        public void EveryStringKeyHasAnExceptionMessage()
        {
            foreach (StringKey key in Enum.GetValues(typeof(StringKey)))
            {
                // Passing the key name as the assertion message makes a failure report which enum
                // value lacks text.
                Assert.False(string.IsNullOrEmpty(ResourceManager.ExceptionMessages[key]), key.ToString());
            }
            Assert.Equal("Run 7 does not exist in domain D, project P.",
                string.Format(ResourceManager.ExceptionMessages[StringKey.strSpecifiedRunDoesNotExist], 7, "D", "P"));
        }

        [Fact]
        public void MessagesCatalogueResolvesDesignerAndCallerKeys()
        {
            Assert.Equal("Performance Center", ResourceManager.Messages[StringKey.PC]);
            Assert.False(string.IsNullOrEmpty(ResourceManager.Messages[StringKey.MSG_HIGH_LEVEL_REPORT_FILE_NAME]));
        }

        [Fact]
        public void EveryApiKeyHasItsOwnMessage()
        {
            foreach (PcApiExceptionsStringKey key in Enum.GetValues(typeof(PcApiExceptionsStringKey)))
            {
                Assert.False(string.IsNullOrEmpty(ResourceManager.PcApiExceptionMessages[key]), key.ToString());
            }
            // Two different failure keys must not return the same text, so one key falling back to
            // another key's message is caught.
            Assert.NotEqual(ResourceManager.PcApiExceptionMessages[PcApiExceptionsStringKey.PC_API_GET_PROJECT_INFO_FAILURE],
                ResourceManager.PcApiExceptionMessages[PcApiExceptionsStringKey.PC_API_GET_LICENSE_INFO_FAILURE]);
            // The admin API keys get the same non-empty check inside one All, so a failure here
            // does not name the offending key.
            Assert.True(Enum.GetValues(typeof(AdminApiExceptionsStringKey)).Cast<AdminApiExceptionsStringKey>()
                .All(key => !string.IsNullOrEmpty(ResourceManager.AdminApiExceptionMessages[key])));
        }
    }
}
