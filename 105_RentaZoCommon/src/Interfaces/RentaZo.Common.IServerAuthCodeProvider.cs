/*
 * Supplies an integer code per function number and server URL, plus a flag for each server.
 */
#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface IServerAuthCodeProvider
  {
    int GetServerAuthCode(int funcNum, string serverURL);

    bool IsMagical(string serverURL);
  }
}
