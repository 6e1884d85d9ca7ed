/*
 * Nested helper types of ProjectDocument that each carry captured state in public fields, which
 * the caller sets before use, and expose instance methods shaped as predicates or selectors over
 * language query results, document infos, MT settings and languages. DocItemCollector walks a set
 * of document infos, opens each one, collects its export counts into a list and advances a
 * progress form. Two enums describe the connection state of a server project and whether a sync
 * covers the whole project or only the active or selected document.
 */
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.TranslationEnvironment.MT.Common;
using System;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.Project
{
  public partial class ProjectDocument : ProjectDocumentBase, IRentaZoProject, RentaZo.Common.Interfaces.IProject, IProjectDiscussionContext, IAddTermSource, IProjectDocument, ProjectInfoWithInternalID, IProjectInfo, IHandoffImportProjectContext
  {
    private sealed partial class LanguageSupportFilter
    {
      /// <summary>
      /// True only when every query result for this language entry has status OK; All returns true
      /// for an empty list, so an entry with no results counts as fully supported.
      /// </summary>
      internal bool AllLanguagesSupported(KeyValuePair<string, List<SupportedLanguageQueryResult>> rl)
      {
        return rl.Value.All<SupportedLanguageQueryResult>((Func<SupportedLanguageQueryResult, bool>) (r => r.Status == SupportedLanguageQueryResult.ResultStatus.OK));
      }
    }

    private sealed class DocItemCollector
    {
      public DelayedProgressForm progressForm;
      public ProjectTranslationDocumentInfo[] docInfos;
      public ProjectDocument project;
      public List<ExDocItem> docItems;

      /// <summary>
      /// All four fields must be set before the call; docItems gets one ExDocItem per docInfo,
      /// appended in array order, and the progress maximum equals the number of document infos.
      /// </summary>
      internal void CollectDocItems()
      {
        this.progressForm.ProgressForm.SafeSetProgressesAndMaxProgress(this.docInfos.Length, 0);
        int cells;
        int chapterCount;
        int graphicsCount;
        int wordCount;
        foreach (ProjectTranslationDocumentInfo docInfo in this.docInfos)
        {
          // The scope is disposed before the progress step, so only one translation document is
          // open at any time during the loop.
          using (TranslationDocumentScope documentScope = new TranslationDocumentScope(docInfo, this.project, false))
          {
            // The out parameters come back as wordCount before graphicsCount, but ExDocItem takes
            // graphicsCount before wordCount; the values are matched by name, not by position.
            documentScope.Document.OnBeforeExportDocument(out cells, out chapterCount, out wordCount, out graphicsCount);
            ExDocItem exDocItem = new ExDocItem(docInfo, cells, chapterCount, graphicsCount, wordCount);
            this.docItems.Add(exDocItem);
          }
          this.progressForm.ProgressForm.SafeStepProgress(false);
        }
      }
    }

    private sealed class ChildDocumentFilter
    {
      public ProjectTranslationDocumentInfo docInfo;

      /// <summary>
      /// Matches direct children only: documents whose parent birth id equals this docInfo's own
      /// birth id.
      /// </summary>
      internal bool IsChild(ProjectTranslationDocumentInfo d)
      {
        return d.DocumentInfo.StaticInfo.ParentDocumentBirthId == this.docInfo.DocumentInfo.StaticInfo.BirthId;
      }
    }

    private sealed class MTSettingsLookup
    {
      public ProjectDocument project;
      public Dictionary<string, List<SupportedLanguageQueryResult>> languageSupportResult;

      /// <summary>
      /// Pairs the target language code with the single MT settings resource registered for it,
      /// keeping the code alongside the resource.
      /// </summary>
      internal ValueTuple<string, ResourceRef> GetMTSettings(string targetLangCode)
      {
        return new ValueTuple<string, ResourceRef>(targetLangCode, this.project.MTSettingsResources.GetSingleResource(targetLangCode));
      }

      /// <summary>
      /// The lookup key is the resource's Name, not the language code, so languageSupportResult
      /// must be keyed by MT settings resource name.
      /// </summary>
      internal bool HasLanguageSupportResult(ValueTuple<string, ResourceRef> mts)
      {
        return this.languageSupportResult.ContainsKey(mts.Item2.Name);
      }
    }

    private sealed class ParentDocumentFilter
    {
      public ProjectTranslationDocumentInfo tdd;

      /// <summary>
      /// The inverse of ChildDocumentFilter: matches the document whose birth id equals tdd's
      /// parent birth id.
      /// </summary>
      internal bool IsParent(ProjectTranslationDocumentInfo x)
      {
        return x.DocumentInfo.StaticInfo.BirthId == this.tdd.DocumentInfo.StaticInfo.ParentDocumentBirthId;
      }
    }

    private sealed class LanguageCodeFilter
    {
      public string langCode;

      /// <summary>
      /// Plain string equality, so the comparison is ordinal and case-sensitive.
      /// </summary>
      internal bool HasLangCode(Language x)
      {
        return x.LangCode == this.langCode;
      }

      internal bool HasSameLangCode(Language x)
      {
        return x.LangCode == this.langCode;
      }
    }

    private enum ServerProjectConnectStatus
    {
      NotRelevant,
      Connected,
      Disconnected,
      NotFound,
      Archived,
    }

    public enum SyncProjectOrActiveDoc
    {
      WholeProject,
      ActiveOrSelectedDoc,
    }
  }
}
