using System;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// The legacy RentaZo.Common.Language as the binary formatter stored it (the binder maps it here): the
	/// fields of the current Language. Written: no part holds the legacy copy.
	/// </summary>
	[Serializable]
	class LegacySerializableLanguage
	{
		public string langCode;
		public string displayName;
	}
}
