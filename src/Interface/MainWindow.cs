/*
 * Lists the stored connections and lets the user create, open and delete them. The list is filled
 * once on load from ConnectionsStorage.GetList and then kept in step only by the storage's
 * OnCreate, OnUpdate and OnDelete events. So the button handlers change only storage and never
 * touch the list themselves. Each row is a ComboBoxItem holding the connection's Guid as Value and
 * its name as Text, and rows are looked up by that Guid.
 */
using System;
using System.Windows.Forms;
using CydeZo.Model.Entities;
using CydeZo.Utils.Forms;

namespace CydeZo.Interface
{
    public partial class MainWindow : Form
    {
        public MainWindow()
        {
            InitializeComponent();
            // The designer title carries a %version% placeholder, filled in here with
            // Program.Version.
            Text = Text.Replace("%version%", Program.Version);
        }

        private void MainWindow_Load(object Sender, EventArgs EventArgs)
        {
            // seznam propojení
            foreach (var ConnectionItem in Program.ConnectionsStorage.GetList())
            {
                // The key goes into Value so that rows loaded here match the Connection.Guid
                // values that the event handlers search for.
                ConnectionsListBox.Items.Add(new ComboBoxItem { Value = ConnectionItem.Key, Text = ConnectionItem.Value });
            }

            // seznam sleduje změny v úložišti propojení
            Program.ConnectionsStorage.OnCreate += delegate (object SenderIn, EventArgs EventArgsIn, Connection Connection)
            {
                ConnectionsListBox.Items.Add(new ComboBoxItem { Value = Connection.Guid, Text = Connection.Name });
            };
            Program.ConnectionsStorage.OnUpdate += delegate (object SenderIn, EventArgs EventArgsIn, Connection Connection)
            {
                // An unknown Guid gives -1 and the event is ignored.
                int Index = FindConnectionIndex(Connection.Guid);
                if (Index >= 0)
                {
                    // nová položka, aby seznam překreslil změněný název
                    ConnectionsListBox.Items[Index] = new ComboBoxItem { Value = Connection.Guid, Text = Connection.Name };
                }
            };
            Program.ConnectionsStorage.OnDelete += delegate (object SenderIn, EventArgs EventArgsIn, Connection Connection)
            {
                int Index = FindConnectionIndex(Connection.Guid);
                if (Index >= 0)
                {
                    ConnectionsListBox.Items.RemoveAt(Index);
                }
            };
        }

        /// <summary>
        /// Linear scan that compares each row's Value with string ==, so by content, and returns
        /// the first match or -1; every item must be a ComboBoxItem or the cast throws.
        /// </summary>
        private int FindConnectionIndex(string Guid)
        {
            for (int i = 0; i < ConnectionsListBox.Items.Count; i++)
            {
                if (((ComboBoxItem)ConnectionsListBox.Items[i]).Value == Guid)
                {
                    return i;
                }
            }
            return -1;
        }

        private void OpenConnection(string Guid)
        {
            // Modal, so this returns only after the detail window closes; anything it changes in
            // storage reaches the list through the event handlers.
            ConnectionDetailWindow ConnectionDetailWindow = new ConnectionDetailWindow(Program.ConnectionsStorage.Get(Guid));
            ConnectionDetailWindow.ShowDialog(this);
        }

        private void NewButton_Click(object sender, EventArgs e)
        {
            Connection Connection = new Connection();
            // Creating first makes OnCreate add the row and lets OpenConnection find the
            // connection by its Guid.
            Program.ConnectionsStorage.Create(Connection);
            OpenConnection(Connection.Guid);
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            ComboBoxItem Selected = ConnectionsListBox.SelectedItem as ComboBoxItem;
            // Does nothing with no selection; a double-click on the list also lands here.
            if (Selected != null)
            {
                OpenConnection(Selected.Value);
            }
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            ComboBoxItem Selected = ConnectionsListBox.SelectedItem as ComboBoxItem;
            if (Selected == null)
            {
                return;
            }
            if (MessageBox.Show("Opravdu chcete smazat propojení " + Selected.Text + "?", "Smazat propojení", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // složku propojení odstraní úklid na konci běhu programu
                Program.ConnectionsStorage.Delete(Program.ConnectionsStorage.Get(Selected.Value));
            }
        }
    }
}
