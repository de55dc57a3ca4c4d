/*
 * Gives any message service a warning call that shows text in a modal Windows Forms message box
 * with one OK button.
 */
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.Common.Application.Services
{
    /// <summary>
    /// The messages a message service shows.
    /// </summary>
    public static class MessageServiceExtensions
    {
        /// <summary>
        /// Returns only after the user closes the box, and the caption stays the same for every
        /// warning.
        /// </summary>
        public static void ShowWarning(this IMessageService messageService, string message)
        {
            MessageBox.Show(message, "FENDELOR", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
