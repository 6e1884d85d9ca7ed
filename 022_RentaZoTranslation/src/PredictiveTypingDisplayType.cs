namespace RentaZo.Translation
{
	/// <summary>How predictive typing offers its suggestions. Written from its caller (PredictiveTypingSettingsForm).</summary>
	public enum PredictiveTypingDisplayType
	{
		TextAndList,
		TextOnly,
		ListOnly
	}
}
