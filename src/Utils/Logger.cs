/*
 * Appends timestamped lines to one file per logger name per day, serialising writes from all
 * processes through a machine-wide named mutex. Each logged exception goes to its own GUID-named
 * file under Exceptions, and only the GUID is written to the main log. Construction creates that
 * folder and deletes older files.
 */
using System;
using System.IO;

namespace CydeZo.Utils
{
    public class Logger
    {
        private readonly string Name;
        private readonly string LogDirectory;
        private readonly string ExceptionsDirectory;
        /// <summary>
        /// Always overwritten by the constructor; an empty PrefixLocal gives "[]".
        /// </summary>
        private readonly string Prefix = "[]";

        public Logger(string NameLocal, string LogDirectoryLocal, int CleanupInterval, string PrefixLocal="")
        {
            Name = NameLocal;
            LogDirectory = LogDirectoryLocal;
            Prefix = String.Format("[{0}]", PrefixLocal);

            // složka pro ukládání výjimek
            ExceptionsDirectory = Path.Combine(LogDirectory, "Exceptions");
            if (!Directory.Exists(ExceptionsDirectory))
            {
                Filesystem.CreateDirectory(ExceptionsDirectory);
            };

            // vyčištění starých logů
            Cleanup(CleanupInterval);
        }

        public void Log(string Message)
        {
            // Named and global, so the GUI and scheduler processes take turns writing, not just
            // threads within one process.
            using (System.Threading.Mutex Mutex = MutexFactory.Create(false, "obrozo.connector.log")){
                Mutex.WaitOne();
                try
                {
                    // The day is written as dd-MM-yyyy, so a new file starts with the first line
                    // logged after midnight.
                    string LogFilename = Path.Combine(LogDirectory, String.Format("{0}.{1}.log", this.Name, DateTime.Now.ToString("dd-MM-yyyy")));

                    // pokud soubor s logem neexistuje, vytvoří se nový
                    if (!File.Exists(LogFilename))
                    {
                        // Created empty first so the Users rule is in place before any content is
                        // appended.
                        File.Create(LogFilename).Close();
                        Filesystem.SetFileAccessRules(LogFilename);
                    }

                    // přidej řádek
                    using (StreamWriter Writer = File.AppendText(LogFilename))
                    {
                        // Each line has the form "[local time] [prefix] message".
                        Writer.WriteLine("[{0}] {1} {2}", DateTime.Now, Prefix, Message);
                    }
                }
                finally
                {
                    // uvolní se i po chybě zápisu, jinak by další zápisy čekaly navždy
                    Mutex.ReleaseMutex();
                }
            };
        }

        public void Log(Exception e)
        {
            // Dump writes the exception file outside the mutex; the file name comes from a new
            // GUID, so two dumps never share a file.
            Log(String.Format("Exception: {0} (logged: {1})", e.GetType(), Dump(e)));
        }

        private string Dump(Exception e)
        {
            // vygeneruje unikátní jméno souboru
            string ExceptionGuid = Guid.NewGuid().ToString();

            // vytvoření souboru v složce logů
            string ExceptionFile = Path.Combine(ExceptionsDirectory, String.Format("{0}.log", ExceptionGuid));

            // vytvoř výjimku v této složce
            using (StreamWriter Writer = new StreamWriter(ExceptionFile))
            {
                Writer.Write(e.ToString());
                Writer.Close();
                Filesystem.SetFileAccessRules(ExceptionFile);
            }

            return ExceptionGuid;
        }

        private void Cleanup(int CleanupInterval)
        {
            // E.g. an interval of 7 deletes files created more than 7×24 hours ago; CreationTime
            // is used, so a daily file is judged by when it was first created.
            DateTime DateTimeLimit = DateTime.Now.Subtract(TimeSpan.FromDays(CleanupInterval));

            // smaže logy starší než X dní
            string[] DirectoriesForCleanup = { ExceptionsDirectory, LogDirectory };
            foreach (var Directory in DirectoriesForCleanup)
            {
                // GetFiles does not recurse, which is why Exceptions is listed separately from
                // LogDirectory; errors are caught per file, so a locked file does not stop the
                // rest.
                foreach (var File in System.IO.Directory.GetFiles(Directory))
                {
                    FileInfo FileInfo = new FileInfo(File);
                    try
                    {
                        if (FileInfo.CreationTime < DateTimeLimit)
                        {
                            FileInfo.Delete();
                        };
                    }
                    catch (Exception)
                    { 
                        // ignore errors
                    };
                }
            };
        }
    }
}
