/*
 * Holds a value and its display text for one combo box entry.
 */
namespace CydeZo.Utils.Forms
{
    class ComboBoxItem
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
