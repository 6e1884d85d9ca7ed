/*
 * Wraps a language-pair resource info for display, resolving its source and target language codes
 * to display names once at construction and re-exposing the info with its specific type.
 */
using RentaZo.Common.ResFx;
using RentaZo.Languages;

namespace RentaZo.Controls.ResFx
{
	public class ResourceInfoWithLangPairGui : ResourceInfoGui
	{
		public string SourceLanguage { get; private set; }
		public string TargetLanguage { get; private set; }
		protected new ResourceInfoWithLangPair ResourceInfo
		{
			get { return (ResourceInfoWithLangPair)base.ResourceInfo; }
		}

		public ResourceInfoWithLangPairGui(ResourceInfoWithLangPair info)
			: base(info)
		{
			this.SourceLanguage = new Language(info.SourceLanguageCode).DisplayName;
			this.TargetLanguage = new Language(info.TargetLanguageCode).DisplayName;
		}
	}
}
