/*
 * Client side of a remoted chat session: binding gets an IChatServer proxy, starts a session by
 * passing this object to the server, and starts a timer that pings the server while the session is
 * valid. Outgoing messages go through an asynchronous delegate, and the SendingInprogress flag
 * keeps only one send in flight. A leading "/name:" prefix sends a message to a single recipient.
 * Incoming messages and other users' state changes reach subscribers through the two events. Most
 * remote failures are swallowed and set SessionID to zero, which IsValid then reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using RentaZo.Networking.Common.ChatForum;

using RentaZo.Common.Remoting;
using System.Runtime.Remoting;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ChatForum
{
    /// <summary>
    /// Matches DispatchSendMessage so the remote send can be started with BeginInvoke and ended in
    /// SendMessageFinished.
    /// </summary>
    internal delegate void SendMessageCaller(UInt64 SessionID, ChatMessage msg, string destUser);
    public delegate void IncomingMessageHandler(ChatMessage msg);
	// eseményt váltott ki a más user státuszváltozása
	public delegate void RoomStateChangeHandler(ChatUser user);

	public class ChatUserControler : MarshalByRefObject, IDisposable
	{
        private IChatServer server;

        public ChatUser User;

        /// <summary>
        /// Zero means no session. This class only ever clears it and never assigns a nonzero value,
        /// so IsValid depends on the field being set from outside.
        /// </summary>
        public UInt64 SessionID;

        private string chatRoomName;
        private string serverName;
        //időszakosan meghívódik a KeepMeAlive hívás
        private Timer keepAliveTimer;
		
		// a felhasználó színe a chaten
		public Color myColor;



        public event RoomStateChangeHandler OnRoomStateChanged;
		public event IncomingMessageHandler OnIncomingMessage;

        public bool IsValid
		{
			get{return !(SessionID == 0);}
		}
    
		public string ChatRoomName
		{
			get{return chatRoomName;}
			set{chatRoomName = value;}
		}
    
		public string ServerName
		{
			get{return serverName;}
			set{serverName = value;}
		}

		public override object InitializeLifetimeService()
		{
            //Need to prevent wait for lease timeout when a requests comes through a ChatUserControler
            return null; //Infinite
		}

        public ChatUserControler(Color c)
        {
            SessionID = 0;
            myColor = c;
            this.SendingInprogress = false;

        }

        /// <summary>
        /// Ends any current session and resets the user and room to placeholder names. When sName
        /// is not null, it connects to that server and starts a new session under the name the
        /// server returns, handing myself to StartSession. On failure the controller is left with
        /// no server and SessionID zero.
        /// </summary>
        public void BindUserControler(string sName, ref ChatUserControler myself)
        {
            if (SessionID != 0)
            {
                try
                {
                    server.StopSession(SessionID);
                }
                catch
                {
                    // If the old session cannot be stopped, the old proxy is dropped.
                    SessionID = 0;
                    server = null;
                    serverName = null;
                }
            }

            SessionID = 0;
            serverName = sName;
			chatRoomName = RentaZoResourceManager.Instance.GetString("ChatForum.UnknownChatroom");
			this.User = new ChatUser(RentaZoResourceManager.Instance.GetString("ChatForum.NoUser"));
            this.SendingInprogress = false;

            // Returns before connecting or creating a new timer, so the controller stays unbound.
            if (serverName == null)
                return;

            try
            {
                server = (IChatServer)RemotingClientHelper.Instance.GetObject(typeof(IChatServer), serverName, "ChatServer");

                 
                    this.User.Name = server.StartSession(ref myself);
                    this.User.State = UserState.OnLine;
                    // Disposing the previous timer keeps repeated binds from leaving several
                    // timers ticking.
                    if (this.keepAliveTimer != null)
                        this.keepAliveTimer.Dispose();
                    this.keepAliveTimer = new Timer();
                    this.keepAliveTimer.Interval = 300000;
                    this.keepAliveTimer.Tick += new EventHandler(OnKeepAlive);
                    this.keepAliveTimer.Enabled = true;

            }
            catch
            {
                this.server = null;
                SessionID = 0;
            }

        }

        private void OnKeepAlive(object Sender, EventArgs e)
        {
            if (this.IsValid)
                this.KeepMeAlive();
            //This is a 5 minutes timer processing on main GUI thread.
            //We don't dispatch this KeepMeAlive call in order to avoid concurrency problems
            //because KeepMeAlive will return immediately, and we don't need a synchronized call here.
        }

        /// <summary>
        /// Reconnects to the server name kept from the last bind and leaves the room name as it is.
        /// Unlike in BindUserControler, an exception from StopSession here is not caught and
        /// reaches the caller.
        /// </summary>
        public void ReBindUserControler(ref ChatUserControler myself)
        {
            if (SessionID != 0)
            {
                server.StopSession(SessionID);
                SessionID = 0;
            }
           
            try
            {
                this.SendingInprogress = false;

                server = (IChatServer)RemotingClientHelper.Instance.GetObject(typeof(IChatServer), serverName, "ChatServer");
                try
                {
                    this.User.Name = server.StartSession(ref myself);
                }
                catch
                {
                    // A failed first StartSession is retried once, and a second failure falls to
                    // the outer catch.
                    this.User.Name = server.StartSession(ref myself);
                }
                this.User.State = UserState.OnLine;
            }
            catch (Exception)
            {
                SessionID = 0;
                this.server = null;
            }
        }

        /// <summary>
        /// Releases the timer before ending the session, and skips StopSession when there is no
        /// session.
        /// </summary>
        public void Dispose()
        {
            if (this.keepAliveTimer != null)
            {
                this.keepAliveTimer.Dispose();
                this.keepAliveTimer = null;
            }
            if (SessionID != 0)
                this.StopSession();
        }

        public void ShowMessage(ChatMessage msg)
        {
            // Incoming messages are dropped while the local user is OffLine.
            if (this.User.State == UserState.OffLine)
                return;
            if (this.OnIncomingMessage != null)
                this.OnIncomingMessage(msg);
        }

        /// <summary>
        /// Any failure, including a null server, clears the session, so later timer ticks skip the
        /// ping.
        /// </summary>
        public void KeepMeAlive()
        {
            try
            {
                server.KeepMeAlive(SessionID);
            }
            catch
            {
                SessionID = 0;
            }
        }
        
        /// <summary>
        /// Returns null rather than an empty list when the call fails, and marks the session lost.
        /// </summary>
        public List<ChatUser> GetUserStates()
        {
            try
            {
                return server.GetUserStates(SessionID);
            }
            catch
            {
                SessionID = 0;
                return null;
            }
        }

        /// <summary>
        /// Server errors are ignored, and the session counts as ended locally either way.
        /// </summary>
        public void StopSession()
        {
            if (SessionID == 0)
                return;

            try
            {
                server.StopSession(SessionID);
            }
            catch (Exception)
            {
            }

            SessionID = 0;
        }

        public bool SendingInprogress;

        private readonly object sendLock = new object();

        /// <summary>
        /// Completion callback for the asynchronous send: it clears the flag so the next
        /// SendMessage is accepted, then ends the invocation and discards any exception. If the
        /// flag is already clear, it returns without calling EndInvoke.
        /// </summary>
        public void SendMessageFinished(IAsyncResult result) 
        {
            if (!this.SendingInprogress)
                return;

            this.SendingInprogress = false;
            // The IAsyncResult from a delegate BeginInvoke is a remoting AsyncResult, which
            // carries the delegate needed for EndInvoke.
            SendMessageCaller caller = (SendMessageCaller)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
            try
            {
                caller.EndInvoke(result);
            }
            catch
            {
            }
        } 

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke, so the blocking remote call does not
        /// hold up the caller. A failure clears both the flag and the session.
        /// </summary>
        private void DispatchSendMessage(UInt64 SessionID, ChatMessage msg, string destUser)
        {
            try
            {
                this.SendingInprogress = true;
                server.SendMessage(SessionID, msg, destUser);
            }
            catch 
            {
                this.SendingInprogress = false;
                this.SessionID = 0;
            }
        }


        /// <summary>
        /// Builds a ChatMessage from text with this user's color and starts sending it
        /// asynchronously, returning at once.
        /// </summary>
        public void SendMessage(string text)
        {
            try
            {
                // Only one send may be in flight; a second call is rejected here and the session
                // is kept.
                lock (this.sendLock)
                {
                    if (this.SendingInprogress)
                        return;
                    this.SendingInprogress = true;
                }

                SendMessageCaller Dispatcher = new SendMessageCaller(this.DispatchSendMessage);
                AsyncCallback callback = new AsyncCallback(this.SendMessageFinished);

                ChatMessage msg = new ChatMessage(text, myColor, this.User);

                // A private message has the form "/name: text". For "/bob: hi", n is 4 and the
                // recipient is "bob". n then moves past the colon to 5 and past the optional space
                // to 6, leaving "hi". With no colon, or with the colon at index 1 as in "/:hi",
                // the whole text goes out unchanged.
                if (text.Length > 3 && text[0] == '/')
                {
                    int n = text.IndexOf(':');
                    if (n > 1)
                    {
                        string userName = text.Substring(1, n - 1);
                        n ++;
                        if (n < msg.Message.Length && msg.Message[n] == ' ')
                            n++;
                        msg.Message = msg.Message.Substring(n);

                        Dispatcher.BeginInvoke(this.SessionID, msg, userName, callback, null);
                        return;
                    }
                }

                // Without a recipient prefix, destUser is null and the full text is sent.
                Dispatcher.BeginInvoke(this.SessionID, msg, null, callback, null);
            }
            catch
            {
                // Reached when building or dispatching fails; clearing the flag keeps later sends
                // from being rejected.
                this.SendingInprogress = false;
                SessionID = 0;
            }
        }

		/// <summary>
		/// The local state is set before the server is notified, so it stays changed even when the
		/// notification fails and the session is cleared.
		/// </summary>
		public void SetUserState(UserState us)
		{
			try
			{
				this.User.State = us;
                server.UserStateChanged(SessionID);
			}
			catch
			{
				SessionID = 0;
			}
		}

		/// <summary>
		/// Raises OnRoomStateChanged only when there are subscribers.
		/// </summary>
		public void OtherUserStateChanged(ChatUser user)
		{
			if (this.OnRoomStateChanged != null)
				this.OnRoomStateChanged(user);
		}
    }
}
