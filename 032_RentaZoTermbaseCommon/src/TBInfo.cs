using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The descriptive data of a termbase as it travels between client and server, taken from a
	/// TBGlobalInfo; TBGlobalInfo.CreateFromTBInfo makes a global info from it again. It is a heavy resource info
	/// (HrInfo holds the common fields), as the server model registers it (subtype 14 of HrInfo).
	/// </summary>
	[Serializable]
	public partial class TBInfo : HrInfo
	{
		public bool IsModerated;
		public bool ModLateDisclosure;
		public bool IsLogged;
		public bool IsQTerm;
		public List<string> Languages = new List<string>();
		public List<TBLangOptions> LanguageNewDefaults = new List<TBLangOptions>();
		public DateTime LastModified;
		public DateTime LastUsed;
		public int NumberOfEntries;

		public bool ContainsLanguage(string language) => Languages.Contains(language);

		// For the protobuf model, which fills the fields after it makes the object.
		private TBInfo()
			: base(Guid.Empty, 1, null, string.Empty, null, null, null, null, null, null, false, true)
		{
		}

		public TBInfo(TBGlobalInfo info)
			: base(info.Guid, info.Version, info.Directory, info.Name, info.Description, info.AuthorInfo, info.ClientID, info.ProjectID,
				info.DefaultDomain, info.DefaultSubject, info.ReadOnly, info.IsIntact)
		{
			IsModerated = info.IsModerated;
			ModLateDisclosure = info.ModLateDisclosure;
			IsLogged = info.IsLogged;
			IsQTerm = info.IsQTerm;
			Languages = info.LanguagesAsArray.ToList();
			LanguageNewDefaults = info.LanguageNewDefaultOptions.Select(x => new TBLangOptions(x.languageID, x.CaseSensitivity, x.PrefixMatching)).ToList();
			LastModified = info.LastModified;
			LastUsed = info.LastUsed;
			NumberOfEntries = info.NumberOfEntries;
		}

		public override bool MatchesCurrentVersion() => TBGlobalInfo.CurrentVersion == Version;

		// The termbase's own members, in TBGlobalInfo's order.
		protected override void CompactSaveMembers(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
			helper.SetFlag_Bool(IsModerated, 1);
			helper.SetFlag_Bool(ModLateDisclosure, 2);
			helper.SetFlag_Bool(IsLogged, 3);
			helper.SetFlag_Bool(IsQTerm, 4);
			helper.SaveFlags();
			buf.WriteDateTime(LastModified);
			buf.WriteInt(NumberOfEntries);
			buf.CompactSaveArray(Languages, false);
			buf.CompactSaveArray(LanguageNewDefaults.Select(d => new LanguageSettings(d.Language, d.CaseSensitivity, d.PrefixMatching)).ToList(), false);
			buf.WriteDateTime(LastUsed);
		}
	}
}
