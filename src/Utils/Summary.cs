/*
 * Collects lines in memory and joins them with the platform newline, either for ToString or to
 * overwrite a file in a single write.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CydeZo.Utils
{
    class Summary
    {
        public void WriteLine(string Line)
        {
            this.Lines.Add(Line);
        }

        public void WriteToFile(string FilePath)
        {
            File.WriteAllText(FilePath, this.ToString());
        }

        public override string ToString()
        {
            return String.Join(Environment.NewLine, Lines);
        }

        private List<string> Lines = new List<string>();
    }
}
