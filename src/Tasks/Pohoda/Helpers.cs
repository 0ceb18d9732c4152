/*
 * Runs the program at PohodaExecuteblePath and checks its XML output, turning every failure into
 * Czech lines appended to Summary, followed by a PohodaExecuteException or a
 * PohodaVerificationException. ExecutePohoda covers the run itself: a timeout or a nonzero exit
 * code. VerifyPohodaOutput covers the output file: whether it exists, and the state attribute of
 * its first rsp:responsePack element. Callers thus get both a readable report in Summary and an
 * exception to stop on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;

using CydeZo.Utils;

namespace CydeZo.Tasks.Pohoda
{
    class Helpers
    {
        /// <summary>
        /// Execute Pohoda.exe with given evidence, ico and format
        /// </summary>
        /// <exception cref="PohodaExecuteException"></exception>
        public static void ExecutePohoda(string PohodaExecuteblePath, string[] PohodaParams, Summary Summary, Logger Logger, int Timeout = 1800)
        {
            int Result;
            try
            {
                // Process.Execute receives the timeout in seconds (1800 by default) and the
                // Logger; only the ExitCode of its result is used.
                Result = Process.Execute(PohodaExecuteblePath, PohodaParams, Timeout, Logger).ExitCode;
            }
            catch (ProcessTimeoutException)
            {
                // A timeout is reported and rethrown as PohodaExecuteException; any other
                // exception from Process.Execute passes through unchanged without a Summary entry.
                Summary.WriteLine("");
                Summary.WriteLine("CHYBA:");
                Summary.WriteLine("Pohoda nevrátila výsledek během časového limitu (" + Timeout + "s) a byla ukončena.");
                Summary.WriteLine("Kontaktujte technickou podporu.");
                throw new PohodaExecuteException("Pohoda timeout after "+ Timeout  + "s.");
            }

            // Zero counts as success and returns silently; any other code writes a report and
            // throws.
            if (Result != 0)
            {
                // Code -6 gets its own advice to install an update and restart; every other
                // nonzero code gets a generic text that includes the code, for example exit code 3
                // is written as "(3)".
                if (Result == -6)
                {
                    Summary.WriteLine("");
                    Summary.WriteLine("CHYBA:");
                    Summary.WriteLine("Pohoda vrátila chybový kód -6.");
                    Summary.WriteLine("");
                    Summary.WriteLine("ŘEŠENÍ:");
                    Summary.WriteLine("Zkontrolujte zda není dostupná aktualizace Pohody a nainstalujte ji.");
                    Summary.WriteLine("Poté restartujte Pohodu, popřípadě počítač na kterém běží.");
                }
                else
                {
                    Summary.WriteLine("");
                    Summary.WriteLine("CHYBA:");
                    Summary.WriteLine("Pohoda vrátila neošetřený chybový kód (" + Result + ").");
                    Summary.WriteLine("Kontaktujte technickou podporu.");
                }
                throw new PohodaExecuteException("Pohoda returned exit code " + Result + ".");
            }
        }

        /// <summary>
        /// Pokud neexistuje uvadi z jakeho duvodu selhala
        /// </summary>
        /// <param name="OutputFile"></param>
        /// <param name="Summary"></param>
        public static void VerifyPohodaOutput(string OutputFile, Summary Summary)
        {
            // A missing output file fails before any XML is read.
            if (!File.Exists(OutputFile))
            {
                Summary.WriteLine("");
                Summary.WriteLine("CHYBA:");
                Summary.WriteLine("Pohoda nevytvořila výstupní soubor.");
                Summary.WriteLine("Kontaktujte technickou podporu.");
                throw new PohodaVerificationException("Output file does not exists. (file: " + OutputFile + ")");
            }
            using (System.Xml.XmlReader OutputReader = XmlReader.Create(OutputFile))
            {
                // Only the first rsp:responsePack element found is checked.
                System.Xml.Linq.XElement ResponsePack = Xml.ElementsNamed(OutputReader, "rsp:responsePack", true).FirstOrDefault();
                if (ResponsePack != null)
                {
                    // Any state other than "ok" is an error; its note attribute is copied into
                    // both Summary and the exception message.
                    if (ResponsePack.Attribute("state").Value != "ok")
                    {
                        System.Xml.Linq.XAttribute ExceptionNote = ResponsePack.Attribute("note");
                        Summary.WriteLine("");
                        Summary.WriteLine("CHYBA:");
                        Summary.WriteLine("Pohoda vrátila chybu:");
                        Summary.WriteLine("");
                        Summary.WriteLine(ExceptionNote.Value);
                        Summary.WriteLine("");
                        Summary.WriteLine("Kontaktujte technickou podporu.");
                        throw new PohodaVerificationException("Output file contains error. (note: " + ExceptionNote.Value + ", file: " + OutputFile + ")");
                    }
                }
                else
                {
                    // Output with no responsePack element cannot be verified and is treated as a
                    // failure, not a success.
                    Summary.WriteLine("");
                    Summary.WriteLine("CHYBA:");
                    Summary.WriteLine("Nastala chyba při ověření výstupního souboru.");
                    Summary.WriteLine("Kontaktujte technickou podporu.");
                    throw new PohodaVerificationException("Output file can not be verified. (file: " + OutputFile + ")");
                }
            }
        }

        /// <summary>
        /// Výjimka
        /// </summary>
        [Serializable]
        public class PohodaExecuteException : System.Exception
        {
            /// <summary>
            /// Usual exception constructor set, including the protected serialization constructor
            /// that goes with [Serializable].
            /// </summary>
            public PohodaExecuteException() { }
            public PohodaExecuteException(string message) : base(message) { }
            public PohodaExecuteException(string message, System.Exception inner) : base(message, inner) { }
            protected PohodaExecuteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        }

        /// <summary>
        /// Výjimka
        /// </summary>
        [Serializable]
        public class PohodaVerificationException : System.Exception
        {
            /// <summary>
            /// Same constructor set as PohodaExecuteException; it is thrown only by
            /// VerifyPohodaOutput.
            /// </summary>
            public PohodaVerificationException() { }
            public PohodaVerificationException(string message) : base(message) { }
            public PohodaVerificationException(string message, System.Exception inner) : base(message, inner) { }
            protected PohodaVerificationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        }
    }
}
