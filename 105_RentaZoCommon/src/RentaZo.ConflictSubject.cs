namespace RentaZo.Common
{
  /// <summary>
  /// What an edit conflict concerns.
  /// </summary>
  public enum ConflictSubject
  {
    Entry,
    Data,
    RemoteData, Resource, PropertyChange, DataChange,
  }
}
