using System;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The legacy RentaZo.Common.LanguagePair as the binary formatter stored it (the binder maps it here): the
	/// fields of the current LanguagePair. Written: no part holds the legacy copy.
	/// </summary>
	[Serializable]
	class LegacySerializableLangPair
	{
		public LegacySerializableLanguage source;
		public LegacySerializableLanguage target;
	}
}
