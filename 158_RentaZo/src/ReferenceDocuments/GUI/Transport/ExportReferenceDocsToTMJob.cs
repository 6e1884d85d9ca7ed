using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
	/// <summary>
	/// Exports the aligned rows of reference documents into translation memories (written from its caller, AlignmentControlEx;
	/// no part holds it): every row with both a source and a target segment (only rows of confirmed links when the options
	/// ask) goes into each selected memory, with the user, time, document name and keywords the options choose.
	/// </summary>
	public class ExportReferenceDocsToTMJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private readonly Form ownerForm;
		private readonly CorpusInfo corpusInfo;
		private readonly List<RefDocInfo> docInfosToExport;
		private readonly ExportToTMOptions options;

		private ExportReferenceDocsToTMJob(Form ownerForm, CorpusInfo corpusInfo, List<RefDocInfo> docInfosToExport, ExportToTMOptions options)
		{
			this.ownerForm = ownerForm;
			this.corpusInfo = corpusInfo;
			this.docInfosToExport = new List<RefDocInfo>(docInfosToExport);
			this.options = options;
		}

		public static ExportReferenceDocsToTMJob CreateExporter(Form ownerForm, CorpusInfo corpusInfo, List<RefDocInfo> docInfosToExport, ExportToTMOptions options)
		{
			return new ExportReferenceDocsToTMJob(ownerForm, corpusInfo, docInfosToExport, options);
		}

		public void ExecuteWithProgressForm()
		{
			ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm);
		}

		public override void DoJob()
		{
			CorpusProxy corpus = CorpusFunctions.GetCorpus(corpusInfo);
			JobInfo.MaxGlobalProgress = docInfosToExport.Count;
			JobInfo.CurrentGlobalProgress = 0;
			foreach (RefDocInfo docInfo in docInfosToExport)
			{
				if (JobInfo.IsCancelled)
					return;
				DocumentRow[] rows;
				using (IDocumentStorageService storage = corpus.GetDocumentStorageService(docInfo))
				{
					rows = storage.RetrieveDocument();
				}
				for (int i = 0; i < rows.Length; i++)
				{
					TMEntry entry = createEntry(docInfo, rows, i);
					if (entry == null)
						continue;
					foreach (TMProjectInfo tmInfo in options.SelectedTMProjectInfos)
						ProjectTMManager.Instance.AddEntry(entry, tmInfo);
				}
				JobInfo.CurrentGlobalProgress++;
			}
		}

		/// <summary>The row's entry, or null when a side is empty or the link is unconfirmed and only confirmed ones go.</summary>
		private TMEntry createEntry(RefDocInfo docInfo, DocumentRow[] rows, int ix)
		{
			DocumentRow row = rows[ix];
			if (row.SourceSegment == null || row.TargetSegment == null || row.SourceSegment.IsEmpty || row.TargetSegment.IsEmpty)
				return null;
			if (options.ExportOnlyConfirmedLinks && new AlignmentDocumentRow(row).RowTag.Type == AlignmentLinkType.Auto)
				return null;

			string userName;
			switch (options.UserNameStorageMode)
			{
				case UserNameStorageModeEnum.ActualUser:
					userName = ProjectCorpusManager.Instance.GetUserNameProvider().UserName;
					break;
				case UserNameStorageModeEnum.UserFromDocument:
					userName = row.TargetSegModifUser;
					break;
				default:
					userName = options.UserName;
					break;
			}
			userName = userName ?? string.Empty;
			DateTime modified = options.UseActualTimeForCreationAndModifTime ? DateTime.UtcNow : row.TargetSegModifTime;

			// The keywords go into the field the user chose (Project, Client, Domain or Subject); none when no field is set.
			string keywords = options.KeywordField != null && docInfo.KeyWords != null ? string.Join(", ", docInfo.KeyWords) : null;
			string subject = options.KeywordField == "Subject" ? keywords : null;
			string domain = options.KeywordField == "Domain" ? keywords : null;
			string client = options.KeywordField == "Client" ? keywords : null;
			string project = options.KeywordField == "Project" ? keywords : null;

			Segment preceding = ix > 0 ? rows[ix - 1].SourceSegment : null;
			Segment following = ix + 1 < rows.Length ? rows[ix + 1].SourceSegment : null;
			return new TMEntry(row.SourceSegment, row.TargetSegment, true, false, Roles.Translator, modified, userName,
				modified, userName, subject, domain, client, project, options.StoreDocName ? docInfo.Name : null,
				preceding, following, null, null);
		}
	}
}
