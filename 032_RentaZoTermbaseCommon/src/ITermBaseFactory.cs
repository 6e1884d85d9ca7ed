using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Termbase.Common;

/// <summary>
/// Generic interface for the termbase (TB) factory. Actual implementation can implement it trivially.
/// API comments are in the implementation classes.
/// </summary>
public interface ITermBaseFactory
{
	void InitModule();
	void InitModule(CustomConfig options);
	/// <summary>
	/// Open and Create both hand back an ITermBase; GetInfo and AssertCompatibleVersion work on a
	/// path without returning a termbase.
	/// </summary>
	ITermBase Open(string path);
	ITermBase Create(TBGlobalInfo info, TBMetaDefinitionData metaDefs, TBMetaData customMetas);
	void Delete(string path);
	void Rename(string path, string newName);
	TBGlobalInfo GetInfo(string path);
	void AssertCompatibleVersion(string path);
	void SetReadOnly(string path, bool readOnly);
	int GetOfflineRights(string path);
	List<TBMetaDefinition> DefaultMetaDefinitions { get; }
	bool IsCustomPrefixAvailable(string lang);
	/// <summary>
	/// Both ref parameters are outputs: the text with wildcards removed, and the prefix boundary
	/// positions found in it.
	/// </summary>
	bool TryParseCPMWildCards(string text, string lang, ref string cleanText, ref int[] prefixBoundaries);
	/// <summary>
	/// Checks boundaries against the clean text, as produced by TryParseCPMWildCards, for the given
	/// language.
	/// </summary>
	bool ValidatePrefixBoundaries(string cleanText, string lang, int[] prefixBoundaries);
	/// <summary>
	/// Progress is reported by calling setMaxProgress once with the total, then stepProgress once
	/// per step.
	/// </summary>
	void MigrateLegacy(TBGlobalInfo info, SetMaxProgress setMaxProgress, StepProgress stepProgress, bool createBackup);
}
