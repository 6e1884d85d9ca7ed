/*
 * Writes the accepted candidates of a TEX document into a project termbase as entries. Each entry
 * has a source-language item plus items for the target languages the termbase holds. A local
 * termbase receives all entries through one build session that is committed once at the end. A
 * remote termbase receives them one by one, and for a QTerm termbase each entry first gets the
 * server's required custom metadata with default values. Entries come from a lazy iterator, so
 * building entries, advancing progress and adding them to the termbase interleave candidate by
 * candidate.
 */
namespace RentaZo.TEX;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Languages;
using RentaZo.TEX.Data;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MQApp = Common.MQApp;

internal class ExportToTermbaseJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
{
	private TBProjectInfo tbProjectInfo;
	private string tbMetaClient;
	private string tbMetaDomain;
	private string tbMetaSubject;
	private string tbMetaProject;
	private TEXDocument texData;

	/// <summary>
	/// Throws for a null termbase or document, or when no project is open. The four metadata
	/// strings are stored without checks and copied onto each entry.
	/// </summary>
	public ExportToTermbaseJob(TBProjectInfo tbProjectInfo, string tbMetaClient, string tbMetaDomain, string tbMetaSubject, string tbMetaProject, TEXDocument texData)
	{
		if (tbProjectInfo == null)
			throw new ArgumentNullException("tbProjectInfo");
		if (texData == null)
			throw new ArgumentNullException("texData");
		if (MQApp.Instance.CurrentProject == null)
			throw new InvalidOperationException("This job can only be used with project openned.");

		this.tbProjectInfo = tbProjectInfo;
		this.tbMetaClient = tbMetaClient;
		this.tbMetaDomain = tbMetaDomain;
		this.tbMetaProject = tbMetaProject;
		this.tbMetaSubject = tbMetaSubject;
		this.texData = texData;
		JobInfo.Description = RentaZoResourceManager.Instance.GetString("TEX.ExportToTB.NoTB.JobDescription");
	}

	public override void DoJob()
	{
		// The maximum is the count of all candidates, not just accepted ones, because the iterator
		// advances progress for every candidate it visits.
		JobInfo.MaxProgress = texData.Data.Candidates.Count;

		if (tbProjectInfo.GlobalInfo.IsLocal())
		{
			IBuildSession buildSession = ProjectTermbaseServiceManager.TermbaseManager.GetBuildSession(tbProjectInfo.Guid, LifecycleManagedResourceTag.TBBatchAddOrUpdateOther);
			// If adding or committing throws, the finally block disposes the session without a
			// commit.
			try
			{
				foreach (TBEntry addThis in getEntriesForAcceptedCandidates())
					buildSession.AddEntry(addThis);
				buildSession.Commit();
			}
			finally
			{
				if (buildSession != null)
					((ITryDisposable)buildSession).TryDispose();
			}
		}
		else
		{
			// Determine if we have a QTerm TB
			// If we are working on a QTerm TB, we need to query the server to obtain the meta data which is specific for that particular TB
			// If we are not doing that we might break the unique constraints which are present on the DB table that QTerm provides 
			TBMetaDefinitionData tbMetaDefinitionData = null;
			if (tbProjectInfo.GlobalInfo.IsQTerm)
			{
				IServerTermbaseManager tbManager = RemotingObjectFactory.GetServerTermbaseManager(tbProjectInfo.GlobalInfo.Url, RemotingGuiBehavior.HandleAll);
				// Definitions are fetched once before the loop and then applied to every entry.
				tbMetaDefinitionData = tbManager.GetMetaDefinitions(tbProjectInfo.GlobalInfo.Guid, Guid.Empty);
			}

			foreach (TBEntry addThis in getEntriesForAcceptedCandidates())
			{
				if (tbMetaDefinitionData != null)
					ExtendEntryWithQTermMetas(addThis, tbMetaDefinitionData);
				ProjectTermbaseServiceManager.TermbaseManager.AddEntry(addThis, tbProjectInfo);
			}
		}
	}

	/// <summary>
	/// Yields one new entry per accepted candidate as the caller enumerates. Each enumeration
	/// starts a fresh pass over all candidates and advances progress again.
	/// </summary>
	private IEnumerable<TBEntry> getEntriesForAcceptedCandidates()
	{
		foreach (Candidate candidate in texData.Data.Candidates)
		{
			JobInfo.CurrentProgress++;

			if (candidate.Status == CandidateStatus.Accepted)
			{
				TBEntry tbEntry = new TBEntry();
				tbEntry.ClientID = tbMetaClient;
				tbEntry.Created = DateTime.UtcNow;
				tbEntry.Creator = null;
				tbEntry.Domain = tbMetaDomain;
				tbEntry.ProjectID = tbMetaProject;
				tbEntry.Subject = tbMetaSubject;

				// This is null when the termbase has no default for the source language;
				// createTBItemEx then leaves the terms' case and partial-match settings as TBTerm
				// sets them.
				LanguageSettings lngSettings = tbProjectInfo.GlobalInfo.LanguageNewDefaultOptions
					.FirstOrDefault(ls => ls.languageID == texData.Data.ExtractionOptions.ExtractionSourceLanguagePair.Source.LangCode);

				// A source term containing '*' or '|' forces custom partial matching (the marks set it),
				// on a copy of the termbase's default settings for the language (or new settings if
				// it has none), so the termbase's own defaults stay unchanged.
				if (candidate.SourceTerms.Any(x => x.Words.Any(z => z.IndexOfAny(['*', '|']) != -1)))
				{
					// With no default settings, the case sensitivity falls back to the enum's
					// default value.
					lngSettings = new LanguageSettings(texData.Data.ExtractionOptions.ExtractionSourceLanguagePair.Source.LangCode, lngSettings?.CaseSensitivity ?? default, TBPartialMatch.Custom);
				}

				tbEntry.Languages.Add(createTBItemEx(texData.Data.ExtractionOptions.ExtractionSourceLanguagePair.Source.LangCode, candidate.SourceTerms
					, lngSettings, candidate.GetSourceExampleString()));

				// Target languages the termbase does not list are dropped without a warning.
				foreach (string lang in candidate.GetTargetLanguages().Where(
					candiateLang => tbProjectInfo.GlobalInfo.Languages.Contains(candiateLang)
				))
				{
					// The lookup is redone for each target language, so settings from the source
					// or an earlier target never carry over.
					lngSettings = tbProjectInfo.GlobalInfo.LanguageNewDefaultOptions
					.FirstOrDefault(ls => ls.languageID == lang);

					if (candidate.GetTarget(lang).Any(x => x.Words.Any(z => z.IndexOfAny(['*', '|']) != -1)))
					{
						lngSettings = new LanguageSettings(lang, lngSettings?.CaseSensitivity ?? default, TBPartialMatch.Custom);
					}

					tbEntry.Languages.Add(createTBItemEx(lang, candidate.GetTarget(lang), lngSettings, candidate.GetTargetExampleString(lang)));
				}

				// The termbase user name is used for both creator and modifier when it is set;
				// otherwise the Windows user name is used.
				tbEntry.Creator = tbEntry.Modifier = ProjectTermbaseServiceManager.TermbaseManager.EntryInfo.UserName ?? SystemInformation.UserName;

				if (tbEntry.Languages.Count > 0)
					yield return tbEntry;
			}
		}
	}

	/// <summary>
	/// Adds one meta for each definition that is required and not built in, using its name, scope
	/// and default value. Metas already on the entry are not checked for duplicates.
	/// </summary>
	private void ExtendEntryWithQTermMetas(TBEntry entry, TBMetaDefinitionData qtermMetas)
	{
		foreach (
			TBMetaDefinition tbMetaDefinition in
			qtermMetas.Definitions.Where(d => d.BuiltIn == false && d.Required == true))
		{
			entry.CustomMetas.MetaInfos.Add(
				new TBMetaInfo(tbMetaDefinition.Name, tbMetaDefinition.Scope, tbMetaDefinition.DefaultValue));
		}
	}

	/// <summary>
	/// Builds one item for the language with one term per input term, and every term gets the same
	/// example string. When settings are given, each term also takes their case sensitivity and
	/// their PrefixMatching value as its partial match.
	/// </summary>
	private TBItem createTBItemEx(string langCode, IEnumerable<Term> terms, LanguageSettings tbDefLangSettings, string example)
	{
		TBItem tbItem = new TBItem(langCode);

		foreach (Term term in terms)
		{
			TBTerm tbTerm = new TBTerm(term.AsString(langCode));
			tbTerm.Example = example;

			if (tbDefLangSettings != null)
			{
				tbTerm.CaseSense = tbDefLangSettings.CaseSensitivity;
				tbTerm.PartialMatch = tbDefLangSettings.PrefixMatching;
			}

			tbItem.Terms.Add(tbTerm);
		}

		return tbItem;
	}
}
