namespace RentaZo.Networking.Common.LanguageTerminal
{
  /// <summary>
  /// Contains the input parameters for downloading language terminal data.
  /// </summary>
  [System.Serializable]
  public class LTConfig
  {
    public readonly string UserName;

    /// <summary>
    /// Data stored before this field existed still deserializes, leaving the flag false.
    /// </summary>
    [System.Runtime.Serialization.OptionalField]
    public readonly bool UserSynchronizationTurnedOn;

    /// <summary>
    /// Constructor.
    /// </summary>
    public LTConfig(string userName, bool userSync)
    {
      this.UserName = userName;
      this.UserSynchronizationTurnedOn = userSync;
    }
  }

  #region Networking

  /// <summary>
  /// Contains the input parameters for downloading language terminal data, as well as the LTService state object associated with the configuration.
  /// </summary>
  [System.Serializable]
  public class LTConfigAndState
  {
    /// <summary>
    /// Keeps the download settings and their saved state together in one serialized object.
    /// </summary>
    public readonly LTConfig Config;
    public readonly LTState State;

    public LTConfigAndState(LTConfig config, LTState state)
    {
      this.Config = config;
      this.State = state;
    }
  }

  #endregion
}
