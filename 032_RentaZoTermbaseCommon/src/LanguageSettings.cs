using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The case sensitivity and prefix matching that new terms of a language get by default.
	/// </summary>
	[Serializable]
	public class LanguageSettings : ICompactSerializable
	{
		public string languageID;
		// Backing fields under the names the protobuf registration (167) gives.
		private TBCaseSense caseSensitivity;
		private TBPartialMatch prefixMatching;
		public TBCaseSense CaseSensitivity { get => caseSensitivity; set => caseSensitivity = value; }
		public TBPartialMatch PrefixMatching { get => prefixMatching; set => prefixMatching = value; }

		public LanguageSettings() { }

		public LanguageSettings(string languageID, TBCaseSense caseSensitivity, TBPartialMatch prefixMatching)
		{
			this.languageID = languageID;
			CaseSensitivity = caseSensitivity;
			PrefixMatching = prefixMatching;
		}

		public LanguageSettings(ByteBuffer buf)
		{
			languageID = buf.ReadString();
			CaseSensitivity = (TBCaseSense)buf.ReadCompactNumber();
			PrefixMatching = (TBPartialMatch)buf.ReadCompactNumber();
		}

		public void CompactSave(ByteBuffer buf)
		{
			buf.WriteString(languageID);
			buf.WriteCompactNumber((int)CaseSensitivity);
			buf.WriteCompactNumber((int)PrefixMatching);
		}
	}
}
