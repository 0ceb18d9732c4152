using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CydeZo.Model;
using CydeZo.Model.Entities;
using CydeZo.Utils;

// Program's statics are process-wide, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CydeZo.Tests
{
    /// <summary>
    /// Sets Program's statics as Main sets them, over a temporary data folder, with a copy of the
    /// accounting program's stand-in and its demo company beside it, and optionally the e-shop API
    /// replacement started on a free port of 127.0.0.1 over a copy of its demo data.
    /// </summary>
    class TestEnvironment : IDisposable
    {
        // tests/bin/{Configuration}/net48; CodeBase, as the runner may load a shadow copy
        static readonly string BinDirectory = Path.GetDirectoryName(new Uri(typeof(TestEnvironment).Assembly.CodeBase).LocalPath);
        public static readonly string Configuration = new DirectoryInfo(BinDirectory).Parent.Name;
        public static readonly string Root = Path.GetFullPath(Path.Combine(BinDirectory, "..", "..", "..", ".."));

        public readonly string Directory = Path.Combine(Path.GetTempPath(), "cydezo-tests-" + Guid.NewGuid());
        public string CompanyDirectory => Path.Combine(Directory, "pohoda", "data", "demo");
        public string EshopDirectory => Path.Combine(Directory, "eshop", "demo");
        private System.Diagnostics.Process EshopApi;

        public TestEnvironment(bool StartEshop = true)
        {
            Program.DataDirectory = Path.Combine(Directory, "ObroZoConnector");
            Program.ConnectionsDirectory = Path.Combine(Program.DataDirectory, "Connections");
            Program.MainLogDirectory = Path.Combine(Program.DataDirectory, "Log");
            System.IO.Directory.CreateDirectory(Program.ConnectionsDirectory);
            System.IO.Directory.CreateDirectory(Program.MainLogDirectory);
            Program.IsGUI = false;
            Program.IsCMD = true;
            Program.RunGuid = Guid.NewGuid().ToString();
            Program.MainLogger = new Logger("main", Program.MainLogDirectory, 7, Program.RunGuid);
            Program.Config = new Config(Path.Combine(Program.DataDirectory, "config.json"));
            Program.ConnectionsStorage = new ConnectionsStorage(Program.ConnectionsDirectory);

            string PohodaBin = Path.Combine(Root, "stubs", "Pohoda", "bin", Configuration, "net48");
            CopyDirectory(Path.Combine(Root, "stubs", "Pohoda", "data"), Path.Combine(Directory, "pohoda", "data"));
            File.Copy(Path.Combine(PohodaBin, "Pohoda.exe"), Path.Combine(Directory, "pohoda", "Pohoda.exe"));
            Program.Config.Set("PohodaExePath", Path.Combine(Directory, "pohoda", "Pohoda.exe"));

            if (StartEshop)
            {
                CopyDirectory(Path.Combine(Root, "stubs", "EshopApi", "data"), Path.Combine(Directory, "eshop"));
                TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
                Listener.Start();
                int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
                Listener.Stop();
                EshopApi = System.Diagnostics.Process.Start(new ProcessStartInfo("dotnet",
                    "\"" + Path.Combine(Root, "stubs", "EshopApi", "bin", Configuration, "net10.0", "EshopApi.dll") + "\" --urls http://127.0.0.1:" + Port + " --data \"" + Path.Combine(Directory, "eshop") + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
                EshopApi.StandardOutput.ReadLine(); // the first line comes once it listens
                Program.Config.Set("ApiUrlPrefix", "http://127.0.0.1:" + Port + "/");
            }
        }

        /// <summary>
        /// A ready, active connection to the demo project and demo company, made through the storage.
        /// </summary>
        public Connection NewConnection(string PohodaParams = "")
        {
            Connection Connection = new Connection();
            Program.ConnectionsStorage.Create(Connection);
            Connection.Name = "Demo";
            Connection.ProjectName = "demo";
            Connection.ProjectApiKey = "tajny-klic";
            Connection.PohodaVatNumber = "12345678";
            Connection.PohodaDatabaseFile = "demo";
            Connection.PohodaCompanyDataDirectory = CompanyDirectory;
            Connection.PohodaParams = PohodaParams;
            Connection.Ready = true;
            Connection.Active = true;
            Program.ConnectionsStorage.Update(Connection);
            return Program.ConnectionsStorage.Get(Connection.Guid);
        }

        public string Property(Connection Connection, string Key)
        {
            return Program.ConnectionsStorage.GetConnectionProperty(Connection, Key).Value;
        }

        /// <summary>
        /// Files the e-shop API replacement stored under the demo project's folder for a route.
        /// </summary>
        public string[] Stored(string Route)
        {
            string RouteDirectory = Path.Combine(EshopDirectory, Route);
            return System.IO.Directory.Exists(RouteDirectory) ? System.IO.Directory.GetFiles(RouteDirectory).Select(Path.GetFileName).OrderBy(Name => Name).ToArray() : new string[0];
        }

        /// <summary>
        /// Runs the action while another thread holds the named run locks, as running tasks do.
        /// </summary>
        public static void WhileRunning(string[] LockNames, Action Action)
        {
            Mutex[] Locks = null;
            WhileThreadLives(() => Locks = LockNames.Select(Name => MutexFactory.Create(true, Name)).ToArray(), Action, () =>
            {
                foreach (Mutex Lock in Locks)
                {
                    Lock.ReleaseMutex();
                    Lock.Dispose();
                }
            });
        }

        /// <summary>
        /// Runs Work on another thread that stays alive, as the window's worker threads do, while
        /// the action runs here; Finish runs on that thread before it ends. Returns what Work threw.
        /// </summary>
        public static Exception WhileThreadLives(Action Work, Action Action, Action Finish = null)
        {
            Exception Error = null;
            using (ManualResetEvent Done = new ManualResetEvent(false))
            using (ManualResetEvent End = new ManualResetEvent(false))
            {
                Thread Worker = new Thread(() =>
                {
                    try
                    {
                        Work();
                    }
                    catch (Exception E)
                    {
                        Error = E;
                    }
                    Done.Set();
                    End.WaitOne();
                    Finish?.Invoke();
                });
                Worker.Start();
                Done.WaitOne();
                try
                {
                    Action();
                }
                finally
                {
                    End.Set();
                    Worker.Join();
                }
            }
            return Error;
        }

        static void CopyDirectory(string Source, string Target)
        {
            System.IO.Directory.CreateDirectory(Target);
            foreach (string File in System.IO.Directory.GetFiles(Source))
                System.IO.File.Copy(File, Path.Combine(Target, Path.GetFileName(File)));
            foreach (string Subdirectory in System.IO.Directory.GetDirectories(Source))
                CopyDirectory(Subdirectory, Path.Combine(Target, Path.GetFileName(Subdirectory)));
        }

        public void Dispose()
        {
            if (EshopApi != null && !EshopApi.HasExited)
            {
                EshopApi.Kill();
                EshopApi.WaitForExit();
            }
            for (int Attempt = 0; Attempt < 5; Attempt++)
            {
                try
                {
                    System.IO.Directory.Delete(Directory, true);
                    return;
                }
                catch (IOException)
                {
                    Thread.Sleep(200);
                }
            }
        }
    }
}
