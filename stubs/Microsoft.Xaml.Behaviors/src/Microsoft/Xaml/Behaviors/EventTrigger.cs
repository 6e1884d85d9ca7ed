// Stand-in for Microsoft.Xaml.Behaviors' EventTrigger: when the named event of its element fires,
// it invokes its actions with the event's arguments. Source is the element it listens to; setting
// it raises the trigger's Changed event.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    public class EventTrigger : Animatable
    {
        private static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(object), typeof(EventTrigger));
        private static readonly MethodInfo OnEventMethod =
            typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        public EventTrigger()
        {
            Actions = new TriggerActionCollection();
        }

        public EventTrigger(string eventName) : this()
        {
            EventName = eventName;
        }

        public string EventName { get; set; }

        public TriggerActionCollection Actions { get; }

        public object Source => GetValue(SourceProperty);

        internal void Attach(DependencyObject element)
        {
            EventInfo eventInfo = element.GetType().GetEvent(EventName);
            if (eventInfo == null)
                throw new ArgumentException($"'{element.GetType().Name}' has no event '{EventName}'.");
            eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod));
            SetValue(SourceProperty, element);
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in Actions)
                action.CallInvoke(e);
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger(EventName);
    }
}
