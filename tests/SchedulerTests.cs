/*
 * Starts the built executable under mono the way a system scheduler would, against the
 * machine-wide data folder. It then reads what the run added to the main log and to the
 * connections' properties. WithMachineDataFolder puts the test folder's config in place and points
 * storage at the machine-wide Connections folder. Afterwards it restores the config and the list
 * and deletes connection folders that were not there before. Scheduled builds hourly-export
 * connections whose stored last export time decides whether they are due. One test calls the
 * private RunCMD inside this process instead, and another checks how Logger prunes old files and
 * carries on after a failed write.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CydeZo.Model;
using CydeZo.Model.Entities;
using CydeZo.Utils;
using Process = System.Diagnostics.Process;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CydeZo.Tests
{
    public class SchedulerTests
    {
        /// <summary>
        /// Built program from the same build configuration as the tests, taken from the folder name
        /// the test assembly was loaded from.
        /// </summary>
        static readonly string Exe = Path.Combine(TestEnvironment.Root, "src", "bin", TestEnvironment.Configuration, "net48", "CydeZo.exe");
        // the machine-wide data folder, as the program finds it
        static readonly string MachineDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ObroZoConnector");
        static readonly string MachineConfig = Path.Combine(MachineDataDirectory, "config.json");
        static readonly string MachineList = Path.Combine(MachineDataDirectory, "Connections", "list.json");

        /// <summary>
        /// Starts the built program as a system scheduler does and returns what it added to the main log.
        /// </summary>
        static string RunProgram(string Arguments)
        {
            // The main log has one file per day, named with the current date. The run's lines are
            // found in today's file.
            string Log = Path.Combine(MachineDataDirectory, "Log", "main." + DateTime.Now.ToString("dd-MM-yyyy") + ".log");
            // Length before the run; zero when there is no log yet, so the whole new file is read.
            long Before = File.Exists(Log) ? new FileInfo(Log).Length : 0;
            // The quotes keep a path with spaces as one argument to mono.
            using (Process Program = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + Arguments) { UseShellExecute = false }))
            {
                Program.WaitForExit();
                // A nonzero exit fails the test before any log is read.
                Assert.Equal(0, Program.ExitCode);
            }
            using (FileStream Stream = File.OpenRead(Log))
            {
                Stream.Seek(Before, SeekOrigin.Begin);
                return new StreamReader(Stream).ReadToEnd();
            }
        }

        /// <summary>
        /// Gives the machine-wide folder the stand-ins' config, runs the test, then puts back the
        /// config and the list as they were and removes the connections the test made.
        /// </summary>
        static void WithMachineDataFolder(TestEnvironment Environment, Action Test)
        {
            // Creates the Connections folder, and the data folder above it, if missing, so the
            // snapshot and the config copy below can run.
            Directory.CreateDirectory(Path.GetDirectoryName(MachineList));
            string OriginalConfig = File.Exists(MachineConfig) ? File.ReadAllText(MachineConfig) : null;
            string OriginalList = File.Exists(MachineList) ? File.ReadAllText(MachineList) : null;
            // Folders present before the test. Any others are deleted afterwards, which covers
            // connections made here, ones the program made, and orphan folders.
            string[] OriginalFolders = Directory.GetDirectories(Path.GetDirectoryName(MachineList));
            // The test folder's config holds the executable path that TestEnvironment set. Copying
            // it lets the separate process start that same program.
            File.Copy(Path.Combine(Program.DataDirectory, "config.json"), MachineConfig, true);
            // This process's storage now uses the folder the program reads, so connections made in
            // the test are the ones the run sees.
            Program.ConnectionsStorage = new ConnectionsStorage(Path.GetDirectoryName(MachineList));
            try
            {
                Test();
            }
            finally
            {
                // Runs even when the test fails, so a failing test does not leave connections
                // behind for the next run.
                foreach (string Folder in Directory.GetDirectories(Path.GetDirectoryName(MachineList)).Except(OriginalFolders))
                    Directory.Delete(Folder, true);
                // A file that did not exist before is deleted rather than left holding test
                // contents.
                if (OriginalConfig == null) File.Delete(MachineConfig); else File.WriteAllText(MachineConfig, OriginalConfig);
                if (OriginalList == null) File.Delete(MachineList); else File.WriteAllText(MachineList, OriginalList);
            }
        }

        /// <summary>
        /// An export interval of 3600 seconds, plus an optional stored last export time. With no
        /// time, the connection counts as never run, so it is due.
        /// </summary>
        static Connection Scheduled(TestEnvironment Environment, bool Active, DateTime? LastExportAt)
        {
            Connection Connection = Environment.NewConnection();
            Connection.Active = Active;
            Connection.AutomaticExportActive = true;
            Connection.AutomaticExportInterval = 3600;
            Program.ConnectionsStorage.Update(Connection);
            if (LastExportAt != null)
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastExportAt", new ConnectionProperty().SetValue(LastExportAt.Value));
            return Connection;
        }

        [Fact]
        public void SchedulerRunsDueExportsAndImportsOfActiveConnections()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                WithMachineDataFolder(Environment, () =>
                {
                    // listed first: its export throws, as a connection without ExportFrom does
                    Connection Failing = Scheduled(Environment, true, null);
                    string FailingProperties = Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Failing), "connectionProperties.json");
                    JObject Properties = JObject.Parse(File.ReadAllText(FailingProperties));
                    // The key is removed from the properties file itself, so the file no longer
                    // lists ExportFrom for this connection.
                    Properties.Remove("ExportFrom");
                    File.WriteAllText(FailingProperties, Properties.ToString());

                    // NeverRun also has automatic import on, with an ImportFrom value, so one pass
                    // should run both its export and its import.
                    Connection NeverRun = Scheduled(Environment, true, null);
                    NeverRun.AutomaticImportActive = true;
                    Program.ConnectionsStorage.Update(NeverRun);
                    Program.ConnectionsStorage.SetConnectionProperty(NeverRun, "ImportFrom", new ConnectionProperty().SetValue(new DateTime(2026, 12, 1)));
                    // 3500 seconds ago is under the 3600-second interval, so NotDue must keep this
                    // exact time. 3700 seconds ago is over it, so Overdue must export.
                    DateTime Recent = DateTime.Now.AddSeconds(-3500);
                    Connection NotDue = Scheduled(Environment, true, Recent);
                    Connection Overdue = Scheduled(Environment, true, DateTime.Now.AddSeconds(-3700));
                    Connection Inactive = Scheduled(Environment, false, null);
                    // A folder with no list entry, which the scheduler pass must remove.
                    string Orphan = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(MachineList), Guid.NewGuid().ToString())).FullName;

                    string Log = RunProgram("/Scheduler");

                    Assert.Contains("Unhandled error occured during automatic export. Exception logged.", Log);
                    // No LastExportAt means the failed export was not recorded as a run. The
                    // inactive connection is likewise left untouched.
                    Assert.Null(Environment.Property(Failing, "LastExportAt"));
                    Assert.Equal("ok", Environment.Property(NeverRun, "LastExportState"));
                    Assert.Equal("ok", Environment.Property(NeverRun, "LastImportState"));
                    Assert.Equal("2026-12-11T14:30:00", Environment.Property(NeverRun, "ImportFrom"));
                    Assert.Equal(Recent.ToString("s"), Environment.Property(NotDue, "LastExportAt"));
                    Assert.Equal("ok", Environment.Property(Overdue, "LastExportState"));
                    Assert.Null(Environment.Property(Inactive, "LastExportAt"));
                    Assert.False(Directory.Exists(Orphan));
                    // END as the last line shows the pass finished despite the failed export.
                    Assert.EndsWith("END", Log.Trim());
                });
            }
        }

        [Fact]
        public void OtherArgumentsOnlyLogAndAMissingPohodaPathEndsTheRun()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                WithMachineDataFolder(Environment, () =>
                {
                    // Never exported, so it would run if the pass got that far.
                    Connection Due = Scheduled(Environment, true, null);

                    // Any argument other than /Scheduler is only logged. Two arguments are
                    // rejected because of their count.
                    Assert.Contains("CMD arguments: /Jiny", RunProgram("/Jiny"));
                    Assert.Contains("Invalid argument length.", RunProgram("/Scheduler /Scheduler"));

                    // a stored path that no longer exists is dropped, and nothing runs
                    new Config(MachineConfig).Set("PohodaExePath", Path.Combine(Environment.Directory, "neni", "Pohoda.exe"));
                    string Log = RunProgram("/Scheduler");
                    // With the stored path gone, the run ends before logging its arguments, the
                    // key is removed from the config, and Due stays unexported.
                    Assert.DoesNotContain("CMD arguments", Log);
                    Assert.False(new Config(MachineConfig).Exists("PohodaExePath"));
                    Assert.Null(Environment.Property(Due, "LastExportAt"));
                });
            }
        }

        [Fact]
        public void SchedulerSkipsAnExportOrImportThatIsAlreadyRunning()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                // Due for both directions. The lock names join a direction prefix with the
                // connection's Guid.
                Connection Connection = Scheduled(Environment, true, null);
                Connection.AutomaticImportActive = true;
                Program.ConnectionsStorage.Update(Connection);
                // named mutexes are not shared between processes under Mono, so the run locks are
                // held in this process and the scheduler pass is run here too
                TestEnvironment.WhileRunning(new[] { "obrozo.connector.export." + Connection.Guid, "obrozo.connector.import." + Connection.Guid },
                    () => typeof(Program).GetMethod("RunCMD", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "/Scheduler" } }));

                // Read from the test folder's main log, because this pass ran in this process.
                // Single requires exactly one log file.
                string Log = File.ReadAllText(Directory.GetFiles(Program.MainLogDirectory, "main.*.log").Single());
                Assert.Contains("Export already running manualy. Skipping automatic export.", Log);
                Assert.Contains("Import already running manualy. Skipping automatic import.", Log);
            }
        }

        [Fact]
        public void LoggersRemoveLogsAndDumpsOlderThanAWeek()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                string Directory = Path.Combine(Environment.Directory, "Log");
                // Keeps files for 7 days and writes logs into the folder given, with exception
                // dumps in an Exceptions folder below it.
                Logger Logger = new Logger("export", Directory, 7);
                // An exception writes a dump file under Exceptions as well as a line in the day's
                // log.
                Logger.Log(new InvalidOperationException("chyba"));
                string Dump = System.IO.Directory.GetFiles(Path.Combine(Directory, "Exceptions")).Single();
                // GetFiles lists only the top folder, so the dump in Exceptions is not counted and
                // the day's log must be the only file.
                string Log = System.IO.Directory.GetFiles(Directory).Single();
                Assert.Contains("chyba", File.ReadAllText(Dump));
                string OldLog = Path.Combine(Directory, "export.01-01-2026.log");
                File.WriteAllText(OldLog, "");
                // Mono reads a file's creation time from its change times.
                File.SetLastWriteTime(OldLog, DateTime.Now.AddDays(-8));
                File.SetLastWriteTime(Dump, DateTime.Now.AddDays(-8));

                // Building another Logger on the folder prunes files older than 7 days. The
                // 8-day-old log and dump go, and today's log stays.
                new Logger("export", Directory, 7);

                Assert.False(File.Exists(OldLog));
                Assert.False(File.Exists(Dump));
                Assert.True(File.Exists(Log));

                // a line that could not be written (its folder was removed) does not stop the next
                System.IO.Directory.Delete(Directory, true);
                // The write on the worker thread fails because the folder is gone. While that
                // thread is still alive, a write from another task must finish within 10 seconds,
                // so the failed write cannot have left the logger stuck.
                Exception Failed = TestEnvironment.WhileThreadLives(() => Logger.Log("ztracený řádek"), () =>
                {
                    System.IO.Directory.CreateDirectory(Directory);
                    Assert.True(System.Threading.Tasks.Task.Run(() => Logger.Log("další řádek")).Wait(10000));
                });
                // WhileThreadLives returns what the work threw, so the failure can be checked
                // after the thread ends.
                Assert.IsType<DirectoryNotFoundException>(Failed);
                Assert.Contains("další řádek", File.ReadAllText(System.IO.Directory.GetFiles(Directory).Single()));
            }
        }
    }
}
