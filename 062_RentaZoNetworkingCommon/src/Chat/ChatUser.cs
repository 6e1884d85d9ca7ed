/*
 * Holds a chat user's name, presence state and system-user flag, and turns a presence state into
 * display text looked up through the shared resource manager.
 */
using RentaZo.Common;
namespace RentaZo.Networking.Common.Chat
{
	/// <summary>
	/// A user of the chat forum.
	/// </summary>
	[System.Serializable]
	public class ChatUser
	{
		public string Name;
		public UserState State;

		/// <summary>
		/// If true, then this is a system user.
		/// </summary>
		public readonly bool IsSystemUser;

		/// <summary>
		/// Maps each of the four handled states to its own resource key and returns the text found
		/// for it.
		/// </summary>
		public static string GetStateText(UserState us)
		{
			switch (us)
			{
			case UserState.OffLine:
				return RentaZoResourceManager.Instance.GetString("ChatForum.UserState.OffLine");
			case UserState.OnLine:
				return RentaZoResourceManager.Instance.GetString("ChatForum.UserState.OnLine");
			case UserState.Away:
				return RentaZoResourceManager.Instance.GetString("ChatForum.UserState.Away");
			case UserState.DontDisturb:
				return RentaZoResourceManager.Instance.GetString("ChatForum.UserState.DontDisturb");
			default:
				// Any other value skips the resource lookup and returns this fixed text.
				return "unknown";
			}
		}

		public ChatUser(string name, UserState state, bool isSystemUser = false)
		{
			this.Name = name;
			this.State = state;
			this.IsSystemUser = isSystemUser;
		}

	}
}
