namespace NGTM.Model
{
    /// <summary>
    /// State of a memory's database schema as the engine reports it.
    /// </summary>
    public enum DBSchemaState
    {
        Unknown,
        LegacyFormat,
        UpgradeStarted,
        UpgradeInProgress,
        UpgradeCompleted,
        NgtmReady,
        NewConnecting,
        NewInMemory,
        NewWaitingForUserInput
    }
}
