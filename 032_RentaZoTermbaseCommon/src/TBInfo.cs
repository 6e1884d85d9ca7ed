using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The descriptive data of a termbase as it travels between client and server, taken from a
	/// TBGlobalInfo; TBGlobalInfo.CreateFromTBInfo makes a global info from it again.
	/// </summary>
	[Serializable]
	public class TBInfo
	{
		public Guid Guid;
		public string Name;
		public string Directory;
		public string DefaultDomain;
		public string DefaultSubject;
		public string Description;
		public string AuthorInfo;
		public string ClientID;
		public string ProjectID;
		public bool IsReadOnly;
		public bool IsModerated;
		public bool ModLateDisclosure;
		public bool IsLogged;
		public bool IsQTerm;
		public List<string> Languages = new List<string>();
		public List<TBLanguageNewDefault> LanguageNewDefaults = new List<TBLanguageNewDefault>();
		public DateTime LastModified;
		public DateTime LastUsed;
		public int NumberOfEntries;
		public int Version;
		// 209's TBFunctions/ProjectTBManager: whether the engine found the termbase sound (from the global info).
		public bool IsIntact = true;

		public bool ContainsLanguage(string language) => Languages.Contains(language);

		public TBInfo()
		{
		}

		public TBInfo(TBGlobalInfo info)
		{
			Guid = info.Guid;
			Name = info.Name;
			Directory = info.Directory;
			DefaultDomain = info.DefaultDomain;
			DefaultSubject = info.DefaultSubject;
			Description = info.Description;
			AuthorInfo = info.AuthorInfo;
			ClientID = info.ClientID;
			ProjectID = info.ProjectID;
			IsReadOnly = info.ReadOnly;
			IsModerated = info.IsModerated;
			ModLateDisclosure = info.ModLateDisclosure;
			IsLogged = info.IsLogged;
			IsQTerm = info.IsQTerm;
			Languages = info.LanguagesAsArray.ToList();
			LanguageNewDefaults = info.LanguageNewDefaultOptions.Select(x => new TBLanguageNewDefault(x.languageID, x.CaseSensitivity, x.PrefixMatching)).ToList();
			LastModified = info.LastModified;
			LastUsed = info.LastUsed;
			NumberOfEntries = info.NumberOfEntries;
			Version = info.Version;
			IsIntact = info.IsIntact;
		}
	}
}
