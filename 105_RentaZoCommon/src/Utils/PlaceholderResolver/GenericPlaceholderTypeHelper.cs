namespace RentaZo.Common.Utils.PlaceholderResolver
{
	public static class GenericPlaceholderTypeHelper
	{
		/// <summary>
		/// The text form of a placeholder in naming rules and paths: its enum name in braces, e.g. "{Year}".
		/// </summary>
		public static string GetPlaceholderString<T>(this T placeholderType) where T : struct
		{
			return "{" + placeholderType + "}";
		}
	}
}
