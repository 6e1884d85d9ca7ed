namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// How far the documents of a handoff came back: none, some or all of them; NoDelivery when the
    /// role was sent nothing to deliver.
    /// </summary>
    public enum HandoffDeliveryStatus
    {
        NotDelivered,
        PartiallyDelivered,
        Delivered,
        NoDelivery
    }
}
