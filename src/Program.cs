/*
 * Picks a windowed mode when no arguments are given and a command-line scheduler mode otherwise.
 * Either way it first prepares the shared data, connection and log folders, then fills static
 * state (run id, logger, config, connection storage) that other code, such as Http.Client.GetUrl,
 * reads through Program's fields. CheckDirectories must run before the logger is created because
 * the logger writes into MainLogDirectory. Startup must run before either mode because both use
 * Config and ConnectionsStorage. The scheduler runs due exports and imports for active
 * connections, while the GUI opens one main window per machine; afterwards old connection data is
 * cleaned up and END is logged.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using CydeZo.Model;
using System.Collections.Generic;
using CydeZo.Utils;
using CydeZo.Properties;
using CydeZo.Tasks.Pohoda;

namespace CydeZo
{
    static class Program
    {
        public static string Version = "2.0.18";
        /// <summary>
        /// A new GUID for each process, used as the logger prefix so every line from one run
        /// carries the same bracketed id and lines from runs writing to the shared daily log at
        /// once can be told apart.
        /// </summary>
        public static string RunGuid;

        /// <summary>
        /// Set once in Main from the argument count; IsCMD is always the negation of IsGUI.
        /// </summary>
        public static bool IsGUI;
        public static bool IsCMD;

        /// <summary>
        /// Filled by CheckDirectories, all under the common application data folder, so every
        /// account on the machine reads and writes the same files.
        /// </summary>
        public static string DataDirectory;
        public static string ConnectionsDirectory;
        public static string MainLogDirectory;

        /// <summary>
        /// Config and ConnectionsStorage stay null until Startup runs.
        /// </summary>
        public static Config Config;
        public static Logger MainLogger;
        public static ConnectionsStorage ConnectionsStorage;

        [STAThread]
        static void Main(string[] Args)
        {
            // Runs first because the logger and storage created below need these folders to exist.
            CheckDirectories();

            // Any argument at all selects CMD mode, even an unknown one; RunCMD then logs and
            // ignores anything it does not accept.
            IsGUI = (Args.Length == 0);
            IsCMD = !IsGUI;

            RunGuid = Guid.NewGuid().ToString();

            if (IsGUI)
            {
                // Applied only in GUI mode, before any form is created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
            }

            // The logger deletes its files older than 7 days while being constructed, and tags
            // each line with RunGuid.
            MainLogger = new Logger("main", MainLogDirectory, 7, RunGuid);
            MainLogger.Log(String.Format("START (version: {0}, mode: {1})", Version, IsGUI ? "GUI" : "CMD"));

            // A process-wide setting made before any HTTP request is sent, so outgoing HTTPS uses
            // TLS 1.2; the value that results is logged next.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            MainLogger.Log(String.Format("ServicePointManager.SecurityProtocol: {0}", System.Net.ServicePointManager.SecurityProtocol));

            // If the executable check fails, Startup ends the process itself through
            // Environment.Exit, so neither mode runs, Cleanup is skipped and END is not logged.
            if (!Startup())
            {
                return;
            }

            if (IsGUI)
            {
                RunGUI();
            }
            else
            {
                RunCMD(Args);
            };

            // In GUI mode this is reached only after the main window closes or the
            // duplicate-instance warning is dismissed.
            Cleanup();
            MainLogger.Log("END");
        }

        private static void RunGUI()
        {
            // kontrola jestli je program již spuštěný
            bool IsNewInstance;
            // The Global\ prefix makes the mutex name visible across all sessions, so
            // IsNewInstance is true only for the first GUI process on the machine, even when a
            // second one starts under another user; the using block keeps the handle for the whole
            // Application.Run call.
            using (Mutex Mutex = new Mutex(true, "Global\\obrozo.connector.gui.run", out IsNewInstance))
            {
                if (IsNewInstance)
                {
                    // spuštění formuláře
                    Application.Run(new Interface.MainWindow());
                }
                else
                {
                    // program je již spuštěný
                    MessageBox.Show("Program je již spuštěn.", "Varování", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        /// <summary>
        /// Accepts exactly one argument, and only "/Scheduler" (compared case-sensitively) does any
        /// work; another single argument is logged and nothing else happens.
        /// </summary>
        private static void RunCMD(string[] Args)
        {
            // povolené argumenty
            // /Scheduler

            // nebyl zadaný žádný argument pro spuštění konektoru v režimu CMD
            if (Args.Length != 1)
            {
                // In practice this means several arguments, because zero arguments selects GUI
                // mode and never reaches here.
                MainLogger.Log("Invalid argument length.");
                return;
            };

            MainLogger.Log("CMD arguments: " + (String.Join(" ", Args)));

            // zpracování argumentů

            // /Scheduler
            if (Args[0] == "/Scheduler")
            {
                // Captured once, so every connection in this pass is compared against the same
                // instant.
                DateTime DateTimeNow = DateTime.Now; // získání aktuálního času
                MainLogger.Log("Checking connections schedules. (now: " + DateTimeNow.ToString() + ")");

                // Keys are connection GUIs used to load each connection and values are names used
                // only in the log lines.
                List<KeyValuePair<string, string>> ConnectionsList = new List<KeyValuePair<string, string>>(ConnectionsStorage.GetList());
                for (int i = 0; i < ConnectionsList.Count; i++)
                {
                    Model.Entities.Connection ConnectionCurrent = ConnectionsStorage.Get(ConnectionsList[i].Key);

                    if (ConnectionCurrent.Active)
                    {
                        // automatický export
                        if (ConnectionCurrent.AutomaticExportActive)
                        {
                            // The export is due when it has never run (null) or when last time
                            // plus interval is strictly earlier than now; e.g. last at 10:00 with
                            // interval 3600 s is due at 11:00:01 but not at exactly 11:00.
                            DateTime? LastExportAt = ConnectionsStorage.GetConnectionProperty(ConnectionCurrent, "LastExportAt").ToDateTime();
                            if (LastExportAt == null || (LastExportAt != null && LastExportAt?.AddSeconds(ConnectionCurrent.AutomaticExportInterval) < DateTimeNow))
                            {
                                MainLogger.Log("Starting automatic export. (name: " + ConnectionsList[i].Value + " guid: " + ConnectionsList[i].Key + " lastAt: " + (LastExportAt != null ? LastExportAt.ToString() : "-") + ", interval: " + ConnectionCurrent.AutomaticExportInterval + "s).");

                                try
                                {
                                    // ExportAlreadyRunningException is caught on its own so it is
                                    // logged as a skip; any other exception goes to its own file
                                    // via Logger.Log(Exception), and the loop continues with the
                                    // import and the remaining connections.
                                    Tasks.Pohoda.Export Export = new Tasks.Pohoda.Export(ConnectionCurrent);
                                    Export.Run();
                                }
                                catch (ExportAlreadyRunningException)
                                {
                                    MainLogger.Log("Export already running manualy. Skipping automatic export.");
                                }
                                catch (Exception ex)
                                {
                                    MainLogger.Log("Unhandled error occured during automatic export. Exception logged.");
                                    MainLogger.Log(ex);
                                };
                            };
                        }

                        // automatický import
                        if (ConnectionCurrent.AutomaticImportActive)
                        {
                            // Checked the same way as the export but with its own timestamp and
                            // interval; for one connection a due export always runs before a due
                            // import.
                            DateTime? LastImportAt = ConnectionsStorage.GetConnectionProperty(ConnectionCurrent, "LastImportAt").ToDateTime();
                            if (LastImportAt == null || (LastImportAt != null && LastImportAt?.AddSeconds(ConnectionCurrent.AutomaticImportInterval) < DateTimeNow))
                            {
                                MainLogger.Log("Starting automatic import. (name: " + ConnectionsList[i].Value + " guid: " + ConnectionsList[i].Key + " lastAt: " + (LastImportAt != null ? LastImportAt.ToString() : "-") + ", interval: " + ConnectionCurrent.AutomaticImportInterval + "s).");

                                try
                                {
                                    Import Import = new Tasks.Pohoda.Import(ConnectionCurrent);
                                    Import.Run();
                                }
                                catch (ImportAlreadyRunningException)
                                {
                                    MainLogger.Log("Import already running manualy. Skipping automatic import.");
                                }
                                catch (Exception ex)
                                {
                                    MainLogger.Log("Unhandled error occured during automatic import. Exception logged.");
                                    MainLogger.Log(ex);
                                };
                            };
                        }
                    };
                };
            };
        }

        /// <summary>
        /// Builds three nested paths and creates only the missing ones through
        /// Filesystem.CreateDirectory, which also grants the Users group full control, so runs
        /// under different accounts can share the files; folders that already exist are left
        /// untouched.
        /// </summary>
        private static void CheckDirectories()
        {
            // data gui nastavení, připojení etc.
            DataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ObroZoConnector");
            if (!Directory.Exists(DataDirectory))
            {
                Filesystem.CreateDirectory(DataDirectory);
            };

            // obsahuje nastavení jednotlivých propojení eshopu se systémem Pohoda
            ConnectionsDirectory = Path.Combine(DataDirectory, "Connections");
            if (!Directory.Exists(ConnectionsDirectory))
            {
                Filesystem.CreateDirectory(ConnectionsDirectory);
            };

            // logy
            MainLogDirectory = Path.Combine(DataDirectory, "Log");
            if (!Directory.Exists(MainLogDirectory))
            {
                Filesystem.CreateDirectory(MainLogDirectory);
            };
        }

        private static bool Startup()
        {
            // konfigurace
            Config = new Config(Path.Combine(DataDirectory, "config.json"));

            // úložiště propojení eshopu se systémem pohoda
            ConnectionsStorage = new ConnectionsStorage(ConnectionsDirectory);

            if (!CheckPohodaExeConfig()){
                Environment.Exit(0);
            }

            return true;
        }

        private static void Cleanup()
        {
            // Passes 7, the same number the main logger uses as its day count.
            ConnectionsStorage.Cleanup(7);
        }

        /// <summary>
        /// Returns true when the stored path points to an existing file; a stored path that no
        /// longer exists is deleted so the user is asked again. CMD mode cannot show dialogs and
        /// returns false at once. GUI mode loops until a valid path is saved or the user presses
        /// Cancel.
        /// </summary>
        private static bool CheckPohodaExeConfig()
        {
            const string PohodaExeFilename = "Pohoda.exe";
            const string PohodaExeConfigKey = "PohodaExePath";

            // if pohoda exe config exists
            if (Config.Exists(PohodaExeConfigKey))
            {
                // set path is valid
                if (File.Exists(Config.Get(PohodaExeConfigKey, null)))
                {
                    // config is valid
                    return true;
                }
                else
                {
                    // config is invalid, set path doesn't exists
                    Config.Delete(PohodaExeConfigKey);
                }
            }

            // if config isnt valid, but the CMD mode is enabled
            if (IsCMD)
            {
                return false;
            };

            // try to set path to .exe file by asking user
            while (!Config.Exists(PohodaExeConfigKey))
            {
                // ask
                if (MessageBox.Show("Při prvním spuštění konektoru je třeba vybrat cestu k souboru " + PohodaExeFilename + " (ve složce s nainstalovanou Pohodou).", "Konfigurace", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    // user want to end
                    return false;
                }

                // show pick file dialog
                OpenFileDialog FileDialog = new OpenFileDialog();
                // The file name serves as both the label and the pattern, so the dialog lists only
                // files with exactly that name.
                FileDialog.Filter = PohodaExeFilename + "|" + PohodaExeFilename;
                FileDialog.Title = "Vyberte cestu k souboru " + PohodaExeFilename;
                if (FileDialog.ShowDialog() == DialogResult.OK)
                {
                    // set
                    if (File.Exists(FileDialog.FileName))
                    {
                        // Only a file whose name equals PohodaExeFilename exactly (case-sensitive)
                        // is saved; any other choice, or closing the dialog, leaves the key
                        // missing and the loop asks again.
                        if (Path.GetFileName(FileDialog.FileName) == PohodaExeFilename)
                        {
                            Config.Set(PohodaExeConfigKey, FileDialog.FileName);
                        }
                    }
                }
            };

            return true;
        }
    }
}
