/*
 * A serializable forum post holding sender, text and post time.
 */
using System;

namespace RentaZo.Networking.Common.Forum
{
	[Serializable]
	public class ForumMessage
	{
		#region Fields and Properties (3)

		public string Message;

		public string Sender;

		public DateTime PostTime;
		#endregion Fields and Properties

		#region Constructors (1)

		public ForumMessage(string user, string msg)
		{
			Sender = user;
			Message = msg;
			// Set from the local clock at construction, not from UTC.
			PostTime = DateTime.Now;
		}
		#endregion Constructors
	}
}
