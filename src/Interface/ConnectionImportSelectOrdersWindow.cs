/*
 * Collects order numbers for an import and reports how the dialog ended. The caller shows it,
 * reads GetAction afterwards and, when that gives 2, calls GetResult, which splits the text box
 * again on every call. Import refuses to close the window while no number is entered.
 */
using System;
using System.Windows.Forms;

namespace CydeZo.Interface
{
    /// <summary>
    /// Převezme čísla objednávek pro import. GetAction vrací 2 po potvrzení importu, 1 po zrušení
    /// a 0 po zavření okna jinak.
    /// </summary>
    public partial class ConnectionImportSelectOrdersWindow : Form
    {
        private int Action = 0;

        public ConnectionImportSelectOrdersWindow()
        {
            InitializeComponent();
        }

        public int GetAction()
        {
            return Action;
        }

        public string[] GetResult()
        {
            // Splits on CR, LF, comma, semicolon, space and tab and drops empty pieces, so "12,
            // 13\r\n14" gives 12, 13 and 14, and blank input gives an empty array; duplicates are
            // kept and nothing checks the format.
            return OrdersNumbersTextBox.Text.Split(new char[] { '\r', '\n', ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            // Reuses GetResult so the check matches exactly what the caller will receive.
            if (GetResult().Length == 0)
            {
                MessageBox.Show("Zadejte alespoň jedno číslo objednávky.", "Validace", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                OrdersNumbersTextBox.Focus();
                return;
            }

            Action = 2;
            Close();
        }

        private void AbortButton_Click(object sender, EventArgs e)
        {
            Action = 1;
            Close();
        }
    }
}
