// Stand-in for the Extended WPF Toolkit's DateTimeFormat: only the value the program uses.
namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat { Custom }
}
