/*
 * A serializable chat forum post holding its text, sender and local creation time.
 */
using System;

namespace RentaZo.Networking.Common.ChatForum
{
	[Serializable]
	public class ForumMessage
	{
		public string Message;
		public string Sender;
		public DateTime PostTime;

		public ForumMessage(string user, string msg)
		{
			Sender = user;
			Message = msg;
			PostTime = DateTime.Now;
		}
	}
}
