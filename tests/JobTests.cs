using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Launcher.Tests
{
    // The launcher run as the program runs: the built Launcher.exe under mono, HOME a fresh folder,
    // its setting pointing at the release server stand-in (stubs/release_server.py) on 127.0.0.1.
    public class JobTests : IDisposable
    {
        private static string bin = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// A random name, so each test gets a separate tree; Dispose deletes all of it.
        /// </summary>
        private string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private string app, home, release, homePath, launcherPath;
        private List<Process> started = new List<Process>();

        public JobTests()
        {
            app = Directory.CreateDirectory(Path.Combine(root, "app")).FullName;
            home = Directory.CreateDirectory(Path.Combine(root, "home")).FullName;
            release = Directory.CreateDirectory(Path.Combine(root, "release")).FullName;
            // Assumes the launcher's data folder falls back to HOME/.local/share, which is why
            // Start removes XDG_DATA_HOME.
            homePath = Path.Combine(home, ".local", "share", "JalledexLite");
            launcherPath = Path.Combine(app, "Launcher.exe");

            // The pattern Launcher.exe* also picks up Launcher.exe.config, which StartServer edits
            // in the copy, never in the build folder.
            foreach (string file in Directory.GetFiles(bin, "Launcher.exe*").Concat(Directory.GetFiles(bin, "System.*.dll")))
            {
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
            }
        }

        public void Dispose()
        {
            foreach (Process process in started)
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    // Waits up to ten seconds so the process lets go of files under root before
                    // the directory is deleted.
                    process.WaitForExit(10000);
                }
            }
            Directory.Delete(root, true);
        }

        private Process Start(string fileName, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, WorkingDirectory = app };
            info.EnvironmentVariables["HOME"] = home;
            // MONO_IOMAP=all lets mono resolve Windows-style paths, such as backslashes or
            // differing case, on this file system.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables.Remove("XDG_DATA_HOME");
            Process process = Process.Start(info);
            started.Add(process);
            return process;
        }

        private void ServeClientAndRuntime()
        {
            File.WriteAllText(Path.Combine(release, "Client.jar"), "stand-in client");
            using (ZipArchive zip = ZipFile.Open(Path.Combine(release, "jre.zip"), ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(Path.Combine(bin, "javaw.exe"), "jre/bin/javaw.exe");
            }
        }

        private void StartServer()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped so the Python server
            // can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string config = Path.Combine(app, "Launcher.exe.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "<value>.*</value>", "<value>http://127.0.0.1:" + port + "/Bootstrap.xml</value>"));

            Start("python3", "\"" + Path.Combine(bin, "release_server.py") + "\" \"" + release + "\" " + port);
            // A SocketException while the server is still starting counts as not yet, so this
            // returns once the port accepts a connection.
            WaitFor(() =>
            {
                using (new TcpClient("127.0.0.1", port)) return true;
            });
        }

        // Waits until the condition holds; a file or socket that is not there yet counts as not yet.
        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    if (condition()) return;
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException) { }
                // Fails the test after 60 seconds; exceptions other than IOException and
                // SocketException escape at once.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "Timed out");
                Thread.Sleep(200);
            }
        }

        private static void AssertSameBytes(string expected, string actual)
        {
            Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(actual));
        }

        [Fact]
        public void FirstRunDownloadsTheClientAndRuntimeUnpacksItAndStartsTheClient()
        {
            ServeClientAndRuntime();
            StartServer();

            // WaitForExit returns false if the launcher is still running after 60 seconds, which
            // fails the test.
            Assert.True(Start("mono", "Launcher.exe").WaitForExit(60000));

            AssertSameBytes(Path.Combine(release, "Client.jar"), Path.Combine(homePath, "Client.jar"));
            AssertSameBytes(Path.Combine(release, "jre.zip"), Path.Combine(homePath, "jre.zip"));
            string args = Path.Combine(homePath, "jre", "bin", "javaw.args");
            // The client runs as its own process and may write its arguments after the launcher
            // has exited, so this polls.
            WaitFor(() => File.Exists(args));
            string[] lines = File.ReadAllLines(args);
            Assert.Equal("-jar", lines[0]);
            // Backslashes are turned into slashes so the comparison holds even if the launcher
            // built a Windows-style path.
            Assert.Equal(Path.Combine(homePath, "Client.jar"), lines[1].Replace('\\', '/'));
        }

        [Fact]
        public void ADownloadWhoseChecksumDiffersIsDeletedAndTheClientIsNotStarted()
        {
            ServeClientAndRuntime();
            StartServer();
            // Rewritten after the server has started, so the served Client.jar no longer matches
            // what the server started with.
            File.WriteAllText(Path.Combine(release, "Client.jar"), "changed after the bootstrap was written");

            Start("mono", "Launcher.exe");
            WaitFor(() => File.Exists(Path.Combine(homePath, "jre", "bin", "javaw.exe")));
            // The runtime is already unpacked; the extra second gives a late download or client
            // start time to show up before the checks.
            Thread.Sleep(1000);

            Assert.False(File.Exists(Path.Combine(homePath, "Client.jar")));
            Assert.False(File.Exists(Path.Combine(homePath, "jre", "bin", "javaw.args")));
        }

        [Fact]
        public void ANewRuntimeReplacesTheOneUnpackedBefore()
        {
            ServeClientAndRuntime();
            StartServer();
            // A file planted in the old jre folder; its absence afterwards shows the folder was
            // replaced rather than merged into.
            string old = Path.Combine(Directory.CreateDirectory(Path.Combine(homePath, "jre")).FullName, "old runtime");
            File.WriteAllText(old, "");

            Assert.True(Start("mono", "Launcher.exe").WaitForExit(60000));

            Assert.False(File.Exists(old));
            WaitFor(() => File.Exists(Path.Combine(homePath, "jre", "bin", "javaw.args")));
        }

        [Fact]
        public void AClientThatCannotBeDownloadedIsReportedInAMessageBox()
        {
            ServeClientAndRuntime();
            StartServer();
            File.Delete(Path.Combine(release, "Client.jar"));

            Start("mono", "Launcher.exe");

            WaitFor(() =>
            {
                Process xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                // xwininfo lists the X window tree with names in quotes, so the message box counts
                // as shown once an OK button window appears.
                return xwininfo.StandardOutput.ReadToEnd().Contains("\"OK\"");
            });
        }

        [Fact]
        public void SelfUpdateReplacesTheLauncherWithTheServedBuild()
        {
            string served = Path.Combine(release, "Launcher.exe");
            // The served build is the installed one plus three bytes, so a replacement can be told
            // apart byte for byte.
            File.WriteAllBytes(served, File.ReadAllBytes(launcherPath).Concat(new byte[] { 1, 2, 3 }).ToArray());
            StartServer();

            Assert.True(Start("mono", "Launcher.exe").WaitForExit(60000));

            // The replacement may finish after the launcher exits, so this polls until the bytes
            // match.
            WaitFor(() => File.ReadAllBytes(launcherPath).SequenceEqual(File.ReadAllBytes(served)));
        }

        [Fact]
        public void UpdaterReplacesTheOldFileWithItself()
        {
            string oldPath = Path.Combine(root, "Old.exe");
            File.WriteAllText(oldPath, "old launcher");

            // Starts the updater mode directly; the third argument names a process that is not
            // running.
            Assert.True(Start("mono", "Launcher.exe -update \"" + oldPath + "\" NoSuchProcess").WaitForExit(60000));

            AssertSameBytes(launcherPath, oldPath);
        }
    }
}
