namespace RentaZo.Common.Interfaces
{
  /// <summary>
  /// The key of a server session (RentaZo.Security.SessionKey and OldSessionKey implement it);
  /// sessions are looked up by it.
  /// </summary>
  public interface ISessionKey
  {
  }
}
