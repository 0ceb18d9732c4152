using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace CydeZo.Utils
{
    class Process
    {
        public static System.Diagnostics.Process Execute(string Executable, string[] Params, int Timeout, Logger Logger)
        {
            // setup Proccess
            System.Diagnostics.Process Proccess = new System.Diagnostics.Process();
            Proccess.StartInfo.FileName = Executable;
            // Every parameter is quoted and inner quotes escaped; backslashes before a quote or at
            // the end are doubled so they stay backslashes. Null becomes an empty quoted argument.
            Proccess.StartInfo.Arguments = String.Join(" ", Params.Select(Value => "\"" + Regex.Replace(Regex.Replace(Value ?? "", "(\\\\*)\"", "$1$1\\\""), "(\\\\+)$", "$1$1") + "\"").ToArray());
            Proccess.StartInfo.CreateNoWindow = true;
            Proccess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Proccess.StartInfo.UseShellExecute = false;

            // execute
            Proccess.Start();

            // do not wait for a exit (after {timeout} seconds)
            if (!Proccess.WaitForExit(Timeout * 1000))
            {
                // kill process
                Proccess.Kill();

                // convert to output and throw
                throw new ProcessTimeoutException("Proccess was killed after specified timeout " + Timeout + "s was reached.");
            }

            // return cached proccess
            return Proccess;
        }
    }
}
