namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>The column the handoff delivery status lists sort on (HandoffDocumentInfoGui.CompareTo).</summary>
    public enum HandoffDocumentInfoSortDimension
    {
        DocumentName,
        UserName,
        Status,
        Deadline
    }
}
