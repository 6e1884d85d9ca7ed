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
    // 169's old TM engine: a changed entry (saved by value, not by name).
    Default = Entry,
    // 044's LocalTB: a changed termbase entry.
    TermbaseEntry = Entry,
  }
}
