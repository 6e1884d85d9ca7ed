namespace RentaZo.Common
{
	/// <summary>
	/// Constants shared by the program's parts. Written from its callers (120's
	/// PreTranslateMTPluginSelectorViewModel); no part holds it.
	/// </summary>
	public static class CommonConstants
	{
		/// <summary>
		/// The plugin id of the QuavaFen MT plugin (106's IxviRixDirector.PluginId), as it stands in
		/// the selected MT plugin id lists.
		/// </summary>
		public const string QuavaFenProvider = "QuavaFen";
	}
}
