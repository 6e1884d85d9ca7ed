namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>The direction the handoff delivery status lists sort in.</summary>
    public enum HandoffDocumentInfoSortOrder
    {
        Ascending,
        Descending
    }
}
