namespace RentaZo.Networking.Common.LanguageTerminal
{
  /// <summary>
  /// Request for the LTService program to initiate synchronization with the server.
  /// </summary>
  [System.Serializable]
  public class BeginManualSynchronizationRequest
  {
    /// <summary>
    /// Readonly after construction; binary deserialization still fills it directly.
    /// </summary>
    public readonly SyncType SyncType;

    public BeginManualSynchronizationRequest(SyncType syncType)
    {
      this.SyncType = syncType;
    }
  }
}
