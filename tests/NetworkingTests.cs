/*
 * Checks that Networking.downloadTextFile leaves an existing target file unchanged when its URL
 * points at a loopback port nothing listens on.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Launcher.Tests
{
    public class NetworkingTests
    {
        [Fact]
        public void ATextFileThatCannotBeDownloadedLeavesTheFileAsItWas()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "kept");
            // Port 0 lets the OS choose a free port; stopping the listener leaves it closed, so
            // the download fails.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            new Networking().downloadTextFile("http://127.0.0.1:" + port + "/Bootstrap.xml", path);

            Assert.Equal("kept", File.ReadAllText(path));
            File.Delete(path);
        }
    }
}
