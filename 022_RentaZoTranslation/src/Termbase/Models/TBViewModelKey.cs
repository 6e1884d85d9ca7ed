/*
 * Immutable key made of a termbase Guid, an entry ID, two terms and two languages, built from a
 * hit by FromTBHit. Its matching Equals and GetHashCode let it serve as a dictionary key.
 */
using RentaZo.Termbase.Common;
using RentaZo.Common.ResFx;
using System;
namespace RentaZo.Translation.Termbase.Models;

public class TBViewModelKey
{
	public Guid TBGuid { get; private set; }

	public int EntryID { get; private set; }

	public string SourceTerm { get; private set; }

	public string TargetTerm { get; private set; }

	public string SourceLang { get; private set; }

	public string TargetLang { get; private set; }

	public TBViewModelKey(Guid tbGuid, int entryID, string sourceTerm, string targetTerm, string sourceLang, string targetLang)
	{
		TBGuid = tbGuid;
		EntryID = entryID;
		SourceTerm = sourceTerm;
		TargetTerm = targetTerm;
		SourceLang = sourceLang;
		TargetLang = targetLang;
	}

	public override int GetHashCode()
	{
		// The anonymous type hashes the same six fields that Equals compares, so equal keys always
		// hash alike, and a change to one method needs the same change in the other.
		return new { TBGuid, EntryID, SourceTerm, TargetTerm, SourceLang, TargetLang }.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		TBViewModelKey tBViewModelKey = obj as TBViewModelKey;
		if (tBViewModelKey == null)
		{
			return false;
		}
		// Strings compare by ordinal value, and two null terms count as equal.
		if (TBGuid == tBViewModelKey.TBGuid && EntryID == tBViewModelKey.EntryID && SourceTerm == tBViewModelKey.SourceTerm && TargetTerm == tBViewModelKey.TargetTerm && SourceLang == tBViewModelKey.SourceLang)
		{
			return TargetLang == tBViewModelKey.TargetLang;
		}
		return false;
	}

	public static TBViewModelKey FromTBHit(TBHit tbHit)
	{
		return new TBViewModelKey(tbHit.ProjectInfo.Guid, tbHit.Entry.ID, tbHit.SourceTerm, tbHit.TargetTerm, tbHit.SourceLanguage, tbHit.TargetLanguage);
	}
}
