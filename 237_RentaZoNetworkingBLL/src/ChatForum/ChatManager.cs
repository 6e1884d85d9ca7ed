using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using System.Threading;
using System.Drawing;
using System.Globalization;
using System.Security.Cryptography;

using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Networking.Common.ChatForum;

namespace RentaZo.Networking.BLL.ChatForum
{
    /// <summary>
    /// Chat rooms are keyed by server project Guid; each connected client holds one ChatSession,
    /// and a SessionID of 0 marks a session already stopped.
    /// </summary>
    public class ChatManager : MarshalByRefObject, IChatServer, RentaZo.Common.Interfaces.IService
    {
        /// <summary>
        /// Manages all active chat sessions. Handles client callbacks
        /// </summary>

        UInt64 nextsessionID;
        List<ChatSession> SessionList;
        ChatUser SystemUser;

        public ChatManager()
        {
            nextsessionID = 1;
            SessionList = new List<ChatSession>();
            SystemUser = new ChatUser(RentaZo.Common.RentaZoResourceManager.Instance.GetString("ChatForum.SystemUser"));
            SystemUser.SystemUser = true;

            // The static timer handler reaches this instance through this field, so the last
            // constructed manager is the one it uses.
            tempCS = this;
            // The timer is created and wired but never started, so OnTimedEvent does not run from
            // here.
            System.Timers.Timer timer = new System.Timers.Timer(10000);
            timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            timer.AutoReset = true;
        }

        /// <summary>
        /// The chat is usable when the licence grants its function (the same check StartSession and SendMessage make).
        /// </summary>
        public bool IsActivated()
        {
            return RentaZo.Common.Activation.ActivationHandler.GetAuthCode(4000) != 0;
        }

        public override object InitializeLifetimeService()
        {
            // Returning null keeps this remoting object alive with no lease expiry.
            return null;
        }

        // testing

        static ChatManager tempCS;

        private static void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            List<ChatSession> SessionTimeOutList = new List<ChatSession>();

            // The list is copied under the lock and callbacks run outside it, so StopSession can
            // take the same lock without waiting on slow clients.
            lock ( tempCS.SessionList )
            {
                foreach (ChatSession S in tempCS.SessionList)
                {
                    SessionTimeOutList.Add(S);
                }
                // immediately unlock to allow clients to remove session afterwards
            }

            foreach (ChatSession S in SessionTimeOutList)
            {
                try
                {
                    // A stopped session may still be in the copied list after another thread
                    // removed it.
                    if (S.SessionID == 0)
                        continue; // skip ended session

                    ChatMessage outmsg = new ChatMessage("Test message. A verylongwordfortesting and some other to see word wrapping. What happens if the message goes out of the window?", Color.DarkGreen, tempCS.SystemUser);
                    S.UC.ShowMessage(outmsg);
                }
                catch
                {
                    // if an error occurs, then stop the session
                    tempCS.StopSession(S.SessionID);
                }
            }
        }

        // Interface methods
        // ------------------

        public String StartSession(ref ChatUserControler uc)
        {
            // this is to check if the activation code is OK.
            // if the code has been modified, then always return with 0 for
            // the last activation time so that the code is no more validated.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(4000) == 0)
                return "n/a";

            // Any earlier sessions for this user are stopped first, so one user holds at most one
            // session.
            String Username = RentaZo.Security.Server.SessionManager.Instance.CurrentUserName;

            // first, close sessions with this username
            List<ChatSession> ToBeClosed = new List<ChatSession>();

            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    if (S.HasUserName(Username))
                        ToBeClosed.Add(S);
                }
            }

            foreach (ChatSession S in ToBeClosed)
            {
                StopSession(S.SessionID);
            }

            // get project ID
            if ( RentaZo.Security.Server.Session.ConnectedServerProjectInfo == null )
            {
                //not connected to project, no chat
                try
                {
                    // Setting 0 tells the client it has no session; a client that cannot be
                    // reached is ignored.
                    uc.SessionID = 0;
                }
                catch
                {
                }

                Log.WriteInfo("###   Starting failed for " + Username + ". Server project ID error.");
              return "none";
            }
            Guid ProjectGuid = RentaZo.Security.Server.Session.ConnectedServerProjectInfo.ServerProjectGuid;

            // A random nonzero 64-bit ID, so 0 stays free to mean "no session" and IDs are hard to
            // guess.
            UInt64 sessionID = NewSessionID();

            try
            {
                // The project's name from the server database (238's ServerProjectDAL, out, read it by a stored procedure).
                using (RentaZo.Networking.DAL.RentaZoServerDtx dtx = RentaZo.Networking.DAL.RentaZoServerDtx.CreateForSelect())
                    uc.ChatRoomName = dtx.ServerProjects.First(x => x.Guid == ProjectGuid).Name;
                // The session is added to the list only after both callbacks succeed, so a failed
                // client never appears in the room.
                uc.SessionID = sessionID;
            }
            catch (Exception UerrC)
            {
                Log.WriteError("###   Client callback failed for " + Username + " (ID: " + uc.SessionID + "). Error: " + UerrC.Message + " ");
                return "none";
            }


            ChatSession session = new ChatSession(sessionID, uc, ProjectGuid, Username);

            lock (SessionList)
            {
                SessionList.Add(session);
            }

            // The newcomer's own session is already listed, so it is notified of itself as well.
            AlertOthersInRoom(session.ChatRoomID, uc.User);

            Log.WriteInfo("###   Session " + sessionID + " started for " + Username + " in ChatRoom " + ProjectGuid + ".");
            return Username;
        }

        private static UInt64 NewSessionID()
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] bytes = new byte[8];
            UInt64 id;
            do
            {
                rng.GetBytes(bytes);
                id = BitConverter.ToUInt64(bytes, 0);
            } while (id == 0);
            return id;
        }

        public void KeepMeAlive(UInt64 SessionID)
        {
            try
            {
                ChatSession S = FindSession(SessionID);
                // Throws when the ID is unknown, because FindSession returns null; that case is
                // only logged.
                S.lastActivity = DateTime.Now;
            }
            catch
            {
                Log.WriteInfo("###   Keepalive failed for Session " + SessionID + ".");
            }
        }

        /// <summary>
        /// ID 0 is ignored, so stopping an already stopped session, or one never started, does
        /// nothing.
        /// </summary>
        public void StopSession(UInt64 SessionID)
        {
            if (SessionID == 0)
                return;

            Log.WriteInfo("###   Stopping session " + SessionID + ".");
            ChatSession S = FindSession(SessionID);

            if (S == null)
            {
                // if session exists but client does not know it, it will wait infinitely.
                Log.WriteInfo("SessionID not found. It may not exist or may have expired.");
                return;
            }

            // invalidate local id
            S.SessionID = 0;

            lock (SessionList)
            {
                SessionList.Remove(S);
            }

            // A fresh user object is sent because the client that went away may no longer be
            // reachable.
            ChatUser inactiveUser = new ChatUser(S.Username);
            inactiveUser.State = UserState.OffLine;

            AlertOthersInRoom(S.ChatRoomID, inactiveUser);
        }

        public List<ChatUser> GetUserStates(UInt64 SessionID)
        {
            Log.WriteInfo("###   Creating userstate list for session " + SessionID + ".");

            // An unknown ID makes FindSession return null and this line throw to the caller.
            Guid roomID = FindSession(SessionID).ChatRoomID; // ID of the chat room

            // Idle sessions are purged first so expired users are not listed as present.
            RemoveExpiredSessions();

            // retrieve userstates in the room
            List<ChatUser> UList = new List<ChatUser>();

            List<ChatSession> p = new List<ChatSession>();

            lock (SessionList)
            {
                // find those in the room
                foreach (ChatSession S in SessionList)
                {
                    if (S.ChatRoomID == roomID)
                        p.Add(S);
                }
            }
            foreach (ChatSession S in p)
            {
                try
                {
                    // Reading User is a remote call; a failure means the client is gone.
                    UList.Add(S.UC.User);
                }
                catch (Exception)
                {
                    // fails because remote client is not reachable
                    // remove session
                    StopSession(S.SessionID);
                }
            }

            // also get users in the corresponding database server project
            // (238's ServerProjectDAL.ListServerProjectUsers, out: the names of the project's users from the server database.)
            List<string> spusers;
            using (RentaZo.Networking.DAL.RentaZoServerDtx dtx = RentaZo.Networking.DAL.RentaZoServerDtx.CreateForSelect())
                spusers = dtx.ServerProjectUsers.Where(x => x.ServerProjectGuid == roomID).Select(x => x.User.UserName).ToList();
            // Project members with no live session are added with the default state; names are
            // matched case-insensitively so a connected user is not listed twice.
            foreach (string userName in spusers)
            {
                bool b = false;
                foreach (ChatUser us in UList)
                {
                    if (userName.ToLower(CultureInfo.InvariantCulture) == us.Name.ToLower(CultureInfo.InvariantCulture))
                    {
                        b = true;
                        break;
                    }
                }
                if (!b)
                    UList.Add(new ChatUser(userName));
            }

            return UList;
        }

        // Helper methods for this manager


        private String Diagnostics()
        {
            StringBuilder outstr = new StringBuilder();

            outstr.Append("ChatRomom: Session: User<BR/>");
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    outstr.Append(S.ChatRoomID + ": " + S.Username + ": ");
                    try
                    {
                        outstr.Append(S.UC.User.State.ToString());
                    }
                    catch
                    {
                        outstr.Append("error: unreachable");
                    }
                    outstr.Append("<BR/>");
                }
            }
            return outstr.ToString();
        }

        /// <summary>
        /// Runs on a worker thread; each unreachable recipient is stopped, and the sender is told
        /// unless the failed session is the sender's own.
        /// </summary>
        private static void BackgroundSender(ChatManager chm, List<ChatSession> DestSessions, ChatMessage msg)
        {
            // number of uc-s reached
            Int32 msgSendOKCount = 0;

            foreach (ChatSession S in DestSessions)
            {
                try
                {
                    // Throwing sends an ended session down the failure path, so the sender still
                    // gets a not-reached notice.
                    if (S.SessionID == 0) // don't process ended sessions
                        throw new Exception();

                    S.UC.ShowMessage(msg);
                    msgSendOKCount++;
                }
                catch (Exception)
                {
                    try
                    {
                        // Sender is looked up by name at failure time; if it is gone, the null
                        // dereference below falls into the inner catch.
                        ChatSession Sender = chm.FindSession(msg.Sender.Name);
                        // remove remote session that cannot be reached
                        chm.StopSession(S.SessionID);

                        // do not notify user if session to be removed is the message sender
                        if (S != Sender)
                        {
                            String MsgErrorStr = RentaZoResourceManager.Instance.GetString("ChatForum.UserNotReached");
                            String NotifStr = String.Format(MsgErrorStr, msg.Message, S.Username);
                            ChatMessage NotifMSG = new ChatMessage(NotifStr, Color.Red, chm.SystemUser);
                            Sender.UC.ShowMessage(NotifMSG);
                        }
                    }
                    catch (Exception)
                    {
                        // sender could not be notified (either sender does not exist or could not be reached)
                    }
                }
            }
        }

        private delegate void BackgroundSenderFunction(ChatManager chm, List<ChatSession> DestSessions, ChatMessage msg);

        public void BackgroundSendFinished(IAsyncResult result)
        {
            BackgroundSenderFunction del =
              (BackgroundSenderFunction)
            ((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;

            try
            {
                // EndInvoke is called so the async call's resources are released; worker
                // exceptions are swallowed.
                del.EndInvoke(result);
            }
            catch
            {
            }
        }

        public void SendMessage(UInt64 SessionID, ChatMessage msg, String destUserName)
        {
            // this is to check if the activation code is OK.
            // if the code has been modified, then always return with 0 for
            // the last activation time so that the code is no more validated.
            if (RentaZo.Common.Activation.ActivationHandler.GetAuthCode(4000) == 0)
                return;

            ChatSession S = FindSession(SessionID);
            if (S == null)
            {
                Log.WriteVerbose("###   The source session " + SessionID + " seems to be invalid.   ####");
                return; // if no such user, abort
            }

            // A message of exactly "#dump" goes back only to the sender as a session listing and
            // is not broadcast.
            if (msg.Message == "#dump")
            {
                // write diagnostics
                msg.Message = Diagnostics();
                S.UC.ShowMessage(msg);
                return;
            }

            if (destUserName != null)
            {
                // private message does not need to be multicast and
                // should not be shown by the sender's own uc.
                msg.IsPrivate = true;
            }

            Boolean SenderAlreadyInList = false;// true if sender himself is to receive the message
            List<ChatSession> DestSessions = new List<ChatSession>();
            lock (SessionList)
            {
                foreach (ChatSession A in SessionList)
                {
                    if (A.ChatRoomID == S.ChatRoomID)
                    {
                        // A null destination means the whole room; otherwise only sessions of that
                        // user name.
                        if (destUserName == null || A.HasUserName(destUserName))
                        {
                            // do not add the sender again.
                            if (!A.HasUserName(S.Username))
                            {
                                DestSessions.Add(A);
                            } // end: if is not the sender
                            else
                            {
                                // sender already in list
                                SenderAlreadyInList = true;
                            }
                        } // end: if message is public, or receiver is the one it is intended for
                    } // end: if have the same ChatRoomID as source session
                } // end: foreach user session
            } // end: lock                  

            if (DestSessions.Count == 0)
            {
                // A private message to a user not in the room gets an immediate notice; a message
                // to oneself or to an empty room ends silently.
                if (destUserName != null && !SenderAlreadyInList)
                {
                    String MsgErrorStr = RentaZoResourceManager.Instance.GetString("ChatForum.UserNotReached");
                    String NotifStr = String.Format(MsgErrorStr, msg.Message, destUserName);
                    ChatMessage NotifMSG = new ChatMessage(NotifStr, Color.Red, SystemUser);
                    S.UC.ShowMessage(NotifMSG);
                }
                return;
            }

            // send method        
            BackgroundSenderFunction del = new BackgroundSenderFunction(BackgroundSender);
            AsyncCallback cb = new AsyncCallback(BackgroundSendFinished);
            // Delivery is asynchronous so a slow or dead client cannot hold up the sender's
            // remoting call.
            del.BeginInvoke(this, DestSessions, msg, cb, null);
        }


        public void UserStateChanged(UInt64 SessionID)
        {
            // find session
            try
            {
                ChatSession S = FindSession(SessionID);

                AlertOthersInRoom(S.ChatRoomID, S.UC.User);
            }
            catch
            {
            }
        }

        // Helper for table types

        private ChatSession FindSession(String UserName)
        {
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    if (S.HasUserName(UserName))
                        return S;
                }
            }
            // This loop reads SessionList under the lock again.
            String missing = "###   Session for " + UserName + " not found.             ### valid sessions: ";
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    missing += S.Username + "(" + S.SessionID + "), ";
                }
            }
            Log.WriteInfo(missing);
            return null;
        }

        private ChatSession FindSession(UInt64 sid)
        {
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    if (S.SessionID == sid)
                        return S;
                }
            }
            String missing = "###   Session " + sid.ToString() + " not found.         #### valid sessions: ";
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    missing += S.Username + "(" + S.SessionID + "), ";
                }
            }
            Log.WriteInfo(missing);
            return null;
        }

        private void RemoveExpiredSessions()
        {
            // how long is a session idle before it is removed
            TimeSpan TimeOut = new TimeSpan(0, 11, 0); //minutes

            // timed out ones
            List<ChatSession> DeleteList = new List<ChatSession>();

            DateTime now = DateTime.Now;

            // go through all sessions and remove the expired ones
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    if (now.Subtract(S.lastActivity) > TimeOut)
                    {
                        DeleteList.Add(S);
                        Log.WriteInfo("###   Session " + S.SessionID + " for user " + S.Username + " expired.");
                    }
                }
            }


            // Stopping happens outside the lock because StopSession takes the lock itself.
            foreach (ChatSession S in DeleteList)
            {
                StopSession(S.SessionID);
            }
        }

        private void AlertOthersInRoom(Guid roomID, ChatUser changeduser)
        {
            Log.WriteInfo("###   User " + changeduser.Name + " changed its state to " + changeduser.State.ToString() + ".");

            // create temporary list
            List<ChatSession> AlertList = new List<ChatSession>();
            lock (SessionList)
            {
                foreach (ChatSession S in SessionList)
                {
                    if (S.ChatRoomID == roomID)
                        AlertList.Add(S);
                }
            }

            foreach (ChatSession S in AlertList)
            {
                try
                {
                    // Skips sessions stopped after the copy was taken, including any stopped
                    // earlier in this loop.
                    if (S.SessionID == 0)
                        continue;
                    if (S.ChatRoomID == roomID)
                        S.UC.OtherUserStateChanged(changeduser);
                }
                catch
                {
                    StopSession(S.SessionID);
                }
            }
        }  
    }
}
