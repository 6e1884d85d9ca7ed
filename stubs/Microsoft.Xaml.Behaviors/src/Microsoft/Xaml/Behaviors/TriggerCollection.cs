// Stand-in for Microsoft.Xaml.Behaviors' TriggerCollection: each trigger added is attached to the
// element that owns the collection.
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class TriggerCollection : FreezableCollection<EventTrigger>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (EventTrigger trigger in e.NewItems)
                        trigger.Attach(owner);
            };
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection(owner);
    }
}
