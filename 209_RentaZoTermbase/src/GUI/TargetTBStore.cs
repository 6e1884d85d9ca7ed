/*
 * Keeps a set of termbase GUIDs for each target language, with no duplicates within a language.
 * The add and set methods create languages as they are needed. SetTargetTBForLanguages replaces
 * the whole map, while KeepOnlyTBs trims each set in place and keeps languages whose set becomes
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.GUI;

public class TargetTBStore
{
	private Dictionary<string, HashSet<Guid>> tbsPerLang = new Dictionary<string, HashSet<Guid>>();

	public void AddTargetTBForLang(string targetLanguage, Guid guid)
	{
		if (!tbsPerLang.ContainsKey(targetLanguage))
		{
			tbsPerLang.Add(targetLanguage, new HashSet<Guid>());
		}
		tbsPerLang[targetLanguage].Add(guid);
	}

	public void SetTargetTBsForLang(string targetLanguage, Guid[] tbGuids)
	{
		// Replaces any existing set for the language, and duplicates in the array collapse into
		// one entry.
		tbsPerLang[targetLanguage] = tbGuids.ToHashSet();
	}

	public void SetTargetTBForLanguages(List<string> targetLanguages, Guid tbGuid)
	{
		// All other languages are dropped first, so only the given languages remain, each mapped
		// to the single GUID.
		tbsPerLang.Clear();
		foreach (string targetLanguage in targetLanguages)
		{
			tbsPerLang[targetLanguage] = new Guid[1] { tbGuid }.ToHashSet();
		}
	}

	/// <summary>
	/// A language whose set has been emptied, for example by KeepOnlyTBs, returns false here but is
	/// still listed by ListTargetLanguages.
	/// </summary>
	public bool HasTargetTBForLang(string lang)
	{
		if (tbsPerLang.ContainsKey(lang))
		{
			return tbsPerLang[lang].Any();
		}
		return false;
	}

	public bool ContainsTBForLang(string lang, Guid tbGuid)
	{
		if (tbsPerLang.ContainsKey(lang))
		{
			return tbsPerLang[lang].Contains(tbGuid);
		}
		return false;
	}

	public void KeepOnlyTBs(IEnumerable<Guid> tbsToKeep)
	{
		HashSet<Guid> isToKeep = new HashSet<Guid>(tbsToKeep);
		foreach (var item in tbsPerLang)
		{
			item.Value.IntersectWith(isToKeep);
		}
	}

	/// <summary>
	/// For a known language this returns the live set, so later changes to the store show through
	/// it. An unknown language gives a new empty list.
	/// </summary>
	public IEnumerable<Guid> ListTBsForLang(string lang)
	{
		if (!tbsPerLang.ContainsKey(lang))
		{
			return new List<Guid>();
		}
		return tbsPerLang[lang];
	}

	public IEnumerable<string> ListTargetLanguages()
	{
		return tbsPerLang.Keys;
	}

	public void UpdateTBsForLang(string lang, List<Guid> tbGuids)
	{
		tbsPerLang[lang] = tbGuids.ToHashSet();
	}
}
