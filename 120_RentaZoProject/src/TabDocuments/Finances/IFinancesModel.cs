/*
 * Describes the state and actions behind a project's finances tab. The state covers documents, the
 * Language Terminal connection, language pair, client, pricing data and the result of the last
 * synchronization. The actions change the project's lifecycle, deliver documents, run statistics,
 * synchronize and handle quotes. Activity, PricingStrategy and FlatFee have setters, so the tab
 * can change them directly.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.CoreStructures;
using RentaZo.Project.ServerProject.Finances.TasksAndCosts;

namespace RentaZo.Project.TabDocuments.Finances
{
    internal interface IFinancesModel
    {
        List<DocumentInfo> Documents { get; }
        LTProjectActivities Activity { get; set; }
        bool IsEmpty { get; }
        bool IsLTConnected { get; }
        LTLanguagePair LanguagePair { get; }
        Guid LTProjectGuid { get; }
        LTPricingStrategy PricingStrategy { get; set; }
        ProjectDocumentBase ProjectDocument { get; }
        LTClient Client { get; }

        bool IsLastSynchronizationSuccessful { get; }
        DateTime SynchronizationTime { get; }
        bool IsFrozen { get; }
        LTFlatFee FlatFee { get; set; }
        
        void CloseProject();
        void DeleteProject();
        /// <summary>
        /// Takes any sequence of document Guids, whereas RunStatistics needs an array of them.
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
