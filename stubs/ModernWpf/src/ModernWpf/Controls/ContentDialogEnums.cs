// Stand-in for ModernWpfUI's ContentDialog enumerations: only the values the program uses.
namespace ModernWpf.Controls
{
    public enum ContentDialogResult { None, Primary }

    public enum ContentDialogPlacement { Popup }

    public enum ContentDialogButton { None, Primary, Close }
}
