/*
 * Holds one source string and its target string as public fields.
 */
namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	public class CombinationItem
	{
		public string Source;
		public string Target;

		public CombinationItem(string source, string target)
		{
			Source = source;
			Target = target;
		}
	}
}
