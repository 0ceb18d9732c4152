/*
 * Drives whole export runs in a prepared test environment and checks what reached the e-shop side,
 * the connection properties and the run summary. Each test builds connections through the
 * environment and saves its changes to connection storage before calling RunExport. RunExport
 * rereads the connection by guid, so a change that was not saved would not take effect.
 * UploadedStockIds reads back the product files the e-shop side received. The Stored lists are
 * compared as exact ordered arrays across cases for success, filtering and splitting, the files
 * cache, error reporting and refusal of a concurrent run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CydeZo.Model.Entities;
using CydeZo.Tasks.Pohoda;
using Xunit;

namespace CydeZo.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// XML namespace of the stock elements; the lookups in UploadedStockIds match only elements
        /// in this namespace.
        /// </summary>
        static readonly XNamespace Stk = "http://www.stormware.cz/schema/version_2/stock.xsd";

        /// <summary>
        /// Builds the export from the stored copy of the connection, not from the passed object, so
        /// only changes saved through ConnectionsStorage.Update or SetConnectionProperty are seen;
        /// the guid is the only field read from the argument.
        /// </summary>
        static Export RunExport(Connection Connection)
        {
            // as the detail window and the scheduler do it
            Export Export = new Export(Program.ConnectionsStorage.Get(Connection.Guid));
            // When Run throws, as the concurrency test expects, nothing is returned and the
            // exception reaches the caller's Assert.Throws.
            Export.Run();
            return Export;
        }

        /// <summary>
        /// Stock ids in every products upload the e-shop API replacement stored, in order.
        /// </summary>
        static string[] UploadedStockIds(TestEnvironment Environment)
        {
            // Opens each stored products file under the e-shop directory in listed order and
            // flattens the id of every stockHeader in document order; a header without an id
            // yields null through the explicit string cast rather than throwing.
            return Environment.Stored("products").SelectMany(File => XDocument.Load(Path.Combine(Environment.EshopDirectory, "products", File))
                .Descendants(Stk + "stockHeader").Select(Header => (string)Header.Element(Stk + "id"))).ToArray();
        }

        [Fact]
        public void ExportUploadsProductsPicturesFilesAndCategories()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = Environment.NewConnection();
                // a backslash before the closing quote stays in the password
                Connection.PohodaPassword = "heslo\\";
                Program.ConnectionsStorage.Update(Connection);
                // Together with the further second subtracted in the check below, ExportFrom may
                // lie up to two seconds before this point and still pass.
                DateTime Start = DateTime.Now.AddSeconds(-1);

                Export Export = RunExport(Connection);

                Assert.Contains("Konečný stav:  OK", Export.Summary.ToString());
                // Three products go out with default settings; the picture, file and category
                // lists below are exact ordered arrays, so an extra or reordered upload fails the
                // test.
                Assert.Equal(new[] { "1", "2", "3" }, UploadedStockIds(Environment));
                Assert.Equal(new[] { "hrnek.png", "talir.png" }, Environment.Stored("product-image"));
                Assert.Equal(new[] { "navod.txt" }, Environment.Stored("product-file"));
                Assert.Equal(new[] { "data_1.xml" }, Environment.Stored("categories"));
                Assert.Equal(new[] { "1.png" }, Environment.Stored("category-image"));
                Assert.Equal("ok", Environment.Property(Connection, "LastExportState"));
                Assert.True(DateTime.Parse(Environment.Property(Connection, "ExportFrom")) >= Start.AddSeconds(-1));
                // The run also writes its summary to summary.txt in a per-run folder named by
                // LastExportId under the connection's Exports folder, and that text must equal the
                // in-memory summary exactly.
                Assert.Equal(Export.Summary.ToString(), File.ReadAllText(Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Exports", Environment.Property(Connection, "LastExportId"), "summary.txt")));
            }
        }

        [Fact]
        public void ExportHonoursStorageFilterExportFromAndSplitParts()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = Environment.NewConnection();
                // With this filter value only stock id 3 is uploaded, so the value is not matched
                // against stock ids directly.
                Connection.PohodaStorageFilter = "2";
                Program.ConnectionsStorage.Update(Connection);
                RunExport(Connection);
                Assert.Equal(new[] { "3" }, UploadedStockIds(Environment));

                // nothing changed since the last export: products are skipped, not an error
                Export Unchanged = RunExport(Connection);
                Assert.Contains("Export produktů byl přeskočen.", Unchanged.Summary.ToString());
                // Single confirms that the skipped run added no products file.
                Assert.Single(Environment.Stored("products"));

                // Removing the products folder clears the earlier files, so the list checked below
                // holds only the split run's output.
                Directory.Delete(Path.Combine(Environment.EshopDirectory, "products"), true);
                Connection.PohodaStorageFilter = "1;2";
                Program.ConnectionsStorage.Update(Connection);
                // Replaces the ExportFrom saved by the previous runs before the split run starts.
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "ExportFrom", new ConnectionProperty().SetValue(new DateTime(2026, 12, 2)));
                // The split setting is read from split.txt in the company directory; with "1" the
                // two stock ids 2 and 3 end up in two data files.
                File.WriteAllText(Path.Combine(Environment.CompanyDirectory, "split.txt"), "1");
                Export Split = RunExport(Connection);

                Assert.Contains("Konečný stav:  OK", Split.Summary.ToString());
                Assert.Equal(new[] { "data_1.xml", "data_2.xml" }, Environment.Stored("products"));
                Assert.Equal(new[] { "2", "3" }, UploadedStockIds(Environment));
            }
        }

        [Fact]
        public void FilesCacheSkipsFilesAlreadyUploadedOnlyWhenEnabled()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                // Each pass creates its own connection; the first enables the files cache through
                // the string given to NewConnection, the second passes an empty string.
                foreach (bool Enabled in new[] { true, false })
                {
                    Connection Connection = Environment.NewConnection(Enabled ? "enableFilesCache=true" : "");
                    RunExport(Connection);
                    // Deleting the e-shop's picture folder after the first run means the count
                    // below reflects only the second run.
                    Directory.Delete(Path.Combine(Environment.EshopDirectory, "product-image"), true);

                    // A null ExportFrom makes the second run offer both pictures again; with the
                    // cache enabled they are skipped and 0 are exported, without it 2.
                    Program.ConnectionsStorage.SetConnectionProperty(Connection, "ExportFrom", new ConnectionProperty().SetValue((string)null));
                    Export Second = RunExport(Connection);

                    Assert.Contains("Vyexportováno obrázků: " + (Enabled ? 0 : 2), Second.Summary.ToString());
                    Assert.Equal(Enabled ? 0 : 2, Environment.Stored("product-image").Length);
                }
            }
        }

        [Fact]
        public void ExportErrorsAreSummarisedAndKeepExportFrom()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection UnknownProject = Environment.NewConnection();
                UnknownProject.ProjectName = "neznamy";
                Connection WrongKey = Environment.NewConnection();
                WrongKey.ProjectApiKey = "spatny";
                Connection WrongVatNumber = Environment.NewConnection();
                WrongVatNumber.PohodaVatNumber = "87654321";

                var Expected = new[]
                {
                    Tuple.Create(UnknownProject, "Nepodařilo se najít projekt s názvem neznamy."),
                    Tuple.Create(WrongKey, "Během přenosu dat na server došlo k chybě."),
                    Tuple.Create(WrongVatNumber, "Zadané IČ 87654321 neodpovídá IČ účetní jednotky."),
                };
                foreach (var Case in Expected)
                {
                    // Each broken connection is saved just before its own run; RunExport reads the
                    // stored copy, so this Update is what puts the wrong project name, key or VAT
                    // number into effect.
                    Program.ConnectionsStorage.Update(Case.Item1);
                    Export Export = RunExport(Case.Item1);
                    Assert.Contains(Case.Item2, Export.Summary.ToString());
                    Assert.Contains("Konečný stav:  Chyba", Export.Summary.ToString());
                    Assert.Equal("error", Environment.Property(Case.Item1, "LastExportState"));
                    // A failed run must leave ExportFrom null, as it was for the new connection,
                    // so the next run starts from the same point.
                    Assert.Null(Environment.Property(Case.Item1, "ExportFrom"));
                }
                // None of the three failing runs may produce a products file.
                Assert.Empty(Environment.Stored("products"));

                // the e-shop fails to store the product pictures
                Connection FailingPictures = Environment.NewConnection();
                // A plain file takes the path where the product-image folder would go, so the
                // picture upload fails while project, key and VAT number are correct.
                File.WriteAllText(Path.Combine(Environment.EshopDirectory, "product-image"), "");
                Assert.Contains("Konečný stav:  Chyba", RunExport(FailingPictures).Summary.ToString());
                Assert.Null(Environment.Property(FailingPictures, "ExportFrom"));
            }
        }

        [Fact]
        public void SecondExportOfTheSameConnectionIsRefusedWhileOneRuns()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = Environment.NewConnection();
                // The name given to WhileRunning is built from this prefix and the connection
                // guid; while its action runs, an export of the same connection must throw
                // ExportAlreadyRunningException.
                TestEnvironment.WhileRunning(new[] { "obrozo.connector.export." + Connection.Guid },
                    () => Assert.Throws<ExportAlreadyRunningException>(() => RunExport(Connection)));

                // a run that failed on a worker thread leaves the next one free to start
                File.Delete(Program.Config.Get("PohodaExePath"));
                // Deleting the configured executable makes starting the accounting program fail
                // with Win32Exception; WhileThreadLives runs the first export on another thread,
                // and meanwhile a second export must fail the same way rather than be refused as
                // already running.
                Exception Failed = TestEnvironment.WhileThreadLives(() => RunExport(Connection),
                    () => Assert.Throws<Win32Exception>(() => RunExport(Connection)));
                // Failed is the exception that WhileThreadLives returns for the threaded run, and
                // it must be the same start failure.
                Assert.IsType<Win32Exception>(Failed);
            }
        }
    }
}
