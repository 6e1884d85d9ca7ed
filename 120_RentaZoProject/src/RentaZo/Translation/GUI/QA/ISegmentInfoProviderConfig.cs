namespace RentaZo.Translation.GUI.QA
{
	/// <summary>
	/// The configuration handed to a provider beside it (SegmentInfoProviderService casts it to
	/// 222's QAConfigurations); it calls no member of it. Written from that caller (no part holds it).
	/// </summary>
	public interface ISegmentInfoProviderConfig
	{
	}
}
