using System.Windows.Forms;

namespace CydeZo.Interface
{
    /// <summary>
    /// Modální okno s textem a běžícím ukazatelem průběhu; zavírá ho jeho vlastník.
    /// </summary>
    public partial class ProgressBarWindow : Form
    {
        public ProgressBarWindow(string Text)
        {
            InitializeComponent();
            MessageLabel.Text = Text;
        }
    }
}
