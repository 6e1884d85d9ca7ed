namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// One content item together with the target languages it must be translated into.
	/// </summary>
	public class ContentLangInfo
	{
		public string ContentId;
		public string Version;
		public string Name;
		public int Size;
		public string[] TargetLangCodes;
	}
}
