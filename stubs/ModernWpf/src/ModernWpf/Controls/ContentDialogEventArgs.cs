// Stand-in for ModernWpfUI's ContentDialog event arguments.
namespace ModernWpf.Controls
{
    public class ContentDialogButtonClickEventArgs
    {
        internal ContentDialogButtonClickEventArgs() { }

        /// <summary>Set by a handler to keep the dialog open.</summary>
        public bool Cancel { get; set; }
    }

    public class ContentDialogClosingEventArgs
    {
        internal ContentDialogClosingEventArgs() { }
    }
}
