/*
 * Serializable row holding one language's codes in four schemes, read by the mapper.
 */
using System;
using System.Xml.Serialization;

namespace Bridarix.Utils
{
	[Serializable]
	public struct LangCodeMapItem
	{
		public string IsoCode3Letter;
		public string IsoCode2Letter;
		public string LocaleCode;
		public string HunspellCode;
	}
}
