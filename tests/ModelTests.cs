/*
 * Checks the model layer against a temporary data folder. Config values must survive a reload from
 * their file, and ConnectionsStorage must create, update, read, list and delete connections and
 * their properties while raising its events. Connection must read named values from its
 * semicolon-separated parameter string. Each storage test builds a TestEnvironment without the
 * e-shop process, so Program's statics point at a fresh folder that disposal removes. Results are
 * read back through a new Config or through the storage rather than from the object already in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CydeZo.Model;
using CydeZo.Model.Entities;
using Xunit;

namespace CydeZo.Tests
{
    public class ModelTests
    {
        [Fact]
        public void ConfigKeepsValuesInItsFile()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                string File = Path.Combine(Environment.Directory, "config.json");
                Config Config = new Config(File);
                // A key that was never set returns the given default instead of failing.
                Assert.Equal("výchozí", Config.Get("Klic", "výchozí"));
                Config.Set("Klic", "a");
                Config.Set("Klic", "b");
                Config.Set("Jiny", "c");
                Config.Delete("Jiny");

                // A second Config on the same file sees only what reached disk. "Klic" must read
                // "b" because the later Set wins, and the deleted "Jiny" must not come back.
                Config Reloaded = new Config(File);
                Assert.Equal("b", Reloaded.Get("Klic"));
                Assert.False(Reloaded.Exists("Jiny"));
            }
        }

        [Fact]
        public void StorageCreatesUpdatesAndReadsConnectionsWithEncryptedPassword()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                List<string> Events = new List<string>();
                Program.ConnectionsStorage.OnCreate += (Sender, EventArgs, Connection) => Events.Add("create " + Connection.Guid);
                Program.ConnectionsStorage.OnUpdate += (Sender, EventArgs, Connection) => Events.Add("update " + Connection.Name);

                // Create replaces any Guid the caller chose with its own. The object keeps the
                // plain password it was given.
                Connection Created = new Connection { Guid = "puvodni", PohodaPassword = "první heslo" };
                Program.ConnectionsStorage.Create(Created);
                Assert.NotEqual("puvodni", Created.Guid);
                Assert.Equal("první heslo", Created.PohodaPassword);
                Assert.Equal("první heslo", Program.ConnectionsStorage.Get(Created.Guid).PohodaPassword);
                // A new connection is stored with an ExportFrom entry that has no value, because
                // Property would throw for a missing key. ImportFrom holds a date.
                Assert.Null(Environment.Property(Created, "ExportFrom"));
                Assert.NotNull(Program.ConnectionsStorage.GetConnectionProperty(Created, "ImportFrom").ToDateTime());
                // Create also makes these four subfolders in the connection's own directory.
                foreach (string Folder in new[] { "Imports", "Exports", "Log", "Cache" })
                    Assert.True(Directory.Exists(Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Created), Folder)));

                Created.Name = "Obchod";
                Created.PohodaPassword = "tajné heslo";
                Program.ConnectionsStorage.Update(Created);
                Assert.Equal("tajné heslo", Created.PohodaPassword);
                // connection.json must not contain the password as typed, so it is written in
                // another form. The object in memory still reads as plain text after Update.
                Assert.DoesNotContain("tajné heslo", File.ReadAllText(Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Created), "connection.json")));

                Connection Read = Program.ConnectionsStorage.Get(Created.Guid);
                Assert.Equal("tajné heslo", Read.PohodaPassword);
                // GetList maps each Guid to its connection's current name.
                Assert.Equal("Obchod", Program.ConnectionsStorage.GetList()[Created.Guid]);
                // Each handler sees the connection as it is when its event fires: the create event
                // already has the new Guid and the update event has the new name. Events arrive in
                // call order.
                Assert.Equal(new[] { "create " + Created.Guid, "update Obchod" }, Events);
            }
        }

        [Fact]
        public void StorageResetsIntervalsThatAreNotOffered()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Connection Connection = Environment.NewConnection();
                // An export interval of 3600 and an import interval of 600 are accepted, so both
                // are stored as set.
                Connection.AutomaticExportInterval = 3600;
                Connection.AutomaticImportInterval = 600;
                Program.ConnectionsStorage.Update(Connection);
                Assert.Equal(3600, Program.ConnectionsStorage.Get(Connection.Guid).AutomaticExportInterval);
                Assert.Equal(600, Program.ConnectionsStorage.Get(Connection.Guid).AutomaticImportInterval);

                // A 5-second export and an 86400-second import are not offered, so Update stores
                // each direction's default instead of rejecting the connection. The window test
                // saves 86400 for export, so the two directions accept different values.
                Connection.AutomaticExportInterval = 5;
                Connection.AutomaticImportInterval = 86400;
                Program.ConnectionsStorage.Update(Connection);
                Assert.Equal(Connection.DefaultExportInterval, Program.ConnectionsStorage.Get(Connection.Guid).AutomaticExportInterval);
                Assert.Equal(Connection.DefaultImportInterval, Program.ConnectionsStorage.Get(Connection.Guid).AutomaticImportInterval);
            }
        }

        [Fact]
        public void PropertiesAreSetReadAndMissingOnesAreReported()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Connection Connection = Environment.NewConnection();
                DateTime When = new DateTime(2026, 1, 2, 3, 4, 5);
                // Setting the same key twice keeps only the later value. SetValue's result is
                // passed straight in as the property.
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "Kdy", new ConnectionProperty().SetValue(When));
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "Kdy", new ConnectionProperty().SetValue(When.AddDays(1)));

                Assert.Equal(When.AddDays(1), Program.ConnectionsStorage.GetConnectionProperty(Connection, "Kdy").ToDateTime());
                Assert.True(Program.ConnectionsStorage.HasConnectionProperty(Connection, "Kdy"));
                Assert.False(Program.ConnectionsStorage.HasConnectionProperty(Connection, "Nic"));
                // A key that was never set throws ArgumentException, so check
                // HasConnectionProperty first where a key may be absent.
                Assert.Throws<ArgumentException>(() => Program.ConnectionsStorage.GetConnectionProperty(Connection, "Nic"));
            }
        }

        [Fact]
        public void DeleteDropsTheListEntryAndCleanupRemovesFoldersAndOldRuns()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Connection Kept = Environment.NewConnection();
                Connection Deleted = Environment.NewConnection();
                Connection DeletedEvent = null;
                Program.ConnectionsStorage.OnDelete += (Sender, EventArgs, Connection) => DeletedEvent = Connection;

                // Delete raises OnDelete with the same object and drops the list entry, but the
                // connection's folder stays on disk until Cleanup.
                Program.ConnectionsStorage.Delete(Deleted);
                Assert.Same(Deleted, DeletedEvent);
                Assert.False(Program.ConnectionsStorage.GetList().ContainsKey(Deleted.Guid));
                Assert.True(Directory.Exists(Program.ConnectionsStorage.GetConnectionDirectory(Deleted)));

                // Two run folders are aged 8 days and one is left new. With a 7-day limit, the old
                // ones must go and the new one must stay.
                string KeptDirectory = Program.ConnectionsStorage.GetConnectionDirectory(Kept);
                string OldExport = Directory.CreateDirectory(Path.Combine(KeptDirectory, "Exports", "stary")).FullName;
                string OldImport = Directory.CreateDirectory(Path.Combine(KeptDirectory, "Imports", "stary")).FullName;
                string NewExport = Directory.CreateDirectory(Path.Combine(KeptDirectory, "Exports", "novy")).FullName;
                // Mono reads a folder's creation time from its change times.
                Directory.SetLastWriteTime(OldExport, DateTime.Now.AddDays(-8));
                Directory.SetLastWriteTime(OldImport, DateTime.Now.AddDays(-8));

                // Cleanup(7) removes folders of connections that are no longer listed. It also
                // removes run folders under Exports and Imports that are older than 7 days.
                Program.ConnectionsStorage.Cleanup(7);

                Assert.False(Directory.Exists(Program.ConnectionsStorage.GetConnectionDirectory(Deleted)));
                Assert.False(Directory.Exists(OldExport));
                Assert.False(Directory.Exists(OldImport));
                Assert.True(Directory.Exists(NewExport));
            }
        }

        [Fact]
        public void PohodaParamsAreReadByName()
        {
            // Entries are split on ';' and then on '='. An entry without '=' has no value. Of two
            // entries for "a", the first wins, giving "1" rather than "3". In "c=x=y" only "x",
            // the text between the first and second '=', is returned. An empty parameter string
            // gives null.
            Connection Connection = new Connection { PohodaParams = "a=1;bez hodnoty;b=2;a=3;c=x=y" };
            Assert.Equal("1", Connection.GetPohodaParam("a"));
            Assert.Equal("2", Connection.GetPohodaParam("b"));
            Assert.Equal("x", Connection.GetPohodaParam("c"));
            Assert.Null(Connection.GetPohodaParam("bez hodnoty"));
            Assert.Null(new Connection().GetPohodaParam("a"));
        }
    }
}
