// Stand-in for Microsoft.Xaml.Behaviors' TriggerAction and its collection.
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : Animatable
    {
        internal void CallInvoke(object parameter) => Invoke(parameter);

        protected abstract void Invoke(object parameter);
    }

    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
    }
}
