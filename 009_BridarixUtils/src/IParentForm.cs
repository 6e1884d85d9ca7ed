/*
 * Abstracts a window that can own other forms, run actions on its thread synchronously or
 * asynchronously, show help, and report its position, size and window state. Code can use it as an
 * IWin32Window owner and can reach the concrete Form through AsForm.
 */
using System;
using System.Windows.Forms;

namespace Bridarix.Utils
{
    public interface IParentForm : IWin32Window
    {
        Guid ID { get; }

        void SetAsOwner(Form f);

        void Activate();

        void Close();

        bool Focus();

        bool InvokeRequired { get; }

        bool SyncInvoke(Action action);

        void AsyncInvoke(Action action);

        void Show();

        bool Visible { get; }

        FormWindowState WindowState { get; set; }

        bool IsDisposed { get; }

        bool Enabled { get; set; }

        int Top { get; }

        int Left { get; }

        int Bottom { get; }

        int Right { get; }

        int Height { get; }

        int Width { get; }

        event ParentFormClosedDelegate Closed;

        void ShowHelp(string url, string keyword);

        void ShowHelp(string url, HelpNavigator hn);

        Form AsForm();

        bool TopMost { get; set; }

        Cursor Cursor { get; set; }
    }

    /// <summary>
    /// Signature of the Closed event; its argument is a Guid, the same type as the form's ID.
    /// </summary>
    public delegate void ParentFormClosedDelegate(Guid id);
}
