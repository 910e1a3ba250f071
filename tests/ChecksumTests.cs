/*
 * Checks that Checksum.SHA256CheckSum gives a file's SHA-256 as lowercase hex, and an empty string
 * once the same path has been deleted.
 */
using System.IO;
using Xunit;

namespace Launcher.Tests
{
    public class ChecksumTests
    {
        [Fact]
        public void GivesTheLowercaseHexSha256OfAFileAndEmptyForAMissingFile()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "abc");

            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Checksum.SHA256CheckSum(path));

            File.Delete(path);
            Assert.Equal(string.Empty, Checksum.SHA256CheckSum(path));
        }
    }
}
