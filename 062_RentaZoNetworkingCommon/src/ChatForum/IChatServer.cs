/*
 * Remote chat server contract in which every call after StartSession names the caller's session by
 * its ID. StartSession takes the client controller, a MarshalByRefObject, so the server gets a
 * proxy to the client object, and it returns the user's name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using RentaZo.Networking.Common.ChatForum;
using RentaZo.Common.Remoting;

namespace RentaZo.Networking.Common.ChatForum
{
    public interface IChatServer
    {
        string StartSession(ref ChatUserControler uc);
        void KeepMeAlive(UInt64 SessionID);
        void StopSession(UInt64 SessionID);
        List<ChatUser> GetUserStates(UInt64 SessionID);
        void SendMessage(UInt64 SessionID, ChatMessage msg, string destUser);
        void UserStateChanged(UInt64 SessionID);
	}
}
