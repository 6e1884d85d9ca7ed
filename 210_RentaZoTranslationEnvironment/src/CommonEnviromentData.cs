/*
 * Holds two shared settings: a multilingual flag and a byte-sized good-match threshold.
 */
namespace RentaZo.TranslationEnvironment
{
	public class CommonEnviromentData
	{
		public bool IsMultilingual;
		public byte GoodMatchThreshold;
	}

}
