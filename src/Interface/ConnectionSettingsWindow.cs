using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

using Utils = CydeZo.Utils;
using Entities = CydeZo.Model.Entities;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;

namespace CydeZo.Interface
{
    /// <summary>
    /// Edits one connection. Load fills the form from ActiveConnection. Save validates the required
    /// fields, copies changed values back with one log line each, marks the connection ready,
    /// stores it and then applies the one-off reset options.
    /// </summary>
    public class ConnectionSettingsWindow : Form
    {
        public Entities.Connection ActiveConnection;

        public ConnectionSettingsWindow(Entities.Connection ConnectionLocal)
        {
            InitializeComponent();

            ActiveConnection = ConnectionLocal;
        }

        private void ConnectionSettingsWindow_Load(object Sender, EventArgs EventArgs)
        {
            // The designer title contains the %name% placeholder.
            Text = Text.Replace("%name%", ActiveConnection.Name);

            // Items carry the interval key as a string so that SelectedValue can be matched
            // against AutomaticExportInterval.ToString() below and turned back into an int with
            // Convert.ToInt32 on save.
            List<Utils.Forms.ComboBoxItem> ExportIntervals = new List<Utils.Forms.ComboBoxItem>();
            
            foreach (KeyValuePair<int, string> ExportIntervalLocal in Entities.Connection.ExportIntervals)
            {
                ExportIntervals.Add(new Utils.Forms.ComboBoxItem
                {
                    Value = ExportIntervalLocal.Key.ToString(),
                    Text = ExportIntervalLocal.Value
                });
            }

            AutomaticExportIntervalComboBox.DataSource = ExportIntervals;
            AutomaticExportIntervalComboBox.DisplayMember = "Text";
            AutomaticExportIntervalComboBox.ValueMember = "Value";

            List<Utils.Forms.ComboBoxItem> ImportIntervals = new List<Utils.Forms.ComboBoxItem>();

            foreach (KeyValuePair<int, string> ImportIntervalLocal in Entities.Connection.ImportIntervals)
            {
                ImportIntervals.Add(new Utils.Forms.ComboBoxItem
                {
                    Value = ImportIntervalLocal.Key.ToString(),
                    Text = ImportIntervalLocal.Value
                });
            }

            AutomaticImportIntervalComboBox.DataSource = ImportIntervals;
            AutomaticImportIntervalComboBox.DisplayMember = "Text";
            AutomaticImportIntervalComboBox.ValueMember = "Value";

            // Unready connections doesn't have upload properties
            if (ActiveConnection.Ready == false)
            {
                ExportAllDataCheckBox.Enabled = false;
                ExportAllImagesAndFilesCheckbox.Enabled = false;
                // Setting Checked raises ImportFromChangeCheckBox_CheckedChanged, which enables
                // both pickers. A new connection therefore opens ready to save an ImportFrom
                // value.
                ImportFromChangeCheckBox.Checked = true;
            }

            // ImportFrom
            DateTime? ImportFrom = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "ImportFrom").ToDateTime();

            // With no stored value the pickers keep their default of the current time. Each picker
            // gets the full value; on save the date of one and the time of the other are joined
            // again.
            if (ImportFrom != null)
            {
                ImportFromDatePicker.Value = ImportFrom.Value;
                ImportFromTimePicker.Value = ImportFrom.Value;
            }

            // Base settings
            GuidTextBox.Text = ActiveConnection.Guid;

            NameTextBox.Text = ActiveConnection.Name;

            // A connection that is not yet ready opens as active whatever its stored flag says.
            ActiveCheckBox.Checked = !ActiveConnection.Ready || ActiveConnection.Active;

            // Obrozo settings
            ProjectNameTextBox.Text = ActiveConnection.ProjectName;

            ProjectApiKeyTextBox.Text = ActiveConnection.ProjectApiKey;

            // POHODA
            PohodaUsernameTextBox.Text = ActiveConnection.PohodaUsername;

            PohodaPasswordTextBox.Text = ActiveConnection.PohodaPassword;

            PohodaDatabaseFileTextBox.Text = ActiveConnection.PohodaDatabaseFile;

            PohodaVatNumberTextBox.Text = ActiveConnection.PohodaVatNumber;

            PohodaStorageFilterTextBox.Text = ActiveConnection.PohodaStorageFilter;

            PohodaCompanyDataDirectoryTextBox.Text = ActiveConnection.PohodaCompanyDataDirectory;

            PohodaParamsTextBox.Text = ActiveConnection.PohodaParams;

            // Connection settings
            AutomaticExportActiveCheckBox.Checked = ActiveConnection.AutomaticExportActive;
            AutomaticExportIntervalComboBox.SelectedValue = ActiveConnection.AutomaticExportInterval.ToString();

            if (ActiveConnection.AutomaticExportActive == true)
            {
                AutomaticExportIntervalComboBox.Enabled = true;
            }

            AutomaticImportActiveCheckBox.Checked = ActiveConnection.AutomaticImportActive;
            AutomaticImportIntervalComboBox.SelectedValue = ActiveConnection.AutomaticImportInterval.ToString();

            if (ActiveConnection.AutomaticImportActive == true)
            {
                AutomaticImportIntervalComboBox.Enabled = true;
            }
        }

        private void ConnectionSettingsWindow_Shown(object Sender, EventArgs EventArgs)
        {
            // Center window after it has shown to properly calculate window size
            if (Owner != null && StartPosition == FormStartPosition.Manual)
            {
                // The designer sets StartPosition to Manual, so this runs whenever there is an
                // owner. Integer halves: an owner of 800x600 at (100,50) and a 669x469 window give
                // (100+400-334, 50+300-234) = (166,116).
                Location = new Point(Owner.Left + Owner.Width / 2 - Width / 2, Owner.Top + Owner.Height / 2 - Height / 2);
            }
        }

        private void AutomaticExportActiveCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // On Automatic Export Active - Enable state for interval
            AutomaticExportIntervalComboBox.Enabled = AutomaticExportActiveCheckBox.Checked;
        }

        private void AutomaticImportActiveCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            AutomaticImportIntervalComboBox.Enabled = AutomaticImportActiveCheckBox.Checked;
        }

        private void ImportFromChangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ImportFromDatePicker.Enabled = ImportFromChangeCheckBox.Checked;
            ImportFromTimePicker.Enabled = ImportFromChangeCheckBox.Checked;
        }

        private void PohodaCompanyDataDirectoryButton_Click(object sender, EventArgs e)
        {
            // The text box is read-only, so this dialog is the only way to change the folder.
            // Cancel leaves the folder as it was.
            if (PohodaCompanyDataDirectoryFolderBrowser.ShowDialog() == DialogResult.OK)
            {
                PohodaCompanyDataDirectoryTextBox.Text = PohodaCompanyDataDirectoryFolderBrowser.SelectedPath;
            }
        }

        private void OnlineHelpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string Url = "https://www.obrozo.com/cz/a/pohoda";
            try
            {
                System.Diagnostics.Process.Start(Url);
            }
            catch (Win32Exception)
            {
                // Mono předá adresu prohlížeči jen přes xdg-open
                System.Diagnostics.Process.Start("xdg-open", Url);
            }
        }

        private void DebugLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (DebugDirectoryFolderBrowser.ShowDialog() == DialogResult.OK)
            {
                string TargetDirectory = DebugDirectoryFolderBrowser.SelectedPath;
                // Hyphens and an underscore instead of slashes, colons and spaces, which Windows
                // file names do not allow.
                string TargetFilename = "ObroZoConnector_Debug_" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".zip";

                var BackgroundWorker = new BackgroundWorker();

                var ProgressBarWindow = new ProgressBarWindow("Generuje se balíček s ladícími informacemi.");

                // Runs on a pool thread and touches no controls. If a file with the same name
                // already exists, CreateFromDirectory throws, and the error arrives in
                // EventArgs.Error.
                BackgroundWorker.DoWork += new DoWorkEventHandler((Object Sender, DoWorkEventArgs EventArgs) =>
                {
                    ZipFile.CreateFromDirectory(Program.DataDirectory, Path.Combine(TargetDirectory, TargetFilename));
                });

                // BackgroundWorker raises this on the UI thread that started it, so message boxes
                // and closing the window are allowed here.
                BackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((Object Sender, RunWorkerCompletedEventArgs EventArgs) =>
                {
                    // Hidden first so the result box is not stacked over it. The Close below then
                    // ends the ShowDialog call.
                    ProgressBarWindow.Hide();

                    if (EventArgs.Error == null)
                    {
                        MessageBox.Show("Balíček s ladícími informacemi byl vygenerován ve vybrané složce. Pokračujte podle pokynů technické podpory.", "Ladící informace", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        Program.MainLogger.Log("Unhandled error occured during debug package generation. Exception logged.");
                        Program.MainLogger.Log(EventArgs.Error);

                        MessageBox.Show("Balíček s ladícími informacemi se nepodařilo vygenerovat.", "Ladící informace", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    ProgressBarWindow.Close();
                });

                // Starting the worker from Shown guarantees the progress window exists before
                // Completed can hide and close it.
                ProgressBarWindow.Shown += new EventHandler((Object Sender, EventArgs EventArgs) =>
                {
                    BackgroundWorker.RunWorkerAsync();
                });

                // Blocks until Completed closes the window.
                ProgressBarWindow.ShowDialog(this);
                // zavřené modální okno se samo neuvolní
                ProgressBarWindow.Dispose();
                BackgroundWorker.Dispose();
            }
        }

        /// <summary>
        /// Checks run in form order, and each failure returns with focus on its field. Fields that
        /// passed earlier are already written to ActiveConnection. Ready, storage Update and the
        /// reset options run only after every check passes.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            Program.MainLogger.Log("Saving new configuration. List of changes: (name: " + ActiveConnection.Name + " guid: " + ActiveConnection.Guid + ")");

            // {0} takes the field's label text, so renaming a label changes the message.
            string ValidationErrorFormatString = "{0} je povinné pole.";
            string ValidationErrorHeader = "Validace";

            MessageBoxButtons ValidationErrorButtons = MessageBoxButtons.OK;
            MessageBoxIcon ValidationErrorButtonIcon = MessageBoxIcon.Exclamation;

            // Base configuration
            if (NameTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(ValidationErrorFormatString, NameLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                NameTextBox.Focus();
                return;
            }
            else
            {
                string Name = NameTextBox.Text.Trim();

                if (ActiveConnection.Name != Name)
                {
                    Program.MainLogger.Log("    Name: " + ActiveConnection.Name + " -> " + Name);
                    ActiveConnection.Name = Name;
                }
            }
            if (ActiveConnection.Active != ActiveCheckBox.Checked)
            {
                Program.MainLogger.Log("    Active: " + ActiveConnection.Active.ToString() + " -> " + ActiveCheckBox.Checked.ToString());

                ActiveConnection.Active = ActiveCheckBox.Checked;
            }

            // Automatic export configuration
            int AutomaticExportInterval = Convert.ToInt32(AutomaticExportIntervalComboBox.SelectedValue);
            // The interval is stored even while automatic export is off. The log mentions it only
            // when export is being turned on.
            if (ActiveConnection.AutomaticExportActive != AutomaticExportActiveCheckBox.Checked)
            {
                Program.MainLogger.Log("    AutomaticExportActive: " + ActiveConnection.AutomaticExportActive.ToString() + " -> " + AutomaticExportActiveCheckBox.Checked.ToString() + (AutomaticExportActiveCheckBox.Checked == true ? " (interval: " + AutomaticExportInterval + "s)" : ""));

                ActiveConnection.AutomaticExportActive = AutomaticExportActiveCheckBox.Checked;
            }
            if (ActiveConnection.AutomaticExportInterval != AutomaticExportInterval)
            {
                Program.MainLogger.Log("    AutomaticExportInterval: " + ActiveConnection.AutomaticExportInterval + "s -> " + AutomaticExportInterval + "s");

                ActiveConnection.AutomaticExportInterval = AutomaticExportInterval;
            }
            // Automatic import configuration
            int AutomaticImportInterval = Convert.ToInt32(AutomaticImportIntervalComboBox.SelectedValue);
            // Same rule as for export: the interval is kept even while import is off.
            if (ActiveConnection.AutomaticImportActive != AutomaticImportActiveCheckBox.Checked)
            {
                Program.MainLogger.Log("    AutomaticImportActive: " + ActiveConnection.AutomaticImportActive.ToString() + " -> " + AutomaticImportActiveCheckBox.Checked.ToString() + (AutomaticImportActiveCheckBox.Checked == true ? " (interval: " + AutomaticImportInterval + "s)" : ""));

                ActiveConnection.AutomaticImportActive = AutomaticImportActiveCheckBox.Checked;
            }
            if (ActiveConnection.AutomaticImportInterval != AutomaticImportInterval)
            {
                Program.MainLogger.Log("    AutomaticImportInterval: " + ActiveConnection.AutomaticImportInterval + "s -> " + AutomaticImportInterval + "s");

                ActiveConnection.AutomaticImportInterval = AutomaticImportInterval;
            }

            // Obrozo connection
            if (ProjectNameTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(ValidationErrorFormatString, ProjectNameLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                ProjectNameTextBox.Focus();
                return;
            }
            else
            {
                string ProjectName = ProjectNameTextBox.Text.Trim();

                if (ActiveConnection.ProjectName != ProjectName)
                {
                    Program.MainLogger.Log("    ProjectName: " + ActiveConnection.ProjectName + " -> " + ProjectName);

                    ActiveConnection.ProjectName = ProjectName;
                }
            }
            if (ProjectApiKeyTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(ValidationErrorFormatString, ProjectApiKeyLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                ProjectApiKeyTextBox.Focus();
                return;
            }
            else
            {
                string ProjectApiKey = ProjectApiKeyTextBox.Text.Trim();

                if (ActiveConnection.ProjectApiKey != ProjectApiKey)
                {
                    // The key itself is never written to the log, only that it changed.
                    Program.MainLogger.Log("    ProjectApiKey: changed");

                    ActiveConnection.ProjectApiKey = ProjectApiKey;
                }
            }

            // Connection parameters
            if (PohodaUsernameTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(ValidationErrorFormatString, PohodaUsernameLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                PohodaUsernameTextBox.Focus();
                return;
            } else {
                string PohodaUsername = PohodaUsernameTextBox.Text.Trim();
                if(ActiveConnection.PohodaUsername != PohodaUsername)
                {
                    Program.MainLogger.Log("    PohodaUsername: " + ActiveConnection.PohodaUsername + " -> " + PohodaUsername);

                    ActiveConnection.PohodaUsername = PohodaUsername;
                }
            }

            // The password is optional and is written on every save, trimmed and without a log
            // line. Leading or trailing spaces are therefore dropped.
            ActiveConnection.PohodaPassword = PohodaPasswordTextBox.Text.Trim();

            if (PohodaDatabaseFileTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(ValidationErrorFormatString, PohodaDatabaseFileLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                PohodaDatabaseFileTextBox.Focus();
                return;
            }
            else
            {
                string PohodaDatabaseFile = PohodaDatabaseFileTextBox.Text.Trim();
                if (ActiveConnection.PohodaDatabaseFile != PohodaDatabaseFile)
                {
                    Program.MainLogger.Log("    PohodaDatabaseFile: " + ActiveConnection.PohodaDatabaseFile + " -> " + PohodaDatabaseFile);

                    ActiveConnection.PohodaDatabaseFile = PohodaDatabaseFile;
                }
            }

            if (PohodaVatNumberTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(string.Format(ValidationErrorFormatString, PohodaVatNumerLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                PohodaVatNumberTextBox.Focus();
                return;
            }
            else
            {
                string PohodaVatNumber = PohodaVatNumberTextBox.Text.Trim();
                if (ActiveConnection.PohodaVatNumber != PohodaVatNumber)
                {
                    Program.MainLogger.Log("    PohodaVatNumber: " + ActiveConnection.PohodaVatNumber + " -> " + PohodaVatNumber);

                    ActiveConnection.PohodaVatNumber = PohodaVatNumber;
                }
            }

            // The storage filter and the company folder may be empty.
            string PohodaStorageFilter = PohodaStorageFilterTextBox.Text.Trim();
            if (ActiveConnection.PohodaStorageFilter != PohodaStorageFilter)
            {
                Program.MainLogger.Log("    PohodaStorageFilter: " + ActiveConnection.PohodaStorageFilter + " -> " + PohodaStorageFilter);

                ActiveConnection.PohodaStorageFilter = PohodaStorageFilter;
            }

            string PohodaCompanyDataDirectory = PohodaCompanyDataDirectoryTextBox.Text.Trim();
            if (ActiveConnection.PohodaCompanyDataDirectory != PohodaCompanyDataDirectory)
            {
                Program.MainLogger.Log("    PohodaCompanyDataDirectory: " + ActiveConnection.PohodaCompanyDataDirectory + " -> " + PohodaCompanyDataDirectory);

                ActiveConnection.PohodaCompanyDataDirectory = PohodaCompanyDataDirectory;
            }

            // Stray spaces and semicolons at both ends are removed and written back to the box
            // before matching, even if validation then fails. For example, " a=1;b=2; " becomes
            // "a=1;b=2".
            PohodaParamsTextBox.Text = PohodaParamsTextBox.Text.Trim(" ;".ToCharArray());

            // Accepts key=value pairs separated by single semicolons. Keys are word characters;
            // values may not contain '=' or ';'. "a=1;b=2" passes, while "a=1;;b=2" and "a==1"
            // fail.
            var PohodaParamsRegex = new Regex(@"^(\w+=[^=;]+;{0,1})+$", RegexOptions.IgnoreCase);

            var PohodaParamsMatch = PohodaParamsRegex.Match(PohodaParamsTextBox.Text);

            // An empty field skips the pattern and clears the stored parameters.
            if (PohodaParamsTextBox.Text.Trim().Length != 0 && PohodaParamsMatch.Success == false)
            {
                MessageBox.Show(string.Format("{0} musí být ve tvaru parametr1=hodnota1;parametr2=hodnota2;...", PohodaParamsLabel.Text), ValidationErrorHeader, ValidationErrorButtons, ValidationErrorButtonIcon);
                PohodaParamsTextBox.Focus();
                return;
            }
            else
            {
                string PohodaParams = PohodaParamsTextBox.Text.Trim();
                if (ActiveConnection.PohodaParams != PohodaParams)
                {
                    Program.MainLogger.Log("    PohodaParams: " + ActiveConnection.PohodaParams + " -> " + PohodaParams);

                    ActiveConnection.PohodaParams = PohodaParams;
                }
            }

            // Once ready, later openings enable the two export checkboxes and show the stored
            // Active flag instead of forcing it on.
            ActiveConnection.Ready = true;

            // Stored before the one-off resets below. If one of those throws, the settings are
            // already saved but Close is not reached.
            Program.ConnectionsStorage.Update(ActiveConnection, true);

            Program.MainLogger.Log("    ExportAllData: " + ExportAllDataCheckBox.Checked.ToString());

            if (ExportAllDataCheckBox.Checked == true)
            {
                // Reset upload properties
                Entities.ConnectionProperty ExportFromProperty = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "ExportFrom");
                // Clears ExportFrom so the next export is no longer limited to changes since the
                // last one, as the checkbox tooltip describes.
                Program.ConnectionsStorage.SetConnectionProperty(ActiveConnection, "ExportFrom", ExportFromProperty.SetValue((string)null));
            }

            Program.MainLogger.Log("    ExportAllImagesAndFilesData: " + ExportAllImagesAndFilesCheckbox.Checked.ToString());

            // Each subfolder of the connection's Cache folder is deleted recursively; files
            // directly in Cache stay. A missing Cache folder makes GetDirectories throw.
            if (ExportAllImagesAndFilesCheckbox.Checked == true)
            {
                // Purge cache
                foreach (string PurgeCacheDirectory in Directory.GetDirectories(Path.Combine(Program.ConnectionsStorage.GetConnectionDirectory(ActiveConnection), "Cache")))
                {
                    Directory.Delete(PurgeCacheDirectory, true);
                }
            }

            Program.MainLogger.Log("    ImportFromChange: " + ImportFromChangeCheckBox.Checked.ToString() + (ImportFromChangeCheckBox.Checked == true ? " (newFrom: " + ImportFromDatePicker.Text + " " + ImportFromTimePicker.Text + ")" : ""));

            if (ImportFromChangeCheckBox.Checked == true)
            {
                Entities.ConnectionProperty ImportFromProperty = Program.ConnectionsStorage.GetConnectionProperty(ActiveConnection, "ImportFrom");
                // The pickers' displayed text is parsed together, so the result follows the
                // current culture's short date and time formats.
                Program.ConnectionsStorage.SetConnectionProperty(ActiveConnection, "ImportFrom", ImportFromProperty.SetValue(Convert.ToDateTime(ImportFromDatePicker.Text + " " + ImportFromTimePicker.Text)));
            }

            Program.MainLogger.Log("Configuration saved.");

            Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private GroupBox groupBox1;
        private TextBox GuidTextBox;
        private Label GuidLabel;
        private TextBox NameTextBox;
        private Label NameLabel;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private Button SaveButton;
        private CheckBox AutomaticExportActiveCheckBox;
        private ComboBox AutomaticExportIntervalComboBox;
        private ComboBox AutomaticImportIntervalComboBox;
        private CheckBox AutomaticImportActiveCheckBox;
        private CheckBox ExportAllImagesAndFilesCheckbox;
        private PictureBox pictureBox1;
        private ToolTip HelpToolTip;
        private PictureBox pictureBox2;
        private CheckBox ExportAllDataCheckBox;
        private DateTimePicker ImportFromTimePicker;
        private DateTimePicker ImportFromDatePicker;
        private PictureBox pictureBox3;
        private CheckBox ImportFromChangeCheckBox;
        private TextBox PohodaPasswordTextBox;
        private Label PohodaPasswordLabel;
        private TextBox PohodaUsernameTextBox;
        private Label PohodaUsernameLabel;
        private TextBox ProjectNameTextBox;
        private Label ProjectNameLabel;
        private CheckBox ActiveCheckBox;
        private TextBox PohodaDatabaseFileTextBox;
        private Label PohodaDatabaseFileLabel;
        private TextBox ProjectApiKeyTextBox;
        private Label ProjectApiKeyLabel;
        private TextBox PohodaStorageFilterTextBox;
        private Label PohodaStorageFilterLabel;
        private PictureBox pictureBox4;
        private TextBox PohodaCompanyDataDirectoryTextBox;
        private Label PohodaCompanyDataDirectoryLabel;
        private Button PohodaCompanyDataDirectoryButton;
        private FolderBrowserDialog PohodaCompanyDataDirectoryFolderBrowser;
        private TextBox PohodaParamsTextBox;
        private Label PohodaParamsLabel;
        private PictureBox pictureBox5;
        private TextBox PohodaVatNumberTextBox;
        private Label PohodaVatNumerLabel;
        private LinkLabel OnlineHelpLinkLabel;
        private LinkLabel DebugLinkLabel;
        private FolderBrowserDialog DebugDirectoryFolderBrowser;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionSettingsWindow));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.ImportFromTimePicker = new System.Windows.Forms.DateTimePicker();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.PohodaParamsTextBox = new System.Windows.Forms.TextBox();
            this.PohodaParamsLabel = new System.Windows.Forms.Label();
            this.ImportFromDatePicker = new System.Windows.Forms.DateTimePicker();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.ExportAllDataCheckBox = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.ExportAllImagesAndFilesCheckbox = new System.Windows.Forms.CheckBox();
            this.ImportFromChangeCheckBox = new System.Windows.Forms.CheckBox();
            this.AutomaticImportIntervalComboBox = new System.Windows.Forms.ComboBox();
            this.AutomaticImportActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.AutomaticExportIntervalComboBox = new System.Windows.Forms.ComboBox();
            this.AutomaticExportActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.GuidTextBox = new System.Windows.Forms.TextBox();
            this.GuidLabel = new System.Windows.Forms.Label();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.PohodaVatNumberTextBox = new System.Windows.Forms.TextBox();
            this.PohodaVatNumerLabel = new System.Windows.Forms.Label();
            this.PohodaCompanyDataDirectoryButton = new System.Windows.Forms.Button();
            this.PohodaCompanyDataDirectoryTextBox = new System.Windows.Forms.TextBox();
            this.PohodaCompanyDataDirectoryLabel = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.PohodaStorageFilterTextBox = new System.Windows.Forms.TextBox();
            this.PohodaStorageFilterLabel = new System.Windows.Forms.Label();
            this.PohodaDatabaseFileTextBox = new System.Windows.Forms.TextBox();
            this.PohodaDatabaseFileLabel = new System.Windows.Forms.Label();
            this.PohodaPasswordTextBox = new System.Windows.Forms.TextBox();
            this.PohodaPasswordLabel = new System.Windows.Forms.Label();
            this.PohodaUsernameTextBox = new System.Windows.Forms.TextBox();
            this.PohodaUsernameLabel = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ProjectApiKeyTextBox = new System.Windows.Forms.TextBox();
            this.ProjectApiKeyLabel = new System.Windows.Forms.Label();
            this.ProjectNameTextBox = new System.Windows.Forms.TextBox();
            this.ProjectNameLabel = new System.Windows.Forms.Label();
            this.SaveButton = new System.Windows.Forms.Button();
            this.HelpToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.PohodaCompanyDataDirectoryFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.OnlineHelpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DebugLinkLabel = new System.Windows.Forms.LinkLabel();
            this.DebugDirectoryFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ActiveCheckBox);
            this.groupBox1.Controls.Add(this.ImportFromTimePicker);
            this.groupBox1.Controls.Add(this.pictureBox5);
            this.groupBox1.Controls.Add(this.PohodaParamsTextBox);
            this.groupBox1.Controls.Add(this.PohodaParamsLabel);
            this.groupBox1.Controls.Add(this.ImportFromDatePicker);
            this.groupBox1.Controls.Add(this.pictureBox2);
            this.groupBox1.Controls.Add(this.ExportAllDataCheckBox);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.pictureBox3);
            this.groupBox1.Controls.Add(this.ExportAllImagesAndFilesCheckbox);
            this.groupBox1.Controls.Add(this.ImportFromChangeCheckBox);
            this.groupBox1.Controls.Add(this.AutomaticImportIntervalComboBox);
            this.groupBox1.Controls.Add(this.AutomaticImportActiveCheckBox);
            this.groupBox1.Controls.Add(this.AutomaticExportIntervalComboBox);
            this.groupBox1.Controls.Add(this.AutomaticExportActiveCheckBox);
            this.groupBox1.Controls.Add(this.GuidTextBox);
            this.groupBox1.Controls.Add(this.GuidLabel);
            this.groupBox1.Controls.Add(this.NameTextBox);
            this.groupBox1.Controls.Add(this.NameLabel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(317, 380);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Hlavní";
            // 
            // ActiveCheckBox
            // 
            this.ActiveCheckBox.AutoSize = true;
            this.ActiveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ActiveCheckBox.Location = new System.Drawing.Point(5, 104);
            this.ActiveCheckBox.Name = "ActiveCheckBox";
            this.ActiveCheckBox.Size = new System.Drawing.Size(73, 20);
            this.ActiveCheckBox.TabIndex = 16;
            this.ActiveCheckBox.Text = "Aktivní";
            this.ActiveCheckBox.UseVisualStyleBackColor = true;
            // 
            // ImportFromTimePicker
            // 
            this.ImportFromTimePicker.Enabled = false;
            this.ImportFromTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.ImportFromTimePicker.Location = new System.Drawing.Point(179, 289);
            this.ImportFromTimePicker.Name = "ImportFromTimePicker";
            this.ImportFromTimePicker.ShowUpDown = true;
            this.ImportFromTimePicker.Size = new System.Drawing.Size(111, 20);
            this.ImportFromTimePicker.TabIndex = 15;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(294, 243);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(16, 16);
            this.pictureBox5.TabIndex = 20;
            this.pictureBox5.TabStop = false;
            this.HelpToolTip.SetToolTip(this.pictureBox5, resources.GetString("pictureBox5.ToolTip"));
            // 
            // PohodaParamsTextBox
            // 
            this.PohodaParamsTextBox.Location = new System.Drawing.Point(6, 242);
            this.PohodaParamsTextBox.Name = "PohodaParamsTextBox";
            this.PohodaParamsTextBox.Size = new System.Drawing.Size(284, 20);
            this.PohodaParamsTextBox.TabIndex = 19;
            // 
            // PohodaParamsLabel
            // 
            this.PohodaParamsLabel.AutoSize = true;
            this.PohodaParamsLabel.Location = new System.Drawing.Point(6, 225);
            this.PohodaParamsLabel.Name = "PohodaParamsLabel";
            this.PohodaParamsLabel.Size = new System.Drawing.Size(157, 13);
            this.PohodaParamsLabel.TabIndex = 18;
            this.PohodaParamsLabel.Text = "Dodatečné parametry propojení";
            // 
            // ImportFromDatePicker
            // 
            this.ImportFromDatePicker.Enabled = false;
            this.ImportFromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ImportFromDatePicker.Location = new System.Drawing.Point(4, 289);
            this.ImportFromDatePicker.Name = "ImportFromDatePicker";
            this.ImportFromDatePicker.Size = new System.Drawing.Size(169, 20);
            this.ImportFromDatePicker.TabIndex = 14;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(158, 320);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 11;
            this.pictureBox2.TabStop = false;
            this.HelpToolTip.SetToolTip(this.pictureBox2, "Konektor posílá pouze data (produkty, kategorie), které se změnily od posledního e" +
        "xportu.\r\nPokud chcete znovu poslat všechny data, zaškrtněte toto pole.\r\n");
            // 
            // ExportAllDataCheckBox
            // 
            this.ExportAllDataCheckBox.AutoSize = true;
            this.ExportAllDataCheckBox.Location = new System.Drawing.Point(6, 320);
            this.ExportAllDataCheckBox.Name = "ExportAllDataCheckBox";
            this.ExportAllDataCheckBox.Size = new System.Drawing.Size(156, 17);
            this.ExportAllDataCheckBox.TabIndex = 10;
            this.ExportAllDataCheckBox.Text = "Vyexportovat všechna data";
            this.ExportAllDataCheckBox.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(223, 349);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            this.HelpToolTip.SetToolTip(this.pictureBox1, "Konektor si pamatuje, které obrázky a soubory již poslal do eshopu a znovu je nepo" +
        "sílá. \r\nPokud chcete při příštím exportu znovu poslat všechny obrázky a soubory" +
        ", zaškrtněte toto pole.");
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(152, 269);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(16, 16);
            this.pictureBox3.TabIndex = 13;
            this.pictureBox3.TabStop = false;
            this.HelpToolTip.SetToolTip(this.pictureBox3, resources.GetString("pictureBox3.ToolTip"));
            // 
            // ExportAllImagesAndFilesCheckbox
            // 
            this.ExportAllImagesAndFilesCheckbox.AutoSize = true;
            this.ExportAllImagesAndFilesCheckbox.Location = new System.Drawing.Point(6, 349);
            this.ExportAllImagesAndFilesCheckbox.Name = "ExportAllImagesAndFilesCheckbox";
            this.ExportAllImagesAndFilesCheckbox.Size = new System.Drawing.Size(220, 17);
            this.ExportAllImagesAndFilesCheckbox.TabIndex = 8;
            this.ExportAllImagesAndFilesCheckbox.Text = "Vyexportovat všechny obrázky a soubory";
            this.ExportAllImagesAndFilesCheckbox.UseVisualStyleBackColor = true;
            // 
            // ImportFromChangeCheckBox
            // 
            this.ImportFromChangeCheckBox.AutoSize = true;
            this.ImportFromChangeCheckBox.Location = new System.Drawing.Point(5, 268);
            this.ImportFromChangeCheckBox.Name = "ImportFromChangeCheckBox";
            this.ImportFromChangeCheckBox.Size = new System.Drawing.Size(150, 17);
            this.ImportFromChangeCheckBox.TabIndex = 12;
            this.ImportFromChangeCheckBox.Text = "Exportovat objednávky od";
            this.ImportFromChangeCheckBox.UseVisualStyleBackColor = true;
            this.ImportFromChangeCheckBox.CheckedChanged += new System.EventHandler(this.ImportFromChangeCheckBox_CheckedChanged);
            // 
            // AutomaticImportIntervalComboBox
            // 
            this.AutomaticImportIntervalComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AutomaticImportIntervalComboBox.Enabled = false;
            this.AutomaticImportIntervalComboBox.FormattingEnabled = true;
            this.AutomaticImportIntervalComboBox.Location = new System.Drawing.Point(6, 197);
            this.AutomaticImportIntervalComboBox.Name = "AutomaticImportIntervalComboBox";
            this.AutomaticImportIntervalComboBox.Size = new System.Drawing.Size(285, 21);
            this.AutomaticImportIntervalComboBox.TabIndex = 7;
            // 
            // AutomaticImportActiveCheckBox
            // 
            this.AutomaticImportActiveCheckBox.AutoSize = true;
            this.AutomaticImportActiveCheckBox.Location = new System.Drawing.Point(6, 177);
            this.AutomaticImportActiveCheckBox.Name = "AutomaticImportActiveCheckBox";
            this.AutomaticImportActiveCheckBox.Size = new System.Drawing.Size(194, 17);
            this.AutomaticImportActiveCheckBox.TabIndex = 6;
            this.AutomaticImportActiveCheckBox.Text = "Automaticky importovat objednávky";
            this.AutomaticImportActiveCheckBox.UseVisualStyleBackColor = true;
            this.AutomaticImportActiveCheckBox.CheckedChanged += new System.EventHandler(this.AutomaticImportActiveCheckBox_CheckedChanged);
            // 
            // AutomaticExportIntervalComboBox
            // 
            this.AutomaticExportIntervalComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AutomaticExportIntervalComboBox.Enabled = false;
            this.AutomaticExportIntervalComboBox.FormattingEnabled = true;
            this.AutomaticExportIntervalComboBox.Location = new System.Drawing.Point(5, 150);
            this.AutomaticExportIntervalComboBox.Name = "AutomaticExportIntervalComboBox";
            this.AutomaticExportIntervalComboBox.Size = new System.Drawing.Size(285, 21);
            this.AutomaticExportIntervalComboBox.TabIndex = 5;
            // 
            // AutomaticExportActiveCheckBox
            // 
            this.AutomaticExportActiveCheckBox.AutoSize = true;
            this.AutomaticExportActiveCheckBox.Location = new System.Drawing.Point(5, 130);
            this.AutomaticExportActiveCheckBox.Name = "AutomaticExportActiveCheckBox";
            this.AutomaticExportActiveCheckBox.Size = new System.Drawing.Size(161, 17);
            this.AutomaticExportActiveCheckBox.TabIndex = 4;
            this.AutomaticExportActiveCheckBox.Text = "Automaticky exportovat data";
            this.AutomaticExportActiveCheckBox.UseVisualStyleBackColor = true;
            this.AutomaticExportActiveCheckBox.CheckStateChanged += new System.EventHandler(this.AutomaticExportActiveCheckBox_CheckStateChanged);
            // 
            // GuidTextBox
            // 
            this.GuidTextBox.Location = new System.Drawing.Point(6, 35);
            this.GuidTextBox.Name = "GuidTextBox";
            this.GuidTextBox.ReadOnly = true;
            this.GuidTextBox.Size = new System.Drawing.Size(284, 20);
            this.GuidTextBox.TabIndex = 3;
            // 
            // GuidLabel
            // 
            this.GuidLabel.AutoSize = true;
            this.GuidLabel.Location = new System.Drawing.Point(6, 18);
            this.GuidLabel.Name = "GuidLabel";
            this.GuidLabel.Size = new System.Drawing.Size(66, 13);
            this.GuidLabel.TabIndex = 2;
            this.GuidLabel.Text = "ID propojení";
            // 
            // NameTextBox
            // 
            this.NameTextBox.Location = new System.Drawing.Point(5, 75);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(285, 20);
            this.NameTextBox.TabIndex = 1;
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new System.Drawing.Point(6, 58);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(86, 13);
            this.NameLabel.TabIndex = 0;
            this.NameLabel.Text = "Název propojení";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.PohodaVatNumberTextBox);
            this.groupBox2.Controls.Add(this.PohodaVatNumerLabel);
            this.groupBox2.Controls.Add(this.PohodaCompanyDataDirectoryButton);
            this.groupBox2.Controls.Add(this.PohodaCompanyDataDirectoryTextBox);
            this.groupBox2.Controls.Add(this.PohodaCompanyDataDirectoryLabel);
            this.groupBox2.Controls.Add(this.pictureBox4);
            this.groupBox2.Controls.Add(this.PohodaStorageFilterTextBox);
            this.groupBox2.Controls.Add(this.PohodaStorageFilterLabel);
            this.groupBox2.Controls.Add(this.PohodaDatabaseFileTextBox);
            this.groupBox2.Controls.Add(this.PohodaDatabaseFileLabel);
            this.groupBox2.Controls.Add(this.PohodaPasswordTextBox);
            this.groupBox2.Controls.Add(this.PohodaPasswordLabel);
            this.groupBox2.Controls.Add(this.PohodaUsernameTextBox);
            this.groupBox2.Controls.Add(this.PohodaUsernameLabel);
            this.groupBox2.Location = new System.Drawing.Point(335, 118);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(317, 274);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Pohoda";
            // 
            // PohodaVatNumberTextBox
            // 
            this.PohodaVatNumberTextBox.Location = new System.Drawing.Point(6, 157);
            this.PohodaVatNumberTextBox.Name = "PohodaVatNumberTextBox";
            this.PohodaVatNumberTextBox.Size = new System.Drawing.Size(284, 20);
            this.PohodaVatNumberTextBox.TabIndex = 22;
            // 
            // PohodaVatNumerLabel
            // 
            this.PohodaVatNumerLabel.AutoSize = true;
            this.PohodaVatNumerLabel.Location = new System.Drawing.Point(6, 140);
            this.PohodaVatNumerLabel.Name = "PohodaVatNumerLabel";
            this.PohodaVatNumerLabel.Size = new System.Drawing.Size(94, 13);
            this.PohodaVatNumerLabel.TabIndex = 21;
            this.PohodaVatNumerLabel.Text = "IČ účetní jednotky";
            // 
            // PohodaCompanyDataDirectoryButton
            // 
            this.PohodaCompanyDataDirectoryButton.Location = new System.Drawing.Point(230, 240);
            this.PohodaCompanyDataDirectoryButton.Name = "PohodaCompanyDataDirectoryButton";
            this.PohodaCompanyDataDirectoryButton.Size = new System.Drawing.Size(61, 20);
            this.PohodaCompanyDataDirectoryButton.TabIndex = 17;
            this.PohodaCompanyDataDirectoryButton.Text = "Vybrat";
            this.PohodaCompanyDataDirectoryButton.UseVisualStyleBackColor = true;
            this.PohodaCompanyDataDirectoryButton.Click += new System.EventHandler(this.PohodaCompanyDataDirectoryButton_Click);
            // 
            // PohodaCompanyDataDirectoryTextBox
            // 
            this.PohodaCompanyDataDirectoryTextBox.BackColor = System.Drawing.Color.White;
            this.PohodaCompanyDataDirectoryTextBox.Location = new System.Drawing.Point(6, 240);
            this.PohodaCompanyDataDirectoryTextBox.Name = "PohodaCompanyDataDirectoryTextBox";
            this.PohodaCompanyDataDirectoryTextBox.ReadOnly = true;
            this.PohodaCompanyDataDirectoryTextBox.Size = new System.Drawing.Size(218, 20);
            this.PohodaCompanyDataDirectoryTextBox.TabIndex = 16;
            // 
            // PohodaCompanyDataDirectoryLabel
            // 
            this.PohodaCompanyDataDirectoryLabel.AutoSize = true;
            this.PohodaCompanyDataDirectoryLabel.Location = new System.Drawing.Point(6, 223);
            this.PohodaCompanyDataDirectoryLabel.Name = "PohodaCompanyDataDirectoryLabel";
            this.PohodaCompanyDataDirectoryLabel.Size = new System.Drawing.Size(119, 13);
            this.PohodaCompanyDataDirectoryLabel.TabIndex = 15;
            this.PohodaCompanyDataDirectoryLabel.Text = "Složka dokumentů firmy";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(294, 201);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(16, 16);
            this.pictureBox4.TabIndex = 14;
            this.pictureBox4.TabStop = false;
            this.HelpToolTip.SetToolTip(this.pictureBox4, resources.GetString("pictureBox4.ToolTip"));
            // 
            // PohodaStorageFilterTextBox
            // 
            this.PohodaStorageFilterTextBox.Location = new System.Drawing.Point(6, 200);
            this.PohodaStorageFilterTextBox.Name = "PohodaStorageFilterTextBox";
            this.PohodaStorageFilterTextBox.Size = new System.Drawing.Size(284, 20);
            this.PohodaStorageFilterTextBox.TabIndex = 13;
            // 
            // PohodaStorageFilterLabel
            // 
            this.PohodaStorageFilterLabel.AutoSize = true;
            this.PohodaStorageFilterLabel.Location = new System.Drawing.Point(6, 183);
            this.PohodaStorageFilterLabel.Name = "PohodaStorageFilterLabel";
            this.PohodaStorageFilterLabel.Size = new System.Drawing.Size(107, 13);
            this.PohodaStorageFilterLabel.TabIndex = 12;
            this.PohodaStorageFilterLabel.Text = "Filtr skladů pro export";
            // 
            // PohodaDatabaseFileTextBox
            // 
            this.PohodaDatabaseFileTextBox.Location = new System.Drawing.Point(6, 117);
            this.PohodaDatabaseFileTextBox.Name = "PohodaDatabaseFileTextBox";
            this.PohodaDatabaseFileTextBox.Size = new System.Drawing.Size(284, 20);
            this.PohodaDatabaseFileTextBox.TabIndex = 11;
            // 
            // PohodaDatabaseFileLabel
            // 
            this.PohodaDatabaseFileLabel.AutoSize = true;
            this.PohodaDatabaseFileLabel.Location = new System.Drawing.Point(6, 100);
            this.PohodaDatabaseFileLabel.Name = "PohodaDatabaseFileLabel";
            this.PohodaDatabaseFileLabel.Size = new System.Drawing.Size(162, 13);
            this.PohodaDatabaseFileLabel.TabIndex = 10;
            this.PohodaDatabaseFileLabel.Text = "Název databáze účetní jednotky";
            // 
            // PohodaPasswordTextBox
            // 
            this.PohodaPasswordTextBox.Location = new System.Drawing.Point(6, 77);
            this.PohodaPasswordTextBox.Name = "PohodaPasswordTextBox";
            this.PohodaPasswordTextBox.PasswordChar = '*';
            this.PohodaPasswordTextBox.Size = new System.Drawing.Size(284, 20);
            this.PohodaPasswordTextBox.TabIndex = 9;
            // 
            // PohodaPasswordLabel
            // 
            this.PohodaPasswordLabel.AutoSize = true;
            this.PohodaPasswordLabel.Location = new System.Drawing.Point(6, 60);
            this.PohodaPasswordLabel.Name = "PohodaPasswordLabel";
            this.PohodaPasswordLabel.Size = new System.Drawing.Size(34, 13);
            this.PohodaPasswordLabel.TabIndex = 8;
            this.PohodaPasswordLabel.Text = "Heslo";
            // 
            // PohodaUsernameTextBox
            // 
            this.PohodaUsernameTextBox.Location = new System.Drawing.Point(6, 37);
            this.PohodaUsernameTextBox.Name = "PohodaUsernameTextBox";
            this.PohodaUsernameTextBox.Size = new System.Drawing.Size(284, 20);
            this.PohodaUsernameTextBox.TabIndex = 7;
            // 
            // PohodaUsernameLabel
            // 
            this.PohodaUsernameLabel.AutoSize = true;
            this.PohodaUsernameLabel.Location = new System.Drawing.Point(6, 20);
            this.PohodaUsernameLabel.Name = "PohodaUsernameLabel";
            this.PohodaUsernameLabel.Size = new System.Drawing.Size(45, 13);
            this.PohodaUsernameLabel.TabIndex = 6;
            this.PohodaUsernameLabel.Text = "Uživatel";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ProjectApiKeyTextBox);
            this.groupBox3.Controls.Add(this.ProjectApiKeyLabel);
            this.groupBox3.Controls.Add(this.ProjectNameTextBox);
            this.groupBox3.Controls.Add(this.ProjectNameLabel);
            this.groupBox3.Location = new System.Drawing.Point(335, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(317, 100);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Eshop";
            // 
            // ProjectApiKeyTextBox
            // 
            this.ProjectApiKeyTextBox.Location = new System.Drawing.Point(6, 74);
            this.ProjectApiKeyTextBox.Name = "ProjectApiKeyTextBox";
            this.ProjectApiKeyTextBox.Size = new System.Drawing.Size(284, 20);
            this.ProjectApiKeyTextBox.TabIndex = 7;
            // 
            // ProjectApiKeyLabel
            // 
            this.ProjectApiKeyLabel.AutoSize = true;
            this.ProjectApiKeyLabel.Location = new System.Drawing.Point(6, 57);
            this.ProjectApiKeyLabel.Name = "ProjectApiKeyLabel";
            this.ProjectApiKeyLabel.Size = new System.Drawing.Size(159, 13);
            this.ProjectApiKeyLabel.TabIndex = 6;
            this.ProjectApiKeyLabel.Text = "API klíč (z administrace eshopu)";
            // 
            // ProjectNameTextBox
            // 
            this.ProjectNameTextBox.Location = new System.Drawing.Point(6, 35);
            this.ProjectNameTextBox.Name = "ProjectNameTextBox";
            this.ProjectNameTextBox.Size = new System.Drawing.Size(284, 20);
            this.ProjectNameTextBox.TabIndex = 5;
            // 
            // ProjectNameLabel
            // 
            this.ProjectNameLabel.AutoSize = true;
            this.ProjectNameLabel.Location = new System.Drawing.Point(6, 18);
            this.ProjectNameLabel.Name = "ProjectNameLabel";
            this.ProjectNameLabel.Size = new System.Drawing.Size(79, 13);
            this.ProjectNameLabel.TabIndex = 4;
            this.ProjectNameLabel.Text = "Název projektu";
            // 
            // SaveButton
            // 
            this.SaveButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveButton.Image")));
            this.SaveButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.SaveButton.Location = new System.Drawing.Point(547, 398);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(105, 34);
            this.SaveButton.TabIndex = 3;
            this.SaveButton.Text = "Uložit";
            this.SaveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // HelpToolTip
            // 
            this.HelpToolTip.AutoPopDelay = 150000;
            this.HelpToolTip.InitialDelay = 200;
            this.HelpToolTip.IsBalloon = true;
            this.HelpToolTip.ReshowDelay = 100;
            this.HelpToolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.HelpToolTip.ToolTipTitle = "Nápověda";
            // 
            // PohodaCompanyDataDirectoryFolderBrowser
            // 
            this.PohodaCompanyDataDirectoryFolderBrowser.ShowNewFolderButton = false;
            // 
            // OnlineHelpLinkLabel
            // 
            this.OnlineHelpLinkLabel.AutoSize = true;
            this.OnlineHelpLinkLabel.Location = new System.Drawing.Point(18, 409);
            this.OnlineHelpLinkLabel.Name = "OnlineHelpLinkLabel";
            this.OnlineHelpLinkLabel.Size = new System.Drawing.Size(126, 13);
            this.OnlineHelpLinkLabel.TabIndex = 4;
            this.OnlineHelpLinkLabel.TabStop = true;
            this.OnlineHelpLinkLabel.Text = "Nápověda pro nastavení";
            this.OnlineHelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnlineHelpLinkLabel_LinkClicked);
            // 
            // DebugLinkLabel
            // 
            this.DebugLinkLabel.AutoSize = true;
            this.DebugLinkLabel.Location = new System.Drawing.Point(150, 409);
            this.DebugLinkLabel.Name = "DebugLinkLabel";
            this.DebugLinkLabel.Size = new System.Drawing.Size(147, 13);
            this.DebugLinkLabel.TabIndex = 5;
            this.DebugLinkLabel.TabStop = true;
            this.DebugLinkLabel.Text = "Vygenerovat ladící informace";
            this.DebugLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.DebugLinkLabel_LinkClicked);
            // 
            // DebugDirectoryFolderBrowser
            // 
            this.DebugDirectoryFolderBrowser.Description = "Vyberte složku, do které bude vygenerován debugovací balíček.";
            this.DebugDirectoryFolderBrowser.ShowNewFolderButton = false;
            // 
            // ConnectionSettingsWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(663, 440);
            this.Controls.Add(this.DebugLinkLabel);
            this.Controls.Add(this.OnlineHelpLinkLabel);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionSettingsWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Nastavení propojení - %name%";
            this.Load += new System.EventHandler(this.ConnectionSettingsWindow_Load);
            this.Shown += new System.EventHandler(this.ConnectionSettingsWindow_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
