/*
 * Presence states of a chat user; OffLine makes ShowMessage drop incoming messages.
 */
namespace RentaZo.Networking.Common.ChatForum
{
    public enum UserState { OnLine = 0, OffLine = 1, Away = 2, DontDisturb = 3 }
}
