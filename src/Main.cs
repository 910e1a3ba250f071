/*
 * Runs a launcher splash window that brings local components up to date and then starts a Java
 * client. Form load starts a background worker. The worker downloads a bootstrap XML list,
 * compares each listed file's SHA-256 with the expected value and redownloads mismatches. It may
 * then hand off to a downloaded launcher updater, unpack the runtime and launch the client. The
 * worker reports progress only by writing the static stage number, which a UI timer polls to set
 * the label text and progress bar.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.IO.Compression;

namespace Launcher
{
    public partial class Main : Form
    {

        /// <summary>
        /// All files live in one per-user local data folder, and the worker creates it before any
        /// download.
        /// </summary>
        public static string homePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\JalledexLite";

        private static string bootstrapUri = Properties.Settings.Default.BootstrapUri;
        private static string bootstrapPath = homePath + "\\Bootstrap.xml";
        private static string updaterPath = homePath + "\\Updtr.exe";
        private static string jrePath = homePath + "\\jre";
        private static string zipPath = homePath + "\\jre.zip";
        /// <summary>
        /// This file exists only after the JRE zip is extracted into homePath, so the archive must
        /// hold a top-level jre folder.
        /// </summary>
        private static string javawPath = homePath + "\\jre\\bin\\javaw.exe";
        private static string clientPath = homePath + "\\Client.jar";

        /// <summary>
        /// Wraps paths in quotes so command lines still work when the folder path contains spaces.
        /// </summary>
        private static string quote = "\"";

        /// <summary>
        /// Filled by readBootstrap in document order, and the worker then handles the entries in
        /// that order.
        /// </summary>
        private List<Bootstrap> bootstraps = new List<Bootstrap>();

        /// <summary>
        /// Written by the worker thread and read by stageTimer_Tick on the UI thread; 0 means there
        /// is nothing to show yet.
        /// </summary>
        private static int stage = 0;

        public Main()
        {
            InitializeComponent();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            // The work runs off the UI thread so the splash keeps painting while downloads block.
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Polls stage on each timer tick (the default interval is 100 ms) and maps it to label
        /// text and a bar position.
        /// </summary>
        private void stageTimer_Tick(object sender, EventArgs e)
        {
            if(stage > 0)
            {
                // Stages without a case here leave the previous label text in place.
                switch (stage)
                {
                    case 1:
                        {
                            stageLbl.Text = "Fetching bootstrap.xml";
                            break;
                        }
                    case 4:
                        {
                            stageLbl.Text = "Clearing cache";
                            break;
                        }
                    case 5:
                        {
                            stageLbl.Text = "Downloading client";
                            break;
                        }
                    case 7:
                        {
                            stageLbl.Text = "Updating launcher";
                            break;
                        }
                    case 8:
                        {
                            stageLbl.Text = "Downloading JRE";
                            break;
                        }
                    case 9:
                        {
                            stageLbl.Text = "Unpacking JRE";
                            break;
                        }
                    case 10:
                        {
                            stageLbl.Text = "Starting client";
                            break;
                        }

                }

                // The bar position grows linearly: with the default Maximum of 100, stage 5 gives
                // 5 * (100 / 10) = 50 and stage 10 gives 100.
                int value = stage * (statusBar.Maximum / 10);

                // Clamps values above Maximum, because assigning a ProgressBar Value above Maximum
                // throws.
                if (value > statusBar.Maximum)
                {
                    value = statusBar.Maximum;

                    statusBar.Value = value;
                }
                else
                {
                    statusBar.Value = value;
                }

                // Once the bar is full at stage 10, the timer stops and the final label stays.
                if (statusBar.Value.Equals(statusBar.Maximum))
                {
                    stageTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Downloads the bootstrap XML text to bootstrapPath. Networking swallows any failure, so
        /// the only sign of a failure is a missing file.
        /// </summary>
        private static void getBootstrap()
        {
            stage = 1;

            Networking networking = new Networking(60000);
            networking.downloadTextFile(bootstrapUri, bootstrapPath);
        }

        /// <summary>
        /// Fetches and parses the bootstrap list into bootstraps and returns false when the file
        /// never arrived or the XML could not be read; it reads bootstrapPath.
        /// </summary>
        private bool readBootstrap(string path)
        {
            getBootstrap();

            if (!File.Exists(bootstrapPath))
            {
                return false;
            }

            try
            {
                using (XmlReader reader = XmlReader.Create(bootstrapPath))
                {
                    // Each object element yields one entry. ReadToFollowing only moves forward, so
                    // name, path and checksum must appear in that order inside each object.
                    while (reader.ReadToFollowing("object"))
                    {
                        if (reader.IsStartElement())
                        {
                            Bootstrap bootstrap = new Bootstrap();

                            reader.ReadToFollowing("name");
                            bootstrap.Name = reader.ReadElementContentAsString();

                            reader.ReadToFollowing("path");
                            bootstrap.Path = reader.ReadElementContentAsString();

                            reader.ReadToFollowing("checksum");
                            bootstrap.Checksum = reader.ReadElementContentAsString();

                            bootstraps.Add(bootstrap);
                        }

                    }

                    reader.Close();
                }

                // The parsed file is removed after reading, and a failed delete is ignored because
                // the entries are already in memory.
                try
                {
                    if (File.Exists(bootstrapPath))
                    {
                        File.Delete(bootstrapPath);
                    }

                }
                catch { }

                return true;
            } catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
            
        }

        /// <summary>
        /// Extracts jre.zip into homePath only when the jre folder is absent, because
        /// ExtractToDirectory throws if target files already exist.
        /// </summary>
        private static void Unzip()
        {
            if (File.Exists(zipPath))
            {
                stage = 9;

                if (!Directory.Exists(jrePath))
                {
                    ZipFile.ExtractToDirectory(zipPath, homePath);
                }

            }
        }

        /// <summary>
        /// Deletes one file and moves the stage to 4 only if there was something to delete. Errors
        /// are ignored, so the file may remain.
        /// </summary>
        private static void clearCache(string path)
        {
            try
            {              
                if (File.Exists(path))
                {
                    stage = 4;
                    File.Delete(path);
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts javaw with the client jar if the runtime binary exists, then ends this whole
        /// process.
        /// </summary>
        private static void startClient()
        {
            if (File.Exists(javawPath))
            {
                Process.Start(javawPath, "-jar " + quote + clientPath + quote);
            }

            stage = 10;

            // The pause gives stageTimer time to show Starting client and fill the bar before the
            // process exits.
            Thread.Sleep(3000);

            Environment.Exit(0);
        }

        /// <summary>
        /// Runs the whole update sequence on the worker thread in a fixed order: bootstrap list,
        /// per-entry checks, updater hand-off, JRE unpack and client start.
        /// </summary>
        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (!Directory.Exists(homePath))
            {
                Directory.CreateDirectory(homePath);
            }

            if (!readBootstrap(bootstrapPath))
            {
                MessageBox.Show("Failed to fetch bootstrap data.");
                Environment.Exit(0);
            }

            Networking networking = new Networking(60000);

            string launcherChecksum = null;

            if (bootstraps.Count > 0)
            {
                // Entries named client, launcher and jre are handled, and any other name is
                // skipped.
                foreach (Bootstrap obj in bootstraps)
                {
                    switch (obj.Name)
                    {
                        case "client":
                            {
                                // An empty checksum means the jar is missing or unreadable, so the
                                // code falls through to a fresh download. A hash equal to the
                                // expected value skips the entry.
                                string checksum = Checksum.SHA256CheckSum(clientPath);

                                if (!checksum.Equals(string.Empty))
                                {
                                    if (checksum.Equals(obj.Checksum))
                                    {
                                        continue;
                                    }
                                }

                                clearCache(clientPath);

                                stage = 5;
                                try
                                {
                                    // DownloadFile is WebClient's blocking call, so the hash check
                                    // below sees the finished file. A failed download is ignored
                                    // here and caught by that check.
                                    networking.DownloadFile(obj.Path, clientPath);
                                }
                                catch (Exception) { }

                                // A jar that still fails verification is deleted. This later
                                // produces the client does not exist error instead of launching a
                                // bad jar.
                                if (!Checksum.SHA256CheckSum(clientPath).Equals(obj.Checksum))
                                {
                                    clearCache(clientPath);
                                }
                                continue;
                            }
                        case "launcher":
                            {
                                // Saved even when the running launcher already matches, because
                                // the updater hand-off after the loop needs the expected value.
                                launcherChecksum = obj.Checksum;

                                // Hashes the running executable itself to decide whether a newer
                                // launcher is needed.
                                string checksum = Checksum.SHA256CheckSum(Application.ExecutablePath);

                                if (!checksum.Equals(string.Empty))
                                {
                                    if (checksum.Equals(obj.Checksum))
                                    {
                                        continue;
                                    }
                                }

                                clearCache(updaterPath);

                                stage = 7;
                                try
                                {
                                    // The new launcher is only staged at updaterPath here; it is
                                    // verified and run after the loop.
                                    networking.DownloadFile(obj.Path, updaterPath);
                                }
                                catch (Exception) { }
                                continue;
                            }
                        case "jre":
                            {
                                string checksum = Checksum.SHA256CheckSum(zipPath);

                                if (checksum.Equals(string.Empty) || !checksum.Equals(obj.Checksum))
                                {
                                    clearCache(zipPath);
                                    stage = 8;
                                    try
                                    {
                                        networking.DownloadFile(obj.Path, zipPath);
                                    }
                                    catch (Exception) { }

                                    // After a verified download, the old jre folder is removed so
                                    // the unzip step below extracts the new runtime.
                                    if (!Checksum.SHA256CheckSum(zipPath).Equals(obj.Checksum))
                                    {
                                        clearCache(zipPath);
                                    }
                                    else if (Directory.Exists(jrePath))
                                    {
                                        Directory.Delete(jrePath, true);
                                    }
                                }

                                continue;
                            }
                        default:
                            {
                                continue;
                            }
                    }         
                }
            }

            if (File.Exists(updaterPath))
            {
                string updaterChecksum = Checksum.SHA256CheckSum(updaterPath);
                string executableChecksum = Checksum.SHA256CheckSum(Application.ExecutablePath);

                // The staged updater is discarded when it equals the running executable, when no
                // launcher entry existed, or when its hash differs from the expected one. For
                // example, with no launcher entry, launcherChecksum stays null and the file is
                // deleted.
                if (executableChecksum.Equals(updaterChecksum) || string.IsNullOrEmpty(launcherChecksum) || !updaterChecksum.Equals(launcherChecksum))
                {
                    clearCache(updaterPath);
                }
                else
                {
                    // The updater receives -update, the quoted path of this executable and this
                    // process name. Program.Main uses these to end this process and copy itself
                    // over the old file.
                    Process.Start(updaterPath, "-update " + quote + Application.ExecutablePath + quote + " " + Process.GetCurrentProcess().ProcessName);
                    Environment.Exit(0);
                }
            }

            // A missing jre folder is rebuilt from the zip. With neither the folder nor the zip
            // present, the client cannot run and the launcher exits.
            if (!Directory.Exists(jrePath) && File.Exists(zipPath))
            {
                Unzip();
            } 
            else if (!Directory.Exists(jrePath) && !File.Exists(zipPath))
            {
                MessageBox.Show("Error JRE does not exist.");
                Environment.Exit(0);
            }

            // The client starts only when both the JRE and the jar exist. Otherwise the jar was
            // never downloaded or failed its hash.
            if (Directory.Exists(jrePath) && File.Exists(clientPath))
            {
                startClient();
            }
            else
            {
                MessageBox.Show("Error client does not exist.");
                Environment.Exit(0);
            }

        }
    }
}
