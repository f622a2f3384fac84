/*
 * Shows a Windows Forms message box with the given text, caption, buttons and icon, returning the
 * chosen result.
 */
using System.Windows.Forms;

namespace MessageBoxEx.Util
{
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
