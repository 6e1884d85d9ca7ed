namespace RentaZo.ReferenceDocuments.Common
{
    public enum AlignmentLinkType
	{
		Auto,
		Confirmed,
		CrossLink
	};
}
