namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// Content-based properties of a connection, with the content items it holds.
	/// </summary>
	public class ConnectionContentInfo
	{
		public string Name;
		public string Description;
		public string[] TargetLangsInProject;
		public UpdateMethod UpdateMethod;
		public string FilterConfigXML;
		public string FilterConfigVersion;
		public ContentLangInfo[] Content;
	}
}
