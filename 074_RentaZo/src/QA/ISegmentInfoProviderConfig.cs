namespace RentaZo.QA
{
	/// <summary>
	/// The configuration handed to a provider beside it (SegmentInfoProviderService casts it to
	/// 222's QAConfigurations); it calls no member of it. Written from that caller (no part holds it); here beside 074's QAConfigurations, which
	/// is one (the older ResolveErrorWarningDocument, RentaZo.Project.Legacy, hands it as one).
	/// </summary>
	public interface ISegmentInfoProviderConfig
	{
	}
}
