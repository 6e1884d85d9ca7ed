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
		CrossingUser = CrossLink,
		// The monolingual review's (113) own kinds: a row new in the review, and a link to the row the reviewed text
		// was translated from.
		New = 3,
		TranslateLink = 4,
		// 134's Muse retrain: a link the user confirmed (only these train when "only confirmed links" is chosen).
		LinkedFull = Confirmed
	};
}
