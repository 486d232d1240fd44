extern alias desktop;

using desktop::FrameworkTools;
using Xunit;

namespace DesktopManager.Tests
{
    /// <summary>
    /// 003: the password hash that the desktop deletion checks.
    /// </summary>
    public class FrameworkToolsTests
    {
        [Fact]
        public void PasswordEncryptMD5HashesInLowerCaseHex()
        {
            Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", EncryptHelper.PasswordEncryptMD5("secret"));
            Assert.Equal("", EncryptHelper.PasswordEncryptMD5(""));
        }
    }
}
