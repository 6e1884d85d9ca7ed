using System;
using System.Collections.Generic;
using RentaZo.DocConverterConfiguration;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.TranslationDocImportExport
{
	// The task's aspect is the Sdk's options (214's RentaZo.Project.TranslationDocImportOptions is an older copy).
	using TranslationDocImportOptions = RentaZo.DocConverterFramework.Sdk.TranslationDocImportOptions;

	/// <summary>
	/// In no part: written from its callers (ImportOptionsDataGridViewWithLanguageSupport, DocImportOptionsDisplayRecord).
	/// A row of the import options grid for a translation document: the action to take, chosen among those the task
	/// allows, and the target languages, chosen among the project's.
	/// </summary>
	public class ImportOptionsDisplayRecordWithLanguageSupport : ImportOptionsDisplayRecordBase
	{
		private List<string> targetLanguages;

		public ImportOptionsDisplayRecordWithLanguageSupport(ImportTaskHost itask, ImportConfigRepository configrepo, int selectedIdFromReimport)
		{
			ImportTaskConfigProvider = itask;
			ImportTaskActionAndLanguageProvider = (ImportTaskActionAndLanguageProvider)itask;
			ConfigRepository = configrepo;
			SelectedIdFromReimport = selectedIdFromReimport;
			Action = new ActionChoice(this);
			targetLanguages = new List<string>(AvailableLanguages);
		}

		public event System.Action RecordChanged;

		public ImportTaskActionAndLanguageProvider ImportTaskActionAndLanguageProvider { get; private set; }

		public ImportConfigRepository ConfigRepository { get; private set; }

		/// <summary>The id of the configuration container registered for a reimport, or -1.</summary>
		public int SelectedIdFromReimport { get; private set; }

		public ActionChoice Action { get; private set; }

		/// <summary>The project's target languages the document may be imported for.</summary>
		public IList<string> AvailableLanguages
		{
			get
			{
				var tdio = ImportTaskActionAndLanguageProvider.ImportTask.ImportOptions.GetAspect<TranslationDocImportOptions>();
				return tdio != null && tdio.ProjectTargetLangs != null ? tdio.ProjectTargetLangs : new List<string>();
			}
		}

		public List<string> AllLanguages
		{
			get { return new List<string>(AvailableLanguages); }
		}

		public List<string> TargetLanguages
		{
			get { return targetLanguages; }
			set
			{
				targetLanguages = value ?? new List<string>();
				onRecordChanged();
			}
		}

		/// <summary>The text of the languages link column.</summary>
		public string Languages
		{
			get { return string.Join(", ", targetLanguages); }
		}

		public virtual bool HasWarning
		{
			get { return ImportTaskActionAndLanguageProvider.ImportTask.KnownProblem != ImportTask.KnownIssues.None; }
		}

		public virtual bool HasError
		{
			get { return ImportTaskActionAndLanguageProvider.ImportTask.ImportError != null; }
		}

		private void onRecordChanged()
		{
			RecordChanged?.Invoke();
		}

		/// <summary>
		/// The action column's value: the actions the task allows (Import always, Reimport when a document matched for
		/// reimport, Update when a document matched for update) and the one chosen.
		/// </summary>
		public class ActionChoice
		{
			private readonly ImportOptionsDisplayRecordWithLanguageSupport record;

			internal ActionChoice(ImportOptionsDisplayRecordWithLanguageSupport record)
			{
				this.record = record;
			}

			public IList<string> Options
			{
				get
				{
					var options = new List<string> { TranslationDocImportOptions.ImportActions.ImportAsNew.ToString() };
					var tdio = record.ImportTaskActionAndLanguageProvider.ImportTask.ImportOptions.GetAspect<TranslationDocImportOptions>();
					if (tdio != null && tdio.MatchesForReimport != null && tdio.MatchesForReimport.Count != 0)
						options.Add(TranslationDocImportOptions.ImportActions.Reimport.ToString());
					if (tdio != null && tdio.MatchForUpdate != null)
						options.Add(TranslationDocImportOptions.ImportActions.Update.ToString());
					return options;
				}
			}

			public string SelectedString
			{
				get { return record.ImportTaskActionAndLanguageProvider.Action.ToString(); }
				set
				{
					record.ImportTaskActionAndLanguageProvider.Action =
						(TranslationDocImportOptions.ImportActions)Enum.Parse(typeof(TranslationDocImportOptions.ImportActions), value);
					record.onRecordChanged();
				}
			}

			public override string ToString()
			{
				return SelectedString;
			}
		}
	}
}
