using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Static user data for the server project. It contains only static data group and project wise.
	/// </summary>
	[Serializable]
	public class ServerProjectUserHeaderInfo
	{
		/// <summary>
		/// The guid of the user.
		/// </summary>
		public readonly Guid UserGuid;
		/// <summary>
		/// A user name to be shown in the GUI.
		/// </summary>
		public readonly string UserName;
		/// <summary>
		/// The full name of the user.
		/// </summary>
		[OptionalField]
		public readonly string UserFullName;
		/// <summary>
		/// Is the user disabled in the server project?
		/// </summary>
		public readonly bool IsDisabled;


		/// <summary>
		/// Initializes a new instance of the <see cref="ServerProjectUserHeaderInfo" /> class.
		/// </summary>
		/// <param name="userSid">The user sid.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="userFullName">Full name of the user.</param>
		/// <param name="isDisabled">if set to <c>true</c> then the user is disabled.</param>
		public ServerProjectUserHeaderInfo(Guid userSid, string userName, string userFullName, bool isDisabled)
		{
			// The constructor's sid parameter is stored as the user guid.
			this.UserGuid = userSid;
			this.UserName = userName;
			// May be null; the field is optional, so older serialized data can lack it.
			this.UserFullName = userFullName;
			// The fields are readonly, so a changed user state needs a new instance.
			this.IsDisabled = isDisabled;
		}
	}
}
