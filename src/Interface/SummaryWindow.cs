using System;
using System.Windows.Forms;

namespace CydeZo.Interface
{
    /// <summary>
    /// Zobrazí souhrn běhu exportu nebo importu jen pro čtení.
    /// </summary>
    public partial class SummaryWindow : Form
    {
        public SummaryWindow(string Summary)
        {
            InitializeComponent();
            SummaryTextBox.Text = Summary;
            SummaryTextBox.Select(0, 0);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
