/*
 * Describes the finance side of a project tied to an LT project: its client, language pair,
 * documents, pricing strategy, flat fee and synchronization state. Its methods close, delete,
 * freeze or reanimate the project, deliver and run statistics on chosen documents, load and save
 * quotes, report analysis times and synchronize.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.ServerProject.Finances
{
	internal interface IFinancesModel
	{
		LTProjectActivities Activity { get; set; }
		LTClient Client { get; }
		List<DocumentInfo> Documents { get; }
		LTFlatFee FlatFee { get; set; }
		bool IsEmpty { get; }
		bool IsFrozen { get; }
		bool IsLastSynchronizationSuccessful { get; }
		bool IsLTConnected { get; }
		LTLanguagePair LanguagePair { get; }
		Guid LTProjectGuid { get; }
		LTConnectedProjectOrigin Origin { get; }
		LTPricingStrategy PricingStrategy { get; set; }
		ProjectDocumentBase ProjectDocument { get; }
		DateTime SynchronizationTime { get; }

		void CloseProject();
		void DeleteProject();
		/// <summary>
		/// Deliver accepts any sequence of document ids, while RunStatistics requires an array.
		/// </summary>
		void Deliver(IEnumerable<Guid> selectedDocuments);
		void FreezeOrReanimateProject();
		Dictionary<Guid, DateTime> GetMostRecentAnalysisReportCreationTimes();
		LTQuote LoadCachedQuote();
		LTDocumentInfo LoadLTDocumentInfoForProject();
		void RunStatistics(Guid[] selectedDocuments);
		void SaveQuote(LTQuote quote);
		void Synchronize();
		void UpdatePricingStrategy();
	}
}
