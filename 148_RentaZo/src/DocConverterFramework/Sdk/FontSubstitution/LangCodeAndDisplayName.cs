namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
	/// <summary>
	/// A language code with the name shown for it. Written from its protobuf registration (167), the only place that names it.
	/// </summary>
	public class LangCodeAndDisplayName
	{
		public string DisplayName { get; set; }

		public string LanguageCode { get; set; }
	}
}
