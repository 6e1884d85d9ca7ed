using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Target languages to add to a server project; documents (and their target side) can be copied from the
	/// given source language, exported by ExportPathRule.
	/// </summary>
	[Serializable]
	public class ServerProjectAddLanguagesParams
	{
		public List<string> NewLangCodes;
		public string SourceLangCode;
		public bool CopyDocsFromSourceLang;
		public bool CopyTargetSideFromSourceLang;
		public string ExportPathRule;
		public bool AutoAddLanguagesToProjectTBs;

		public ServerProjectAddLanguagesParams(List<string> newLangCodes, bool copyDocsFromSourceLang, string sourceLangCode,
			bool copyTargetSideFromSourceLang, string exportPathRule, bool autoAddLanguagesToProjectTBs)
		{
			NewLangCodes = newLangCodes;
			CopyDocsFromSourceLang = copyDocsFromSourceLang;
			SourceLangCode = sourceLangCode;
			CopyTargetSideFromSourceLang = copyTargetSideFromSourceLang;
			ExportPathRule = exportPathRule;
			AutoAddLanguagesToProjectTBs = autoAddLanguagesToProjectTBs;
		}
	}
}
