/*
 * Abstract base for project documents, inheriting from Document. It declares the language and
 * weighting members that every subclass must supply, and gives default bodies to optional members,
 * most of which throw NotSupportedException until a subclass overrides them. Subclasses assign the
 * resource registries and settings managers through protected setters, and the base class reads
 * them to refresh remote resources and to build export options. Refresh methods gather ResourceRef
 * entries and pass them to RemoteResourceUpdater, but only when at least one of them is not a
 * local "my computer" resource. Setting the current target language calls an overridable hook.
 */
using RentaZo.ApplicationFramework;
using RentaZo.CommonControls;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.FontSubstitution;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.Languages;
using RentaZo.Project.ExportPath;
using RentaZo.Project.LogicAndData.ExportPath;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.MinorStore;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace RentaZo.Project
{
  public abstract class ProjectDocumentBase : Document, RentaZo.Common.Interfaces.IProject
  {
    /// <summary>
    /// Backing field; subclasses that write it directly bypass OnCurrentTargetLanguageChanged,
    /// which only the property setter calls.
    /// </summary>
    protected RentaZo.Languages.Language currentTargetLang;

    public abstract bool HasAnyDocument { get; }

    public abstract bool IsSDLPackageProject();

    public abstract bool IsCCConnected { get; }

    public abstract bool StrictSubLangMatching { get; set; }

    public abstract bool StrictSubLangMatchingLiveDocs { get; set; }

    public abstract RentaZo.Common.LanguagePair CurrentLanguagePair { get; }

    public abstract List<string> TargetLangCodes { get; }

    public abstract string SourceLangCode { get; }

    public abstract WeightConfig ProjectWeightConfig { get; }

    /// <summary>
    /// Defaults: a project is not a local copy, and the server URL and server GUID throw unless a
    /// subclass overrides them.
    /// </summary>
    public virtual bool IsLocalCopyProject => false;

    public virtual string ServerURLForServerProject => throw new NotSupportedException();

    public virtual Guid? ServerProjectGuid => throw new NotSupportedException();

    /// <summary>
    /// CreatedBy is read by CreateExportControllerOptions, so a subclass that does not override it
    /// cannot build export options through that method.
    /// </summary>
    public virtual string CreatedBy
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual object GetLocalCopyCreator()
    {
      throw new NotSupportedException();
    }

    public virtual string ProjectDirectory
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual bool OmitHitsWithNoTargetTerm
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual bool RecordDocumentVersionHistory
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual bool StrictSubLangMatchingTM
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Unlike its neighbours, ProjectGuid returns Guid.Empty by default instead of throwing.
    /// </summary>
    public virtual Guid ProjectGuid => Guid.Empty;

    public virtual IProjectDiscussionContext ProjectDiscussionContext => throw new NotSupportedException();

    public virtual string ProjectID
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual string ClientID
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual string Subject
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual string Domain
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    public virtual void InitializeWebSearch()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The registries and managers below are null until a subclass assigns them; the refresh
    /// methods and the export-path, TM, corpus and font properties dereference them without checks.
    /// </summary>
    public RentaZo.Common.ResFx.ProjectResourceRegistry SegmentationRuleResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry ExportPathRuleResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry VeldeViklationRuleResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry IgnoreListsResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry NonTranslatableRuleResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry QAConfigResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry TMSettingsResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry CorpusSettingsResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry LQAModelResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry FontSubstitutionResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry MTSettingsResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry AutoCorrectResources { get; protected set; }

    public RentaZo.Common.ResFx.ProjectResourceRegistry WebSearchResources { get; protected set; }

    public RentaZo.Project.LogicAndData.ExportPath.ExportPathRulesManager ExportPathRulesManager { get; protected set; }

    public RentaZo.TranslationMemory.TMSettingsManager TMSettingsManager { get; protected set; }

    public RentaZo.ReferenceDocuments.CorpusSettingsManager CorpusSettingsManager { get; protected set; }

    public RentaZo.Controls.FontSubstitution.FontSubstitutionSettingsManager FontSubstitutionSettingsManager { get; protected set; }

    public RentaZo.Project.LogicAndData.POVReports.ReportsManager ReportController { get; protected set; }

    public RentaZo.Project.MinorStore.DocumentVersionController VersionController { get; protected set; }

    public RentaZo.Languages.Language CurrentTargetLang
    {
      get
      {
        return this.currentTargetLang;
      }
      set
      {
        // The hook runs on every assignment, including when the same language is assigned again or
        // when the value is null.
        this.currentTargetLang = value;
        this.OnCurrentTargetLanguageChanged();
      }
    }

    /// <summary>
    /// Null when no current target language is set.
    /// </summary>
    public string CurrentTargetLangCode => this.currentTargetLang?.LangCode;

    /// <summary>
    /// Works on a fresh copy, so TargetLangCodes itself is not changed; the source code goes last
    /// and duplicates are kept, e.g. targets ["de","fr"] with source "en" give ["de","fr","en"].
    /// </summary>
    protected List<string> GetProjectSourceAndAllTargetCodes()
    {
      List<string> projectAllTargetLangCodes = this.GetProjectAllTargetLangCodes();
      projectAllTargetLangCodes.Add(this.SourceLangCode);
      return projectAllTargetLangCodes;
    }

    protected List<string> GetProjectAllTargetLangCodes()
    {
      List<string> projectAllTargetLangCodes = new List<string>();
      projectAllTargetLangCodes.AddRange((IEnumerable<string>) this.TargetLangCodes);
      return projectAllTargetLangCodes;
    }

    /// <summary>
    /// A null objectIds means every resource in the registry; otherwise only the resources under
    /// each listed id are collected. Ids with a count of zero are skipped.
    /// </summary>
    protected void UpdateRemoteResource(
      RentaZo.Common.ResFx.ProjectResourceRegistry resourceReg,
      IEnumerable<string> objectIds,
      string resourceTypeString,
      bool silent)
    {
      List<ResourceRef> resourceRefList = new List<ResourceRef>();
      if (objectIds == null)
      {
        if (resourceReg.Count() > 0)
          resourceRefList.AddRange((IEnumerable<ResourceRef>) resourceReg.GetResources());
      }
      else
      {
        foreach (string objectId in objectIds)
        {
          if (resourceReg.Count(objectId) > 0)
            resourceRefList.AddRange((IEnumerable<ResourceRef>) resourceReg.GetResources(objectId));
        }
      }
      // The update is skipped when nothing was collected or every collected resource has a local
      // URL. If at least one is remote, the whole list goes to the updater, local entries
      // included; for example, one local and one remote resource are both passed on.
      if (resourceRefList.Count == 0 || resourceRefList.TrueForAll((Predicate<ResourceRef>) (rr => Defines.IsMyComputerUrl(rr.Url))))
        return;
      RemoteResourceUpdater.UpdateResources((IList<ResourceRef>) resourceRefList, resourceTypeString, silent);
    }

    /// <summary>
    /// Returns early only when both the source and the target rules are local; if either one is
    /// remote, both references are sent together.
    /// </summary>
    public void RefreshSourceAndTargetSegmentationRules(string sourceLangCode, string targetLangCode)
    {
      ResourceRef singleResource1 = this.SegmentationRuleResources.GetSingleResource(sourceLangCode);
      ResourceRef singleResource2 = this.SegmentationRuleResources.GetSingleResource(targetLangCode);
      if (Defines.IsMyComputerUrl(singleResource1.Url) && Defines.IsMyComputerUrl(singleResource2.Url))
        return;
      RentaZo.Controls.ResFx.RemoteResourceUpdater.UpdateResources((IList<ResourceRef>) new ResourceRef[2]
      {
        singleResource1,
        singleResource2
      }, "SegRules", false);
    }

    /// <summary>
    /// The single-language form of the method above: it updates the source rules only when their
    /// resource URL is not local.
    /// </summary>
    public void RefreshSourceSegmentationRules(string sourceLangCode)
    {
      ResourceRef singleResource = this.SegmentationRuleResources.GetSingleResource(sourceLangCode);
      if (Defines.IsMyComputerUrl(singleResource.Url))
        return;
      RentaZo.Controls.ResFx.RemoteResourceUpdater.UpdateResources((IList<ResourceRef>) new ResourceRef[1]
      {
        singleResource
      }, "SegRules", false);
    }

    /// <summary>
    /// Limits the refresh to the "File" and "Folder" entries of the export path rule registry.
    /// </summary>
    public void RefreshExportPathRules(bool silent = false)
    {
      this.UpdateRemoteResource(this.ExportPathRuleResources, (IEnumerable<string>) new string[2]
      {
        "File",
        "Folder"
      }, "PathRules", silent);
    }

    /// <summary>
    /// Unlike the other refresh methods, this one uses no project registry and applies no local-URL
    /// check: it converts every resource that ClientResourceManager lists remotely under
    /// "FilterConfigs" and passes all of them on, even when the list is empty.
    /// </summary>
    public void RefreshFilterConfigs(bool silent = false)
    {
      List<ResourceRef> resources = ClientResourceManager.Instance.ListRemoteResources("FilterConfigs").ConvertAll<ResourceRef>((Converter<ResourceInfo, ResourceRef>) (i => new ResourceRef(i)));
      RemoteResourceUpdater.UpdateResources((IList<ResourceRef>) resources, "FilterConfigs", silent);
    }

    public RentaZo.Project.ExportPath.ExportPathRule ProjectFileExportPathRule => this.ExportPathRulesManager.FileExportPathRule;

    public RentaZo.Project.ExportPath.ExportPathRule ProjectFolderExportPathRule => this.ExportPathRulesManager.FolderExportPathRule;

    public RentaZo.TranslationMemory.Common.TMSettings TMDefaultSettings => this.TMSettingsManager.ProjectTMDefaultSettings;

    public RentaZo.ReferenceDocuments.Common.CorpusSettings CorpusDefaultSettings => this.CorpusSettingsManager.ProjectCorpusDefaultSettings;

    /// <summary>
    /// Every read refreshes the manager's resources before returning Data, so repeated reads repeat
    /// the refresh.
    /// </summary>
    public FontSubstitutionData FontSubstitutionData
    {
      get
      {
        ((RentaZo.Controls.ResourceInProjectManager<FontSubstitutionData>) this.FontSubstitutionSettingsManager).RefreshResources();
        return this.FontSubstitutionSettingsManager.Data;
      }
    }

    /// <summary>
    /// A null unfinished argument falls back to ExportUnfinishedDocumentOptions.DefaultFix();
    /// building the options reads CreatedBy and FontSubstitutionData, so it also triggers a
    /// font-substitution refresh.
    /// </summary>
    public virtual ExportControllerOptions CreateExportControllerOptions(
      ExportUnfinishedDocumentOptions unfinished = null,
      RentaZo.DocConverterFramework.Sdk.XmlUtils.LeverageExportOptions xmlLeverageExportOptions = null,
      bool includeTranslatedEmbeddedObjects = true)
    {
      return new ExportControllerOptions()
      {
        UserName = this.CreatedBy,
        FontSubstitution = this.FontSubstitutionData,
        CurrentVersion = ActivationHandler.GetMainProductVersion(),
        XmlLeverage = xmlLeverageExportOptions,
        UnfinishedOptions = unfinished ?? ExportUnfinishedDocumentOptions.DefaultFix(),
        IncludeTranslatedEmbeddedObjects = includeTranslatedEmbeddedObjects
      };
    }

    /// <summary>
    /// No-op hook, called after each assignment to CurrentTargetLang.
    /// </summary>
    protected virtual void OnCurrentTargetLanguageChanged()
    {
    }

    public virtual void RemoveLanguage(string langCode)
    {
      throw new NotSupportedException();
    }

    public virtual TBGlobalInfoCollection GetProjectTBInfos()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// No-op by default, unlike RemoveLanguage and GetProjectTBInfos above, which throw.
    /// </summary>
    public virtual void ExpandLanguagesInAllProjectTBs(ProjectTBCheckResult tbCheckResult)
    {
    }

    /// <summary>
    /// Projects are not transit projects unless a subclass overrides this.
    /// </summary>
    public virtual bool IsTransitProject()
    {
      return false;
    }
  }
}
