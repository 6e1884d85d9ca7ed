/*
 * Presence states for a chat user; OnLine is 0, the default value.
 */
namespace RentaZo.Networking.Common.Chat
{
	public enum UserState
	{
		OnLine,
		OffLine,
		Away,
		DontDisturb,
	}
}
