/*
 * Takes a text message to add to a mailbox.
 */
#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface IMailBox
  {
    void AddNewMessage(string text);
  }
}
