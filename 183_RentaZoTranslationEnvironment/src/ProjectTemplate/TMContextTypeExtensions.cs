/*
 * Turns a TMContextType into display text by looking up the key
 * "TranslationMemories.TMContextType.<value name>" through the resource manager.
 */
using System.Data.SqlTypes;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	public static class TMContextTypeExtensions
	{
		public static string ToLocalizedString(this TMContextType contextType)
		{
			return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(string.Format("TranslationMemories.TMContextType.{0}", contextType), null);
		}
	}
}
