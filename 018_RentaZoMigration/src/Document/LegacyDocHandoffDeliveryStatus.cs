namespace RentaZo.Migration.Document
{
    /// <summary>
    /// <para>Each flag has a bit value of 2^n.</para>
    /// <para>Comining more flags with the bitwise OR operator is possible.</para>
    /// </summary>
    public enum LegacyDocHandoffDeliveryStatus
    {
        NotApplicable,
        HandoffNeeded,
        HandedOff = (1 << 1),
        PatriallyDelivered = (1 << 2),
        Delivered = (1 << 3)
    }
}
