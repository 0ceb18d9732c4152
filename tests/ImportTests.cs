/*
 * Runs whole order imports for connections in the test environment and checks the rows written to
 * the accounting data files, the address book cache, the order states posted back to the e-shop
 * and the connection properties. ImportingFrom creates a connection with a stored ImportFrom.
 * RunImport rebuilds the import from storage by guid, optionally limited to given order numbers.
 * Rows reads the data files back as semicolon-split rows. Further cases require that failed runs
 * leave ImportFrom unchanged and that a concurrent import of the same connection is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CydeZo.Model.Entities;
using CydeZo.Tasks.Pohoda;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CydeZo.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// A null OrdersNumbers leaves the import at its default selection, which the first test
        /// shows importing every pending order; a given array is passed to SetOrdersNumbers before
        /// Run.
        /// </summary>
        static Import RunImport(Connection Connection, string[] OrdersNumbers = null)
        {
            // as the detail window and the scheduler do it
            Import Import = new Import(Program.ConnectionsStorage.Get(Connection.Guid));
            if (OrdersNumbers != null)
            {
                Import.SetOrdersNumbers(OrdersNumbers);
            }
            Import.Run();
            return Import;
        }

        /// <summary>
        /// Rows of one of the accounting program stand-in's data files: number/id first.
        /// </summary>
        static string[][] Rows(TestEnvironment Environment, string File)
        {
            // Empty lines and lines starting with '#' are skipped, and every other line is split
            // on ';' with no quoting.
            return System.IO.File.ReadAllLines(Path.Combine(Environment.CompanyDirectory, File))
                .Where(Line => Line.Length > 0 && !Line.StartsWith("#")).Select(Line => Line.Split(';')).ToArray();
        }

        static Connection ImportingFrom(TestEnvironment Environment, DateTime ImportFrom)
        {
            Connection Connection = Environment.NewConnection();
            // ImportFrom is saved directly as a connection property, so RunImport sees it without
            // a ConnectionsStorage.Update.
            Program.ConnectionsStorage.SetConnectionProperty(Connection, "ImportFrom", new ConnectionProperty().SetValue(ImportFrom));
            return Connection;
        }

        [Fact]
        public void ImportOfAllOrdersStoresThemAndMovesImportFrom()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = ImportingFrom(Environment, new DateTime(2026, 12, 1));

                Import Import = RunImport(Connection);

                Assert.Contains("Import objednávek proběhl úspěšně.", Import.Summary.ToString());
                Assert.Contains("Konečný stav:  OK", Import.Summary.ToString());
                // a known customer gets the address book id, a new one a new entry
                Assert.Equal(new[] { "1001:1", "1002:2" }, Rows(Environment, "orders.txt").Select(Order => Order[0] + ":" + Order[4]));
                Assert.Equal("petr@example.cz", Rows(Environment, "addressbook.txt")[1][1]);
                // ImportFrom moves from the starting value to a later time written by the run, and
                // the next run below then finds nothing.
                Assert.Equal("2026-12-11T14:30:00", Environment.Property(Connection, "ImportFrom"));
                Assert.Equal("ok", Environment.Property(Connection, "LastImportState"));

                // the next run finds no newer order
                Import Next = RunImport(Connection);
                Assert.Contains("Nebyla nalezena žádná objednávka k naimportování.", Next.Summary.ToString());
                // Still two rows, so the second run appended nothing.
                Assert.Equal(2, Rows(Environment, "orders.txt").Length);
            }
        }

        [Fact]
        public void SelectedOrdersAreImportedAloneAndKeepImportFrom()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = ImportingFrom(Environment, new DateTime(2026, 12, 1));

                Import Import = RunImport(Connection, new[] { "1002" });

                // The summary reports an import of selected orders.
                Assert.Contains("Importovat:    vybrané", Import.Summary.ToString());
                Assert.Equal(new[] { "1002" }, Rows(Environment, "orders.txt").Select(Order => Order[0]));
                // ImportFrom keeps the value set by ImportingFrom, so a later full import still
                // covers the orders that were not selected.
                Assert.Equal("2026-12-01T00:00:00", Environment.Property(Connection, "ImportFrom"));
            }
        }

        [Fact]
        public void AddressBookIdsComeFromTheCacheAndOnlyChangesAreAsked()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = ImportingFrom(Environment, new DateTime(2026, 12, 1));
                // The cache is a JSON object mapping a customer's email to an address book id;
                // here it is seeded with the first customer's id 1 only.
                string Cache = Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Cache", "addressBookList.json");
                File.WriteAllText(Cache, "{ \"jana@example.cz\": \"1\" }");
                // Adds id 3 for the second customer with a change time one hour in the future.
                File.AppendAllLines(Path.Combine(Environment.CompanyDirectory, "addressbook.txt"), new[] { "3;petr@example.cz;" + DateTime.Now.AddHours(1).ToString("s") + ";Petr Svoboda" });

                RunImport(Connection);

                // both customers are found, so no entry is added
                Assert.Equal(new[] { "1001:1", "1002:3" }, Rows(Environment, "orders.txt").Select(Order => Order[0] + ":" + Order[4]));
                // Two rows, the original entry plus the appended one, so the run created no entry.
                Assert.Equal(2, Rows(Environment, "addressbook.txt").Length);
                string Run = Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Imports", Environment.Property(Connection, "LastImportId"));
                // The address book request kept in the run folder under Imports and LastImportId
                // asks for changes through a lastChanges element.
                Assert.Contains("<ftr:lastChanges>", File.ReadAllText(Path.Combine(Run, "inputAddressbook.xml")));
                Dictionary<string, string> Cached = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Cache));
                Assert.Equal("1", Cached["jana@example.cz"]);
                // After the run the cache holds both customers: the seeded id and the one found
                // among the changes.
                Assert.Equal("3", Cached["petr@example.cz"]);
            }
        }

        [Fact]
        public void OrderStatesChangedInPohodaArePostedBack()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                string Later = DateTime.Now.AddHours(1).ToString("s");
                // Columns as this test writes them: number, executed flag, cancellation date,
                // change time, address book id; 900 and 901 change one hour from now, while 902
                // carries an old change time.
                File.AppendAllLines(Path.Combine(Environment.CompanyDirectory, "orders.txt"), new[]
                {
                    "900;true;;" + Later + ";1",
                    "901;false;2026-12-12;" + Later + ";1",
                    "902;true;;2020-01-01T00:00:00;1",
                });
                Connection Connection = ImportingFrom(Environment, new DateTime(2027, 1, 1));

                Import Import = RunImport(Connection);

                Assert.Contains("Export příznaků proběhl úspěšně.", Import.Summary.ToString());
                JObject Posted = JObject.Parse(File.ReadAllText(Path.Combine(Environment.EshopDirectory, "orders-status.json")));
                // The posted JSON is keyed by order number, and 902 with its old change time is
                // left out.
                Assert.Equal(new[] { "900", "901" }, Posted.Properties().Select(Order => Order.Name));
                // Flags are posted as True, and the cancelled order also carries its cancellation
                // date from column 2.
                Assert.Equal("True", (string)Posted["900"]["isExecuted"]);
                Assert.Equal("True", (string)Posted["901"]["isCanceled"]);
                Assert.Equal("2026-12-12", (string)Posted["901"]["cancellationDate"]);
                // The run records ImportStatusSendBackFrom after posting the states.
                Assert.NotNull(Environment.Property(Connection, "ImportStatusSendBackFrom"));
            }
        }

        [Fact]
        public void ImportErrorsAreSummarisedAndKeepImportFrom()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection UnknownProject = ImportingFrom(Environment, new DateTime(2026, 12, 1));
                UnknownProject.ProjectName = "neznamy";
                Connection WrongKey = ImportingFrom(Environment, new DateTime(2026, 12, 1));
                WrongKey.ProjectApiKey = "spatny";
                Connection WrongVatNumber = ImportingFrom(Environment, new DateTime(2026, 12, 1));
                WrongVatNumber.PohodaVatNumber = "87654321";

                var Expected = new[]
                {
                    Tuple.Create(UnknownProject, "Nepodařilo se najít projekt s názvem neznamy."),
                    Tuple.Create(WrongKey, "Během přenosu objednávek ze serveru došlo k chybě."),
                    Tuple.Create(WrongVatNumber, "Zadané IČ 87654321 neodpovídá IČ účetní jednotky."),
                };
                foreach (var Case in Expected)
                {
                    // ImportFrom is already stored by ImportingFrom, but the wrong project name,
                    // key or VAT number reaches RunImport only through this Update.
                    Program.ConnectionsStorage.Update(Case.Item1);
                    Import Import = RunImport(Case.Item1);
                    Assert.Contains(Case.Item2, Import.Summary.ToString());
                    Assert.Contains("Konečný stav:  Chyba", Import.Summary.ToString());
                    Assert.Equal("error", Environment.Property(Case.Item1, "LastImportState"));
                    // A failed run leaves ImportFrom at exactly its starting value.
                    Assert.Equal("2026-12-01T00:00:00", Environment.Property(Case.Item1, "ImportFrom"));
                }
                // without the customers' address book ids no order goes to Pohoda
                Assert.Empty(Rows(Environment, "orders.txt"));
            }
        }

        [Fact]
        public void SecondImportOfTheSameConnectionIsRefusedWhileOneRuns()
        {
            using (TestEnvironment Environment = new TestEnvironment())
            {
                Connection Connection = ImportingFrom(Environment, new DateTime(2026, 12, 1));
                // The name given to WhileRunning is built from this prefix and the connection
                // guid; while its action runs, an import of the same connection must throw
                // ImportAlreadyRunningException.
                TestEnvironment.WhileRunning(new[] { "obrozo.connector.import." + Connection.Guid },
                    () => Assert.Throws<ImportAlreadyRunningException>(() => RunImport(Connection)));

                // a run that failed on a worker thread leaves the next one free to start
                File.Delete(Program.Config.Get("PohodaExePath"));
                // With the executable deleted, the threaded import and the one started meanwhile
                // must both fail with Win32Exception, the second not being refused as already
                // running.
                Exception Failed = TestEnvironment.WhileThreadLives(() => RunImport(Connection),
                    () => Assert.Throws<Win32Exception>(() => RunImport(Connection)));
                Assert.IsType<Win32Exception>(Failed);
            }
        }
    }
}
