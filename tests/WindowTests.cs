/*
 * Drives the program's windows through their own controls in a TestEnvironment without the e-shop
 * process. It covers the main window's list, the connection settings and detail windows, and the
 * order selection window. Find looks a control up by name anywhere in a window, and Show displays
 * it and runs pending messages before controls are read. The main and detail windows must follow
 * ConnectionsStorage events while open, and the settings window must write every field back to
 * storage. The help link test puts a recording script first on PATH to capture the address given
 * to the desktop's opener.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CydeZo.Interface;
using CydeZo.Model.Entities;
using Xunit;

namespace CydeZo.Tests
{
    /// <summary>
    /// The windows shown as the program shows them (under Xvfb) and used through their own controls.
    /// Paths that open a modal dialog or message box are seen by use, not here.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Searches child controls at every depth. Single fails the test if the name is missing or
        /// appears twice, and the cast fails on the wrong control type.
        /// </summary>
        static T Find<T>(Form Window, string Name) where T : Control
        {
            return (T)Window.Controls.Find(Name, true).Single();
        }

        static void Show(Form Window)
        {
            Window.Show();
            // Runs the messages that Show queued, so the window has loaded its data before the
            // test reads controls.
            Application.DoEvents();
        }

        [Fact]
        public void MainWindowListsConnectionsAndFollowsTheStorage()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Connection First = Environment.NewConnection();
                using (MainWindow Window = new MainWindow())
                {
                    Show(Window);
                    ListBox List = Find<ListBox>(Window, "ConnectionsListBox");
                    // Reads the text each item displays, so the result follows the list's own
                    // formatting rather than the stored objects.
                    Func<string[]> Names = () => List.Items.Cast<object>().Select(List.GetItemText).ToArray();
                    Assert.Equal(new[] { "Demo" }, Names());
                    // The window title carries the program's version.
                    Assert.Contains(Program.Version, Window.Text);

                    Connection Second = new Connection();
                    Program.ConnectionsStorage.Create(Second);
                    // A connection created while the window is open appears at once, with an empty
                    // name. Update then renames it in place and Delete removes it, so the list
                    // follows all three events.
                    Assert.Equal(new[] { "Demo", "" }, Names());

                    Second.Name = "Druhé";
                    Program.ConnectionsStorage.Update(Second);
                    Assert.Equal(new[] { "Demo", "Druhé" }, Names());

                    Program.ConnectionsStorage.Delete(First);
                    Assert.Equal(new[] { "Druhé" }, Names());
                }
            }
        }

        [Fact]
        public void SettingsWindowLoadsAndSavesEveryField()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Connection Connection = Environment.NewConnection();
                // A picture cache folder and an ExportFrom value, set up so that their removal on
                // save can be seen.
                string CacheFolder = Directory.CreateDirectory(Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(Connection), "Cache", "ProductsPictures")).FullName;
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "ExportFrom", new ConnectionProperty().SetValue(DateTime.Now));

                using (ConnectionSettingsWindow Window = new ConnectionSettingsWindow(Connection))
                {
                    Show(Window);
                    Assert.Equal("demo", Find<TextBox>(Window, "ProjectNameTextBox").Text);
                    Assert.Equal("12345678", Find<TextBox>(Window, "PohodaVatNumberTextBox").Text);

                    // The surrounding spaces must be trimmed on save, and the trailing ';' in the
                    // parameters below must be dropped.
                    Find<TextBox>(Window, "NameTextBox").Text = " Obchod ";
                    Find<TextBox>(Window, "ProjectApiKeyTextBox").Text = "novy-klic";
                    Find<TextBox>(Window, "PohodaUsernameTextBox").Text = "Uzivatel";
                    Find<TextBox>(Window, "PohodaPasswordTextBox").Text = "heslo";
                    Find<TextBox>(Window, "PohodaDatabaseFileTextBox").Text = "firma";
                    Find<TextBox>(Window, "PohodaStorageFilterTextBox").Text = "1;2";
                    Find<TextBox>(Window, "PohodaParamsTextBox").Text = "enableFilesCache=true;";
                    Find<CheckBox>(Window, "ActiveCheckBox").Checked = false;
                    Find<CheckBox>(Window, "AutomaticExportActiveCheckBox").Checked = true;
                    // Intervals are picked by SelectedValue as a string of seconds. 86400 for
                    // export and 7200 for import are offered values.
                    Find<ComboBox>(Window, "AutomaticExportIntervalComboBox").SelectedValue = "86400";
                    Find<CheckBox>(Window, "AutomaticImportActiveCheckBox").Checked = true;
                    Find<ComboBox>(Window, "AutomaticImportIntervalComboBox").SelectedValue = "7200";
                    Find<CheckBox>(Window, "ExportAllDataCheckBox").Checked = true;
                    Find<CheckBox>(Window, "ExportAllImagesAndFilesCheckbox").Checked = true;
                    Find<CheckBox>(Window, "ImportFromChangeCheckBox").Checked = true;
                    // Both pickers get the same value, so the saved ImportFrom must match it
                    // whichever picker supplies the date and whichever the time.
                    Find<DateTimePicker>(Window, "ImportFromDatePicker").Value = new DateTime(2026, 11, 5, 8, 30, 0);
                    Find<DateTimePicker>(Window, "ImportFromTimePicker").Value = new DateTime(2026, 11, 5, 8, 30, 0);

                    Find<Button>(Window, "SaveButton").PerformClick();
                    // Saving leaves the window hidden.
                    Assert.False(Window.Visible);
                }

                // Read back from storage, not from the object the window edited.
                Connection Saved = Program.ConnectionsStorage.Get(Connection.Guid);
                Assert.Equal("Obchod", Saved.Name);
                Assert.Equal("novy-klic", Saved.ProjectApiKey);
                Assert.Equal("Uzivatel", Saved.PohodaUsername);
                Assert.Equal("heslo", Saved.PohodaPassword);
                Assert.Equal("firma", Saved.PohodaDatabaseFile);
                Assert.Equal("1;2", Saved.PohodaStorageFilter);
                Assert.Equal("enableFilesCache=true", Saved.PohodaParams);
                Assert.False(Saved.Active);
                Assert.True(Saved.AutomaticExportActive && Saved.AutomaticImportActive);
                Assert.Equal(86400, Saved.AutomaticExportInterval);
                Assert.Equal(7200, Saved.AutomaticImportInterval);
                Assert.Null(Environment.Property(Connection, "ExportFrom"));
                Assert.False(Directory.Exists(CacheFolder));
                Assert.Equal("2026-11-05T08:30:00", Environment.Property(Connection, "ImportFrom"));
            }
        }

        [Fact]
        public void OnlineHelpHandsTheAddressToTheBrowserLauncher()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                // a recording xdg-open first on PATH, as the desktop's opener
                string Recorded = Path.Combine(Environment.Directory, "xdg-open.txt");
                string Launcher = Path.Combine(Environment.Directory, "xdg-open");
                // The script writes its arguments to a temporary file and then renames it, so the
                // poll below never reads a half-written file.
                File.WriteAllText(Launcher, "#!/bin/sh\necho \"$@\" > \"" + Recorded + ".tmp\" && mv \"" + Recorded + ".tmp\" \"" + Recorded + "\"\n");
                System.Diagnostics.Process.Start("chmod", "+x \"" + Launcher + "\"").WaitForExit();
                string SavedPath = System.Environment.GetEnvironmentVariable("PATH");
                // The folder goes before the rest of PATH so this xdg-open is found first. The
                // finally puts the old PATH back even when an assertion fails.
                System.Environment.SetEnvironmentVariable("PATH", Environment.Directory + ":" + SavedPath);
                try
                {
                    using (ConnectionSettingsWindow Window = new ConnectionSettingsWindow(Environment.NewConnection()))
                    {
                        Show(Window);
                        LinkLabel Link = Find<LinkLabel>(Window, "OnlineHelpLinkLabel");
                        // OnLinkClicked is not public, so it is called through reflection with the
                        // window's first link, as a click would raise it.
                        typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Invoke(Link, new object[] { new LinkLabelLinkClickedEventArgs(Link.Links[0]) });
                        // The opener runs as a separate process, so the test polls up to 100 times
                        // at 100 ms, which is about 10 seconds.
                        for (int Attempt = 0; Attempt < 100 && !File.Exists(Recorded); Attempt++)
                            System.Threading.Thread.Sleep(100);
                        Assert.Equal("https://www.obrozo.com/cz/a/pohoda", File.ReadAllText(Recorded).Trim());
                        // The window stays open after handing over the address.
                        Assert.True(Window.Visible);
                    }
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("PATH", SavedPath);
                }
            }
        }

        [Fact]
        public void DetailWindowShowsStateAndLastRunsAndFollowsUpdates()
        {
            using (TestEnvironment Environment = new TestEnvironment(false))
            {
                Connection Connection = Environment.NewConnection();
                // Run times and states are stored before the window opens, so the window shows
                // them from its first load.
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastExportAt", new ConnectionProperty().SetValue(new DateTime(2026, 12, 1, 10, 0, 0)));
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastExportState", new ConnectionProperty().SetValue("ok"));
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastImportAt", new ConnectionProperty().SetValue(new DateTime(2026, 12, 1, 11, 0, 0)));
                Program.ConnectionsStorage.SetConnectionProperty(Connection, "LastImportState", new ConnectionProperty().SetValue("error"));

                using (ConnectionDetailWindow Window = new ConnectionDetailWindow(Connection))
                {
                    Show(Window);
                    Assert.Equal("Demo", Find<Label>(Window, "NameLabel").Text);
                    Assert.Equal("Aktivní", Find<Label>(Window, "ActiveLAbel").Text);
                    Assert.Equal("OK", Find<Label>(Window, "LastExportStateLabel").Text);
                    // "ok" shows as OK in green. "error" shows as Chyba, and the error's info
                    // button is enabled.
                    Assert.Equal(Color.Green, Find<Label>(Window, "LastExportStateLabel").ForeColor);
                    // The time is shown in the current culture's default DateTime format.
                    Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0).ToString(), Find<TextBox>(Window, "LastExportAtTextBox").Text);
                    Assert.Equal("Chyba", Find<Label>(Window, "LastImportStateLabel").Text);
                    Assert.True(Find<Button>(Window, "LastImportShowInfoButton").Enabled);
                    Assert.True(Find<Button>(Window, "ExportButton").Enabled);

                    // as the settings window saves the same connection
                    Connection.Active = false;
                    Program.ConnectionsStorage.Update(Connection);
                    // The label is kept in a variable so its text can still be checked after the
                    // window is closed.
                    Label ActiveLabel = Find<Label>(Window, "ActiveLAbel");
                    Assert.Equal("Neaktivní", ActiveLabel.Text);

                    // a closed window no longer follows the storage
                    Window.Close();
                    Connection.Active = true;
                    Program.ConnectionsStorage.Update(Connection);
                    Assert.Equal("Neaktivní", ActiveLabel.Text);
                }
            }
        }

        [Fact]
        public void SelectOrdersWindowReturnsTheTypedNumbersOnlyOnImport()
        {
            using (ConnectionImportSelectOrdersWindow Window = new ConnectionImportSelectOrdersWindow())
            {
                Show(Window);
                // Numbers may be separated by commas, semicolons, spaces and line breaks. Empty
                // pieces are dropped, so this text gives exactly four numbers.
                Find<TextBox>(Window, "OrdersNumbersTextBox").Text = "1001, 1002;1003\r\n\r\n 1004";
                Find<Button>(Window, "ImportButton").PerformClick();
                // After Import, GetAction returns 2 and GetResult returns the numbers in typed
                // order.
                Assert.Equal(2, Window.GetAction());
                Assert.Equal(new[] { "1001", "1002", "1003", "1004" }, Window.GetResult());
            }
            using (ConnectionImportSelectOrdersWindow Window = new ConnectionImportSelectOrdersWindow())
            {
                Show(Window);
                Find<TextBox>(Window, "OrdersNumbersTextBox").Text = "1001";
                Find<Button>(Window, "AbortButton").PerformClick();
                // After Abort the action is anything but the import action.
                Assert.NotEqual(2, Window.GetAction());
            }
        }
    }
}
