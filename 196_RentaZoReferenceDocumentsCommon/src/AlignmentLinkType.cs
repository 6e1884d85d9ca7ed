namespace RentaZo.ReferenceDocuments.Common
{
    public enum AlignmentLinkType
	{
		Auto,
		Confirmed,
		CrossLink,
		// The names the aligner (016) was written with: the same kinds of link.
		Automatic = Auto,
		KeepOrderUser = Confirmed,
		CrossingUser = CrossLink
	};
}
