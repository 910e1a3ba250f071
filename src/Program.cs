/*
 * Starts either the launcher window or, when run as an updater, replaces the launcher executable
 * with a copy of itself. Updater mode needs at least three arguments: -update, the target
 * executable path and the name of the process to end, which is the form Main.cs passes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Launcher {
    static class Program {
        /// <summary>
        /// Kills every process with the given name and waits for each one to exit, so the old
        /// executable is no longer locked when it is deleted.
        /// </summary>
        static void EndTask(string taskname) {
            foreach (var process in Process.GetProcessesByName(taskname)) {

                process.Kill();
                process.WaitForExit();
            }
        }

        [STAThread]
        static void Main(string[] args) {
            bool isUpdater = false;
            string oldPath = String.Empty, processName = String.Empty;

            if (args.Length > 2) {
                try {
                    if (args[0].Equals("-update")) {
                        oldPath = args[1];
                        processName = args[2];
                        isUpdater = true;
                    }
                }
                catch (Exception ex) {
                    Console.WriteLine(ex.Message);
                }
            }

            if (!isUpdater) {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Main());
            }
            else {
                try {
                    if (System.IO.File.Exists(oldPath)) {
                        EndTask(processName);

                        System.IO.File.Delete(oldPath);
                        System.IO.File.Copy(Application.ExecutablePath, oldPath);
                    }
                } catch {
                    MessageBox.Show("Failed to update application.");
                    Environment.Exit(1);
                }
            }
        }
    }
}
