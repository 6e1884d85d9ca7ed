/*
 * Gives GUI components shared, app-wide event channels. Each static field of GuiEventSources holds
 * one GuiEventSource, and its argument class carries a flag and, for the link-state event, a
 * server URL. Subscribers attach through WeakEventManager, so the long-lived static sources do not
 * keep them alive. Raise calls the Event delegate directly, and the weak manager's own handler on
 * that event passes the call on to the weak subscribers.
 */
using System;
using System.Windows;

namespace RentaZo.Controls.GUIChangeTracking
{
    public class GuiEventSource<T> where T : EventArgs
    {
        public event EventHandler<T> Event;

        public void Raise(T args)
        {
            // Handlers run synchronously on the caller's thread with this source as sender; with
            // no subscribers Event is null and nothing runs.
            this.Event?.Invoke(this, args);
        }

        public void Subscribe(EventHandler<T> handler)
        {
            // WeakEventManager finds the event by the name "Event" through reflection; a handler
            // added here must be removed through Unsubscribe with the same delegate, not with -=
            // on Event.
            WeakEventManager<GuiEventSource<T>, T>.AddHandler(this, nameof(this.Event), handler);
        }

        public void Unsubscribe(EventHandler<T> handler)
        {
            WeakEventManager<GuiEventSource<T>, T>.RemoveHandler(this, nameof(this.Event), handler);
        }
    }
    public class GuiEventSources
    {
        /// <summary>
        /// Static readonly, so every component shares one source per event kind for the life of the
        /// process.
        /// </summary>
        public static readonly GuiEventSource<ConcordanceFormVisibleChangedEventArgs> ConcordanceFormVisibleChanged =
            new GuiEventSource<ConcordanceFormVisibleChangedEventArgs>();

        public static readonly GuiEventSource<ConcordanceHitSelectionChangedEventArgs> ConcordanceHitSelectionChanged =
            new GuiEventSource<ConcordanceHitSelectionChangedEventArgs>();

        // 160's LanguageTerminalConfigurationControl raises it when a server's link to Language Terminal changes.
        public static readonly GuiEventSource<LTConnectionStateChangeEventArgs> ServerLTConnectionStateChanged =
            new GuiEventSource<LTConnectionStateChangeEventArgs>();
    }

    /// <summary>
    /// A server's Language Terminal link changed: whether it is now connected, and the server.
    /// </summary>
    public class LTConnectionStateChangeEventArgs : EventArgs
    {
        public readonly bool IsConnected;
        public readonly string ServerUrl;

        public LTConnectionStateChangeEventArgs(bool isConnected, string serverUrl)
        {
            this.IsConnected = isConnected;
            this.ServerUrl = serverUrl;
        }
    }

    public class ConcordanceFormVisibleChangedEventArgs : EventArgs
    {
        public readonly bool IsVisible;

        public ConcordanceFormVisibleChangedEventArgs(bool isVisible)
        {
            this.IsVisible = isVisible;
        }
    }

    public class ConcordanceHitSelectionChangedEventArgs : EventArgs
    {
        public readonly bool IsSelected;

        public ConcordanceHitSelectionChangedEventArgs(bool isSelected)
        {
            this.IsSelected = isSelected;
        }
    }
}
