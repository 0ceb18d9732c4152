/*
 * Checks the two helpers around a run of the accounting program: ExecutePohoda starts a process
 * and turns a nonzero exit code or a timeout into PohodaExecuteException, and VerifyPohodaOutput
 * accepts only a responsePack whose state is ok. Both write their failure text into the Summary
 * passed in and leave it empty on success. One Summary collects several failures in turn, so each
 * Contains only checks that the latest message was added.
 */
using System.IO;
using CydeZo.Tasks.Pohoda;
using CydeZo.Utils;
using Xunit;

namespace CydeZo.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void ExecutePohodaFailsOnExitCodesAndTimeoutWithSummary()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Summary Summary = new Summary();
                // /bin/sh with -c gives an exact exit code or duration; exit 0 must add nothing to
                // the summary.
                Helpers.ExecutePohoda("/bin/sh", new[] { "-c", "exit 0" }, Summary, Program.MainLogger);
                Assert.Equal("", Summary.ToString());

                Assert.Throws<Helpers.PohodaExecuteException>(() => Helpers.ExecutePohoda("/bin/sh", new[] { "-c", "exit 3" }, Summary, Program.MainLogger));
                Assert.Contains("Pohoda vrátila neošetřený chybový kód (3).", Summary.ToString());

                // The trailing 1 is the time limit in seconds, as the "(1s)" in the message shows;
                // sleep 10 exceeds it.
                Assert.Throws<Helpers.PohodaExecuteException>(() => Helpers.ExecutePohoda("/bin/sh", new[] { "-c", "sleep 10" }, Summary, Program.MainLogger, 1));
                Assert.Contains("Pohoda nevrátila výsledek během časového limitu (1s) a byla ukončena.", Summary.ToString());
            }
        }

        [Fact]
        public void VerifyPohodaOutputAcceptsOnlyAnOkResponsePack()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                string Output = Path.Combine(Environment.Directory, "output.xml");
                Summary Summary = new Summary();

                Assert.Throws<Helpers.PohodaVerificationException>(() => Helpers.VerifyPohodaOutput(Output, Summary));
                Assert.Contains("Pohoda nevytvořila výstupní soubor.", Summary.ToString());

                // The note attribute of an error response is copied into the summary.
                File.WriteAllText(Output, "<rsp:responsePack xmlns:rsp=\"urn:rsp\" state=\"error\" note=\"Chybné IČ.\"/>");
                Assert.Throws<Helpers.PohodaVerificationException>(() => Helpers.VerifyPohodaOutput(Output, Summary));
                Assert.Contains("Chybné IČ.", Summary.ToString());

                // A well-formed document with another root element is rejected with its own
                // general message.
                File.WriteAllText(Output, "<jiny/>");
                Assert.Throws<Helpers.PohodaVerificationException>(() => Helpers.VerifyPohodaOutput(Output, Summary));
                Assert.Contains("Nastala chyba při ověření výstupního souboru.", Summary.ToString());

                // A fresh Summary, so the empty check concerns only the ok response.
                Summary = new Summary();
                File.WriteAllText(Output, "<rsp:responsePack xmlns:rsp=\"urn:rsp\" state=\"ok\"/>");
                Helpers.VerifyPohodaOutput(Output, Summary);
                Assert.Equal("", Summary.ToString());
            }
        }
    }
}
