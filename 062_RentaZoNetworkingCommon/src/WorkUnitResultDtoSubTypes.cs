/*
 * Maps result DTO types to fixed integers. Each of the 31 listed types gets its own number,
 * running consecutively from 1 to 31. The whole table is one static dictionary, filled once when
 * the class is first used. Code looks up a Type to get its number.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.HeavyResources.TermBases;
using RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;
using RentaZo.Networking.Common.Model.Agt;
using RentaZo.Networking.Common.Model.Archive;
using RentaZo.Networking.Common.Model.ConfirmAndUpdateTaskResult;
using RentaZo.Networking.Common.Model.LQA;
using RentaZo.Networking.Common.Model.PostTransTaskResult;
using RentaZo.Networking.Common.Model.PreTranslateTaskResult;
using RentaZo.Networking.Common.Model.QA;
using RentaZo.Networking.Common.Model.ReferenceDoc;
using RentaZo.Networking.Common.Model.Reports;
using RentaZo.Networking.Common.Model.Reports.AnalysisWithMT.TaskResult;
using RentaZo.Networking.Common.Model.Reports.Web;
using RentaZo.Networking.Common.Model.StatInfo;
using RentaZo.Networking.Common.Model.StatisticsTaskResult;
using RentaZo.Networking.Common.Model.XTranslate;
using RentaZo.Networking.Common.ServerProject.Models.ConfirmAndUpdate;
using RentaZo.Networking.Common.ServerProject.Models.DocumentImport;
using RentaZo.Networking.Common.ServerProject.Models.ImportExport;

namespace RentaZo.Networking.Common
{
    /// <summary>
    /// A static class that only holds the lookup table and has no methods. The table is read
    /// through its public field.
    /// </summary>
    public static class WorkUnitResultDtoSubTypes
    {
        /// <summary>
        /// Lookups match the exact Type, so a subclass of a listed DTO is not found. A missing type
        /// throws KeyNotFoundException through the indexer, and TryGetValue returns false for it.
        /// Keys must be unique, because a repeated typeof entry makes the initializer's Add throw
        /// ArgumentException during type initialization. Numbers are not checked, so a new entry
        /// should take 32, the next unused value.
        /// </summary>
        public static readonly Dictionary<Type, int> SubTypeNumbers = new Dictionary<Type, int>
        {
            { typeof(DocumentImportResultDto), 1},
            { typeof(DocumentImportResultsDto), 2},
            { typeof(ExportDocumentCheckResultDto), 3},
            { typeof(DocumentExportResultsDto), 4},
            { typeof(StatInfoDto), 5},
            { typeof(TmImportResultDto), 6},
            { typeof(StatisticsTaskResultDto), 7},
            { typeof(PreTranslateTaskResultDto), 8},
            { typeof(RunQATaskResultDto), 9},
            { typeof(TmxIntoTmImportResultDto), 10},
            { typeof(ConfirmAllResultInfoDto), 11},
            { typeof(TmxImportWebJobResultDto), 12},
            { typeof(TbxExportTaskResultDto), 13},
            { typeof(TbxImportTaskResultDto), 14},
            { typeof(CsvExportTaskResultDto), 15},
            { typeof(CsvImportIntoExistingTaskResultDto), 16},
            { typeof(LqaStatisticsTaskResultDto), 17},
            { typeof(LqaRejectedSegmentsTaskResultDto), 18},
            { typeof(CalculateReportJobResultDto), 19},
            { typeof(FuzzyEditDistanceTaskResultDto), 20},
            { typeof(LevenshteinEditDistanceTaskResultDto), 21},
            { typeof(XTranslateTaskResultDto), 22},
            { typeof(AiTranslateTaskResultDto), 23},
            { typeof(PostTranslationAnalysisTaskResultDto), 24},
            { typeof(ConfirmAndUpdateTaskResultDto), 25},
            { typeof(RestoreProjectResultDto), 26},
            { typeof(ReportResultWebJobDto), 27},
            { typeof(CreateQTermTBFromTBXTaskResultDto), 28},
            { typeof(ImportRefDocResultDto), 29},
            { typeof(AnalysisWithMTTaskResultDto), 30},
            { typeof(CreateEditDistanceReportResultWebJobDto), 31}
        };
    }
}
