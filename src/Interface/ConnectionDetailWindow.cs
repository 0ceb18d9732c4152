/*
 * Shows one connection's name, readiness and active state, plus the time and outcome of its last
 * export and import, and lets the user start an export, an import of all orders or an import of
 * chosen orders. Load subscribes to storage updates. Shown centres the window, opens the settings
 * dialog if the connection is not ready, and starts a ten-second poll of the statistics. Each
 * export or import runs on a BackgroundWorker that the modal progress dialog starts once it is
 * visible; the completion handler closes that dialog, refreshes the statistics and shows the run's
 * summary.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CydeZo.Model;
using CydeZo.Model.Entities;
using CydeZo.Tasks;
using CydeZo.Tasks.Pohoda;

namespace CydeZo.Interface
{
    public partial class ConnectionDetailWindow : Form
    {
        /// <summary>
        /// The connection passed in by the caller, used for display and storage lookups; background
        /// runs fetch a fresh instance from storage by its Guid instead.
        /// </summary>
        private Connection ActiveConnection;
        /// <summary>
        /// Only stores the connection; labels are filled on Load and Shown, after the designer
        /// controls exist.
        /// </summary>
        public ConnectionDetailWindow(Connection ConnectionLocal)
        {
            InitializeComponent();
            ActiveConnection = ConnectionLocal;
        }

        /// <summary>
        /// Fills the name early so the placeholder text never shows, and ties the storage update
        /// subscription to this window's lifetime.
        /// </summary>
        private void ConnectionDetailWindow_Load(object Sender, EventArgs EventArgs)
        {
            NameLabel.Text = ActiveConnection.Name;
            // The handler ignores which connection was updated, so an update to any connection in
            // storage refreshes this window. It is removed when the window closes.
            ConnectionsStorage.OnUpdateEventHandler UpdateHandler = delegate (object SenderIn, EventArgs EventArgsIn, Connection Connection)
            {
                UpdateConnectionInfo();
            };
            Program.ConnectionsStorage.OnUpdate += UpdateHandler;
            FormClosed += (SenderIn, EventArgsIn) => Program.ConnectionsStorage.OnUpdate -= UpdateHandler;
        }

        /// <summary>
        /// Runs after the form is visible, so the owner's size and position and this window's final
        /// size are known.
        /// </summary>
        private void ConnectionDetailWindow_Shown(object Sender, EventArgs EventArgs)
        {
            // Centres on the owner by hand because StartPosition is Manual; with Owner.Left 100,
            // Owner.Width 800 and Width 640, Left becomes 100 + 400 - 320 = 180, and Top is worked
            // out the same way.
            if (Owner != null && StartPosition == FormStartPosition.Manual)
            {
                this.Location = new Point(Owner.Left + (Owner.Width / 2) - (this.Width / 2), Owner.Top + (Owner.Height / 2) - (this.Height / 2));
            }

            // A half-second delay lets this window finish appearing before the modal settings
            // dialog opens. The tick stops the timer first so the dialog opens only once. It also
            // enables the settings button, which UpdateConnectionInfo would leave disabled while
            // the connection is not ready.
            if (ActiveConnection.Ready == false)
            {
                Timer OpenSettingsTimer = new Timer();
                OpenSettingsTimer.Tick += (SenderIn, EventArgsIn) =>
                {
                    OpenSettingsTimer.Stop();
                    ConnectionSettingsButton.Enabled = true;
                    OpenConnectionSettingsWindow();
                };
                OpenSettingsTimer.Interval = 500; // half a second
                OpenSettingsTimer.Start();
            }

            // Runs before the timer fires, so the window first shows the not-ready state.
            UpdateConnectionInfo();

            // Polling picks up runs made outside this window, such as automatic import and export,
            // which raise no event here. The timer stops when the window closes.
            Timer UpdateTimer = new Timer();
            UpdateTimer.Tick += (SenderIn, EventArgsIn) =>
            {
                UpdateExportImportStatistics();
            };
            UpdateTimer.Interval = 10000; // ten seconds
            UpdateTimer.Start();
            // Disposing on close stops ticks from updating controls of a closed form.
            FormClosed += (SenderIn, EventArgsIn) => UpdateTimer.Dispose();
            // First fill happens at once instead of waiting for the first ten-second tick.
            UpdateExportImportStatistics();
        }

        /// <summary>
        /// Called from Shown and from every storage update. The label has three states: active
        /// (green), inactive (red), or not set up (red, whatever Active holds).
        /// </summary>
        private void UpdateConnectionInfo()
        {
            NameLabel.Text = ActiveConnection.Name;

            if (ActiveConnection.Ready == true)
            {
                if (ActiveConnection.Active == true)
                {
                    ActiveLAbel.Text = "Aktivní";
                    ActiveLAbel.ForeColor = Color.Green;
                }
                else
                {
                    ActiveLAbel.Text = "Neaktivní";
                    ActiveLAbel.ForeColor = Color.Red;
                }
            }
            else
            {
                ActiveLAbel.Text = "Propojení není nastaveno. Proveďte prvotní nastavení.";
                ActiveLAbel.ForeColor = Color.Red;
            }

            // This step only turns the settings button on, never off, so once the timer or a ready
            // state enables it, it stays enabled.
            if(ConnectionSettingsButton.Enabled == false)
            {
                ConnectionSettingsButton.Enabled = ActiveConnection.Ready;
            }
            // Unlike the settings button, the action buttons follow Ready on every call in both
            // directions.
            ImportAllButton.Enabled = ActiveConnection.Ready;
            ImportButton.Enabled = ActiveConnection.Ready;
            ExportButton.Enabled = ActiveConnection.Ready;
        }
        /// <summary>
        /// Reads the stored time and state of the last export and import. The state alone decides
        /// the display: no state shows "--", "ok" shows a green OK, and any other value shows a red
        /// error. The detail button is enabled once a state exists and is never disabled here.
        /// </summary>
        private void UpdateExportImportStatistics()
        {
            DateTime? LastExportAt = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "LastExportAt").ToDateTime();
            string LastExportState = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "LastExportState").ToString();
            if (LastExportState == null)
            {
                LastExportAtTextBox.Text = "--";
                LastExportStateLabel.Text = "--";
            }
            else
            {
                LastExportShowInfoButton.Enabled = true;
                // An empty nullable DateTime prints as an empty string, so a state stored without
                // a time leaves the box blank.
                LastExportAtTextBox.Text = LastExportAt.ToString();
                if (LastExportState == "ok")
                {
                    LastExportStateLabel.Text = "OK";
                    LastExportStateLabel.ForeColor = Color.Green;
                }
                else
                {
                    LastExportStateLabel.Text = "Chyba";
                    LastExportStateLabel.ForeColor = Color.Red;
                }
            }

            // The import half mirrors the export half above, using the Import property names.
            DateTime? LastImportAt = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "LastImportAt").ToDateTime();
            string LastImportState = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "LastImportState").ToString();
            if (LastImportState == null)
            {
                LastImportAtTextBox.Text = "--";
                LastImportStateLabel.Text = "--";
            }
            else
            {
                LastImportShowInfoButton.Enabled = true;
                LastImportAtTextBox.Text = LastImportAt.ToString();
                if (LastImportState == "ok")
                {
                    LastImportStateLabel.Text = "OK";
                    LastImportStateLabel.ForeColor = Color.Green;
                }
                else
                {
                    LastImportStateLabel.Text = "Chyba";
                    LastImportStateLabel.ForeColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// Modal, so this call returns only after the settings dialog closes.
        /// </summary>
        private void OpenConnectionSettingsWindow()
        {
            ConnectionSettingsWindow ConnectionSettingsWindow = new ConnectionSettingsWindow(ActiveConnection);
            ConnectionSettingsWindow.ShowDialog(this);
        }

        /// <summary>
        /// A null OrdersNumbers imports all orders; otherwise the run is limited to those numbers.
        /// The worker starts from the progress dialog's Shown event, so the dialog is on screen
        /// before work begins, and ShowDialog keeps this method blocked until the completion
        /// handler closes it.
        /// </summary>
        private void DoImport(string[] OrdersNumbers = null)
        {
            BackgroundWorker ImportBackgroundWorker = new BackgroundWorker();

            ProgressBarWindow ProgressBarWindow = new ProgressBarWindow("Probíhá přenos objednávek z eshopu do Pohody.");
            ImportBackgroundWorker.DoWork += delegate (object Sender, DoWorkEventArgs EventArgs)
            {
                // Runs off the UI thread, so it reads no controls, only storage and the captured
                // order numbers.
                Import Import = new Import(Program.ConnectionsStorage.Get(ActiveConnection.Guid));
                if(OrdersNumbers != null)
                {
                    Import.SetOrdersNumbers(OrdersNumbers);
                }
                Import.Run();
                EventArgs.Result = Import;
            };
            // In a WinForms app this handler runs back on the UI thread, so it may touch controls
            // and open dialogs.
            ImportBackgroundWorker.RunWorkerCompleted += delegate (object Sender, RunWorkerCompletedEventArgs EventArgs)
            {
                if (EventArgs.Error == null)
                {
                    ProgressBarWindow.Hide();
                    ProgressBarWindow.Close();
                    Import Import = (Import)EventArgs.Result;

                    // The run itself may have written new last-import properties, so the
                    // statistics are reread before the summary appears.
                    UpdateExportImportStatistics();

                    SummaryWindow SummaryWindow = new SummaryWindow(Import.Summary.ToString());
                    SummaryWindow.ShowDialog(this);
                }
                else
                {
                    // Hidden first so the message box is not covered by the progress dialog, and
                    // closed only after the box is dismissed.
                    ProgressBarWindow.Hide();
                    // This exception means an automatic import is already running. It is only
                    // reported to the user; every other exception is logged and shown as a general
                    // error.
                    if (EventArgs.Error is ImportAlreadyRunningException)
                    {
                        MessageBox.Show("Probíha automatický import dat. Ruční import nyní není možné spustit.", "Import probíha", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        Program.MainLogger.Log("Unhandled error occured during import. Exception logged.");
                        Program.MainLogger.Log(EventArgs.Error);

                        MessageBox.Show("Při přenosu dat vznikla neočekávaná chyba. Zkuste data importovat znovu. Pokud problém přetrvá, kontaktujte technickou podporu.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    ProgressBarWindow.Close();
                }
            };

            ProgressBarWindow.Shown += delegate (object Sender, EventArgs EventArgs)
            {
                ImportBackgroundWorker.RunWorkerAsync();
            };
            ProgressBarWindow.ShowDialog(this);
        }

        private void ConnectionSettingsButton_Click(object sender, EventArgs e)
        {
            OpenConnectionSettingsWindow();
        }

        /// <summary>
        /// Builds the path &lt;connection directory&gt;/Imports/&lt;LastImportId&gt;/summary.txt
        /// and shows that file's text. It returns quietly when no import id is stored.
        /// </summary>
        private void LastImportShowInfoButton_Click(object sender, EventArgs e)
        {
            string LastId = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "LastImportId").ToString();
            if(LastId == null)
            {
                return;
            }
            string Path = System.IO.Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(ActiveConnection), "Imports", LastId, "summary.txt");
            string Summary = System.IO.File.ReadAllText(Path);

            SummaryWindow SummaryWindow = new SummaryWindow(Summary);
            SummaryWindow.ShowDialog(this);
        }

        /// <summary>
        /// Same as the import detail handler, but reads LastExportId and the Exports folder.
        /// </summary>
        private void LastExportShowInfoButton_Click(object sender, EventArgs e)
        {
            string LastId = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "LastExportId").ToString();
            if (LastId == null)
            {
                return;
            }
            string Path = System.IO.Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(ActiveConnection), "Exports", LastId, "summary.txt");
            string Summary = System.IO.File.ReadAllText(Path);

            SummaryWindow SummaryWindow = new SummaryWindow(Summary);
            SummaryWindow.ShowDialog(this);
        }

        /// <summary>
        /// Calls DoImport with no order numbers, so no order filter is set.
        /// </summary>
        private void ImportAllButton_Click(object sender, EventArgs e)
        {
            DoImport();
        }

        /// <summary>
        /// The import starts from FormClosed, after the selection dialog has closed. It runs only
        /// when GetAction returns 2, using GetResult as the order numbers; any other action closes
        /// without importing.
        /// </summary>
        private void ImportButton_Click(object sender, EventArgs e)
        {
            ConnectionImportSelectOrdersWindow ConnectionImportSelectOrdersWindow = new ConnectionImportSelectOrdersWindow();
            ConnectionImportSelectOrdersWindow.FormClosed += delegate (object Sender, FormClosedEventArgs EventArgs)
            {
                if(ConnectionImportSelectOrdersWindow.GetAction() == 2)
                {
                    DoImport(ConnectionImportSelectOrdersWindow.GetResult());
                }
            };
            ConnectionImportSelectOrdersWindow.ShowDialog(this);
        }

        /// <summary>
        /// Follows the same worker, progress-dialog and error pattern as DoImport, but sets no
        /// order filter and checks for the export-running exception.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            BackgroundWorker BackgroundWorker = new BackgroundWorker();

            ProgressBarWindow ProgressBarWindow = new ProgressBarWindow("Probíhá přenos dat z Pohody do eshopu.");
            BackgroundWorker.DoWork += delegate (object Sender, DoWorkEventArgs EventArgs)
            {
                Export Export = new Export(Program.ConnectionsStorage.Get(ActiveConnection.Guid));
                Export.Run();
                EventArgs.Result = Export;
            };
            BackgroundWorker.RunWorkerCompleted += delegate (object Sender, RunWorkerCompletedEventArgs EventArgs)
            {
                if (EventArgs.Error == null)
                {
                    ProgressBarWindow.Hide();
                    ProgressBarWindow.Close();
                    Export Export = (Export)EventArgs.Result;

                    UpdateExportImportStatistics();

                    SummaryWindow SummaryWindow = new SummaryWindow(Export.Summary.ToString());
                    SummaryWindow.ShowDialog(this);
                }
                else
                {
                    ProgressBarWindow.Hide();
                    if (EventArgs.Error is ExportAlreadyRunningException)
                    {
                        MessageBox.Show("Probíha automatický export dat. Ruční export nyní není možné spustit.", "Export probíha", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        Program.MainLogger.Log("Unhandled error occured during export. Exception logged.");
                        Program.MainLogger.Log(EventArgs.Error);

                        MessageBox.Show("Při přenosu dat vznikla neočekávaná chyba. Zkuste data vyexportovat znovu. Pokud problém přetrvá, kontaktujte technickou podporu.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    ProgressBarWindow.Close();
                }
            };

            ProgressBarWindow.Shown += delegate (object Sender, EventArgs EventArgs)
            {
                BackgroundWorker.RunWorkerAsync();
            };
            ProgressBarWindow.ShowDialog(this);
        }
    }
}
