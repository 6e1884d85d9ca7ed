namespace RentaZo.Telemetry.Sender
{
    /// <summary>
    /// What a sender agent found out about its ingestion server.
    /// </summary>
    public enum IngestionServerStatus
    {
        Unavailable,
        Available
    }
}
