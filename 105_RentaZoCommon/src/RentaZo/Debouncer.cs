using System.Threading;


namespace RentaZo
{
    namespace Common
    {
        /// <summary> to catch a quick chain of events that are irrelevant beyond the last one in the chain </summary>
        public class Debouncer<T> where T : class
        {
            /// <summary>
            /// Delay in milliseconds after the last event before Idled fires.
            /// </summary>
            private int waiting;
            private Timer timer;
            private T parameter;

            public delegate void EventHandlerDelegate(T parameter);
            public event EventHandlerDelegate Idled;

            public Debouncer(int waiting = 300)
            {
                this.waiting = waiting;
                // Runs on a thread-pool thread; with no Idled subscribers nothing is invoked.
                timer = new Timer((x) => { Idled?.Invoke(parameter); });
            }

            public void OnEvent(T parameter = null)
            {
                // Only the last parameter reaches the handler; earlier values in a burst are
                // overwritten.
                this.parameter = parameter;
                // Each event restarts the one-shot timer, so Idled fires once, the delay after the
                // last event.
                timer.Change(waiting, Timeout.Infinite);
            }
        }

        public class Debouncer
        {
            private int waiting;
            private Timer timer;

            public delegate void EventHandlerDelegate();
            public event EventHandlerDelegate Idled;

            public Debouncer(int waiting = 300)
            {
                this.waiting = waiting;
                // Same debounce without a parameter; the handler also runs on a thread-pool
                // thread.
                timer = new Timer((x) => { Idled?.Invoke(); });
            }

            public void OnEvent()
            {
                timer.Change(waiting, Timeout.Infinite);
            }
        }

    }
}
