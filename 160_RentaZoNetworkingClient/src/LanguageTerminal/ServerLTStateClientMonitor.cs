using System;
using System.Threading;
using RentaZo.Controls;
using RentaZo.Networking.Common.LanguageTerminal;

namespace RentaZo.Networking.Client.LanguageTerminal
{
    /// <summary>
    /// This class periodically polls the connection state of the server.
    /// </summary>
    public class ServerLTStateClientMonitor : IDisposable
    {
        private Timer timer;
        private readonly TimeSpan timerInterval = TimeSpan.FromSeconds(5);
        private object syncRoot = new object();
        private string serverUrl;

        public LTState CurrentState { get; protected set; }
        public event EventHandler StateChanged;

        public ServerLTStateClientMonitor(LTState initialState, string serverUrl)
        {
            this.CurrentState = initialState;
            this.serverUrl = serverUrl;
        }

        public void Start()
        {
	        // A period of -1 ms makes the timer one-shot. The first poll runs at once, and each
	        // callback re-arms the timer, so polls never overlap even when a remote call takes
	        // longer than the interval.
	        timer = new System.Threading.Timer(new TimerCallback(timerCallback), null, TimeSpan.FromSeconds(0.0), new TimeSpan(0,0,0,0,-1));
        }

        /// <summary>
        /// Unlike the timer path, exceptions from the remote call reach the caller here.
        /// </summary>
        public void ForceUpdateState() {
            updateState();
	    }

        private void timerCallback(object s)
        {
            try
            {
                updateState();
            }
            catch (Exception)
            {
                // Intentionally left empty...
            }
            finally
            {
                try
                {
                    // The timer is re-armed whether or not the poll failed, so an error never
                    // stops polling. The next poll starts 5 s after this one ended.
                    timer.Change(timerInterval, new TimeSpan(0,0,0,0,-1));
                }
                catch (ObjectDisposedException)
                {
                    // Handling an ObjectDisposedException is necessary because shutdown can occur
                    // while a TimerCallback is running (which changes this timer or calls
                    // this finally block), and the shutdown then disposes of the timer prior to
                    // calling Change again.
                    //
                    // http://msdn.microsoft.com/en-us/library/9zc5cy0h.aspx
                    //
                    // For periodic timer events, there is an obvious race condition with the finalization of the timer:
                    // The finalization can occur just while the TimerCallback is running.  Because of this, you must
                    // learn to ignore ObjectDisposedExceptions that will probably occur in your TimerCallback when
                    // you dispose of the timer.
                }
            }
        }

        private void updateState()
        {
            LTState oldState;
            // The lock keeps reading the old state and storing the new one atomic when
            // ForceUpdateState runs on another thread. The event is raised outside the lock.
            lock (syncRoot)
            {
                oldState = CurrentState;
                CurrentState = RemotingObjectFactory.GetServerLTManager(serverUrl).GetLTState();
            }

            // Only the connection state and the last user-sync time count as a change. Other
            // fields are updated without notifying.
            if (oldState.ConnectionState != CurrentState.ConnectionState
                || oldState.LastSynchUsersTime != CurrentState.LastSynchUsersTime)
            {
                fireStateChanged();
            }
        }

        private void fireStateChanged()
        {
            if (StateChanged != null)
            {
                // This runs on a thread-pool thread when called from the timer, so handlers that
                // touch controls must marshal to the UI thread.
                StateChanged(this, new EventArgs());
            }
        }

        public void Dispose()
        {
            if (timer != null)
            {
                timer.Dispose();
            }
        }
    }
}
