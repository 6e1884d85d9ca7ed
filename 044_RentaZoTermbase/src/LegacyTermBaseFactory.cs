/*
 * Implements ITermBaseFactory by forwarding each call to the static TermBase and ModifSession
 * members, or to a Migrater for migration. It adds no state or checks of its own, so behaviour and
 * exceptions are those of the called code.
 */
using System.Collections.Generic;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.Common;
using RentaZo.Common.Job;


namespace RentaZo.Termbase
{
  public class LegacyTermBaseFactory : ITermBaseFactory
  {
    public void InitModule()
    {
      TermBase.InitModule();
    }

    /// <summary>
    /// Same as the parameterless overload but hands the options through.
    /// </summary>
    public void InitModule(CustomConfig options)
    {
      TermBase.InitModule(options);
    }

    public ITermBase Open(string path)
    {
      return TermBase.Open(path);
    }

    public ITermBase Create(TBGlobalInfo info, TBMetaDefinitionData metaDefs, TBMetaData customMetas)
    {
      return TermBase.Create(info, metaDefs, customMetas);
    }

    public void Delete(string path)
    {
      TermBase.Delete(path);
    }

    public void Rename(string path, string newName)
    {
      TermBase.Rename(path, newName);
    }

    public TBGlobalInfo GetInfo(string path)
    {
      return TermBase.GetInfo(path);
    }

    public void AssertCompatibleVersion(string path)
    {
      TermBase.AssertCompatibleVersion(path);
    }

    public void SetReadOnly(string path, bool readOnly)
    {
      TermBase.SetReadOnly(path, readOnly);
    }

    public int GetOfflineRights(string path)
    {
      return TermBase.GetOfflineRights(path);
    }

    public List<TBMetaDefinition> DefaultMetaDefinitions
    {
      get { return TermBase.DefaultMetaDefinitions; }
    }

    public bool IsCustomPrefixAvailable(string lang)
    {
      return ModifSession.IsCustomPrefixAvailable(lang);
    }

    /// <summary>
    /// Both ref parameters pass straight through, so the caller sees whatever ModifSession assigns
    /// to them.
    /// </summary>
    public bool TryParseCPMWildCards(string text, string lang, ref string cleanText, ref int[] prefixBoundaries)
    {
      return ModifSession.TryParseCPMWildCards(text, lang, ref cleanText, ref prefixBoundaries);
    }

    /// <summary>
    /// The array parameter is passed by ref to ModifSession, but it is a plain parameter here. If
    /// ModifSession replaces the array, the caller keeps its old reference, while changes to its
    /// elements are visible.
    /// </summary>
    public bool ValidatePrefixBoundaries(string cleanText, string lang, int[] prefixBoundaries)
    {
      return ModifSession.ValidatePrefixBoundaries(cleanText, lang, ref prefixBoundaries);
    }

    /// <summary>
    /// The using block disposes the Migrater after Migrate returns or throws; both progress
    /// callbacks are handed on unchanged.
    /// </summary>
    public void MigrateLegacy(TBGlobalInfo info, SetMaxProgress setMaxProgress, StepProgress stepProgress, bool createBackup)
    {
      using (Migrater migrater = new Migrater(info))
      {
        migrater.Migrate(setMaxProgress, stepProgress, createBackup);
      }
    }
  }
}
