using System;

namespace RentaZo.Networking.Common.ChatForum
{
    /// <summary>
    /// A chat participant as the chat server lists it: name and presence state; SystemUser marks the server's own sender.
    /// </summary>
    [Serializable]
    public class ChatUser
    {
        public string Name;
        public UserState State;
        public bool SystemUser;

        public ChatUser(string name)
        {
            Name = name;
        }
    }
}
