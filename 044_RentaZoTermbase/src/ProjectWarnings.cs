using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Warnings and skipped-item messages gathered while a project opens its termbases, shown together once.
    /// </summary>
    public class ProjectWarnings
    {
        public static readonly ProjectWarnings ProjectOpeningWarnings = new ProjectWarnings();

        private readonly List<string> messages = new List<string>();

        /// <summary>
        /// Shows every message gathered so far in one box and forgets them.
        /// </summary>
        public void ShowAllMessages()
        {
            string text;
            lock (messages)
            {
                if (messages.Count == 0)
                    return;
                text = string.Join("\n", messages);
                messages.Clear();
            }
            MessageBox.Show(text);
        }
    }
}
