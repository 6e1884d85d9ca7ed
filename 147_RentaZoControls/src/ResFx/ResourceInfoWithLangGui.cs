/*
 * Wraps a single-language resource info for display, turning its language code into a display name
 * once at construction, with "-" shown for the neutral language code.
 */
using RentaZo.Common.ResFx;
using RentaZo.Languages;

namespace RentaZo.Controls.ResFx
{
	public class ResourceInfoWithLangGui : ResourceInfoGui
	{
		public string Language { get; private set; }
		protected new ResourceInfoWithLang ResourceInfo
		{
			get { return (ResourceInfoWithLang)base.ResourceInfo; }
		}

		public ResourceInfoWithLangGui(ResourceInfoWithLang info)
			: base(info)
		{
			if (info.LanguageCode == RentaZo.Languages.Language.NeutralLanguageCode)
				this.Language = "-";
			else
				this.Language = new RentaZo.Languages.Language(info.LanguageCode).DisplayName;
		}
	}
}
