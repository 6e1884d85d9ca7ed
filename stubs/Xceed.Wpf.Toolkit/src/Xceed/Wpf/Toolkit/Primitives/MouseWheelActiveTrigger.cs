// Stand-in for the Extended WPF Toolkit's MouseWheelActiveTrigger: only the value the program uses.
namespace Xceed.Wpf.Toolkit.Primitives
{
    public enum MouseWheelActiveTrigger { Disabled }
}
