/*
 * Collects the quality-check results of a project's documents, grouped by the revision GUID of the
 * LQA model each document uses, alongside documents that have no model and documents recorded as
 * empty. A caller registers each document with AddNewElement, keeps the returned index, and then
 * feeds rows and error counts through AddNewRowInfo, IncrementRowCounters and IncreaseCountInfo.
 * Two count sets grow in parallel: one summary per model and one statistics object per document
 * GUID. CalculateStatistics and UpdatePassFailStatus derive totals and pass/fail results from
 * them. The gathered data can then be written as XML (one stream or one file per document) or as
 * Aspose.Cells workbooks, and round-tripped through a compact byte buffer.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Aspose.Cells;
// Resharper disable StringIndexOfIsCultureSpecific.1
namespace RentaZo.Project.ProjectOperations.LQARejectedSegmentExport
{
    public class GlobalLQADocInfo : ICompactSerializable
    {
        /// <summary>
        /// Document infos keyed by model revision GUID; a document's position in its list is the
        /// index that AddNewElement returns and that later calls use to reach it.
        /// </summary>
        private Dictionary<Guid, List<IndividualLQADocInfo>> lqaDocInfosWithTheSameLQAModel;
        /// <summary>
        /// Documents handled without any model, addressed by their position in this list.
        /// </summary>
        private List<IndividualLQADocInfo> documentsWithoutLQAModel;
        /// <summary>
        /// One merged count object per model revision GUID, covering every document registered
        /// under that model.
        /// </summary>
        private Dictionary<Guid, LQACountInfoPerDocument> summaries;
        /// <summary>
        /// Written to XML as ExportOptions/SeparateFiles and stored as flag 1 in the compact
        /// format.
        /// </summary>
        public bool SeparateFiles = false;

        public IReadOnlyDictionary<Guid, List<IndividualLQADocInfo>> LqaDocInfosWithTheSameLQAModel => lqaDocInfosWithTheSameLQAModel;
        public IReadOnlyList<IndividualLQADocInfo> DocumentsWithoutLQAModel => documentsWithoutLQAModel;
        public IReadOnlyDictionary<Guid, LQACountInfoPerDocument> Summaries => summaries;
        public IReadOnlyDictionary<Guid, LQACountInfoPerDocument> FileLevelLQAStatistics => fileLevelLQAStatistics;

        /// <summary>
        /// Each model is stored once per revision GUID, on the first document that uses it, so
        /// later lookups by the same key find it.
        /// </summary>
        public Dictionary<Guid, LQAModel> LqaModels { get; init; }
        public string ProjectName { get; init; }
        public string ToplevelHeader { get; set; } = "";

        /// <summary>
        /// Per-document counts keyed by document GUID; these are created once per document and
        /// drive its pass/fail result.
        /// </summary>
        private Dictionary<Guid, LQACountInfoPerDocument> fileLevelLQAStatistics = new Dictionary<Guid, LQACountInfoPerDocument>();
        /// <summary>
        /// Only the header names of these entries reach the XML and Excel outputs.
        /// </summary>
        private List<LqaEmptyDocInfo> emptyDocuments = new List<LqaEmptyDocInfo>();

        public IReadOnlyList<LqaEmptyDocInfo> EmptyDocuments => emptyDocuments;

        /// <summary>
        /// The Aspose.Cells license is set here so workbooks created later are licensed; the
        /// collections start empty and ProjectName is later used in the single-workbook file name.
        /// </summary>
        public GlobalLQADocInfo(string prName)
        {
            AsposeLicenseInit.AssureCellsLicenseSet();
            lqaDocInfosWithTheSameLQAModel = new();
            summaries = new();
            LqaModels = new();
            documentsWithoutLQAModel = new();
            ProjectName = prName;
        }

        /// <summary>
        /// Call this after all counts are in, so both the per-model summaries and the per-document
        /// statistics compute from their final numbers.
        /// </summary>
        public void CalculateStatistics()
        {
            ExecutesCalculation(summaries);
            ExecutesCalculation(fileLevelLQAStatistics);
        }

        private void ExecutesCalculation(Dictionary<Guid, LQACountInfoPerDocument> toBeCalulated)
        {
            foreach (var lqaCountInfoPerDocument in toBeCalulated.Values)
            {
                lqaCountInfoPerDocument.Calculate();
            }
        }

        /// <summary>
        /// The model lookup uses the indexer, so a non-empty modelGuid must already have been
        /// registered through AddNewElement or the dictionary throws; Guid.Empty skips the model
        /// summary. The document counter is only updated when that GUID has statistics.
        /// </summary>
        public void IncrementRowCounters(TranslationRow row, Guid modelGuid, Guid docGuid)
        {

            if (modelGuid != Guid.Empty)
            {
                Summaries[modelGuid].IncrementRowCounters(row, 1);
            }

            if (fileLevelLQAStatistics.TryGetValue(docGuid, out var lqaCountInfoPerDocument))
            {
                lqaCountInfoPerDocument.IncrementRowCounters(row, 1);
            }
        }

        /// <summary>
        /// Returns the index of the new entry inside its model's list, 0 for the first document of
        /// a model and the previous count otherwise; keep it for AddNewRowInfo and
        /// UpdatePassFailStatus.
        /// </summary>
        public int AddNewElement(IndividualLQADocInfo currLQADocInfo, Guid docGuid, LQAModel actModel)
        {
            int currIdx = -1;
            if (LqaDocInfosWithTheSameLQAModel.ContainsKey(actModel.RevisionID))
            {
                currIdx = LqaDocInfosWithTheSameLQAModel[actModel.RevisionID].Count;
                LqaDocInfosWithTheSameLQAModel[actModel.RevisionID].Add(currLQADocInfo);
            }
            else
            {
                currIdx = 0;
                lqaDocInfosWithTheSameLQAModel.Add(actModel.RevisionID, new List<IndividualLQADocInfo>());
                LqaDocInfosWithTheSameLQAModel[actModel.RevisionID].Add(currLQADocInfo);
            }
            // The category/subcategory keys are built from the model so the new summary and the
            // document statistics share the same key set.
            List<string> catSubcatPairs = new List<string>();
            creatCategorySubcategoryPairs(catSubcatPairs, actModel);
            LQACountInfoPerDocument currSummary =
                new LQACountInfoPerDocument(currLQADocInfo.DocGuid, currLQADocInfo.TargetLanguageCode,
                currLQADocInfo.DocName, "",
                                            catSubcatPairs, actModel);
            // The first document of a model seeds the summary; for later documents MergeCountInfo
            // combines the existing summary with this one, and its result replaces the stored
            // entry.
            if (!Summaries.ContainsKey(actModel.RevisionID))
            {
                summaries.Add(actModel.RevisionID, currSummary);
            }
            else
            {
                summaries[actModel.RevisionID] = LQACountInfoPerDocument.MergeCountInfo(Summaries[actModel.RevisionID], currSummary);
            }

            if (!LqaModels.ContainsKey(actModel.RevisionID))
            {
                LqaModels.Add(actModel.RevisionID, actModel);
            }

            // If the same document GUID is registered again, the existing statistics stay in place
            // and no second entry is created.
            if (!fileLevelLQAStatistics.ContainsKey(docGuid))
            {
                fileLevelLQAStatistics.Add(docGuid, new LQACountInfoPerDocument(docGuid, currLQADocInfo.TargetLanguageCode,
                                currLQADocInfo.DocName, "",
                                catSubcatPairs, actModel));
            }

            return currIdx;
        }

        /// <summary>
        /// modelGuid and currIdx must be a pair returned by AddNewElement; an unknown key or index
        /// throws.
        /// </summary>
        public void AddNewRowInfo(Guid modelGuid, int currIdx, LQARowInfo rowInfo)
        {
            LqaDocInfosWithTheSameLQAModel[modelGuid][currIdx].AddNewRowInfo(rowInfo);
        }

        internal void AddNewIndividualDocInfoWithoutLQAModel(int docIdx, IndividualLQADocInfo individDocInfo)
        {
            documentsWithoutLQAModel.Add(individDocInfo);
        }

        /// <summary>
        /// docIdx is the position in DocumentsWithoutLQAModel, so documents must be added in the
        /// order their indexes are later used.
        /// </summary>
        internal void AddRowInfoForDocsWithoutLQAModel(int docIdx, LQARowInfo rowInf)
        {
            DocumentsWithoutLQAModel[docIdx].AddNewRowInfo(rowInf);
        }

        /// <summary>
        /// Unlike IncrementRowCounters, unknown model or document GUIDs are silently ignored here.
        /// </summary>
        public void IncreaseCountInfo(Guid modelGuid, Guid docGuid, string cat_subcat, int sevIdx)
        {
            if (summaries.ContainsKey(modelGuid))
            {
                summaries[modelGuid].IncreaseCountInfo(cat_subcat, sevIdx);
            }
            if (fileLevelLQAStatistics.ContainsKey(docGuid))
            {
                fileLevelLQAStatistics[docGuid].IncreaseCountInfo(cat_subcat, sevIdx);
            }
        }

        /// <summary>
        /// Pass/fail comes from the document's own statistics, not from the model summary; the
        /// result and the list of criteria filled by CalculatePassFailCriteria are copied onto the
        /// document info at currIdx.
        /// </summary>
        public void UpdatePassFailStatus(Guid modelGuid, Guid docGuid, int currIdx)
        {
            if (fileLevelLQAStatistics.ContainsKey(docGuid))
            {
                var PFCriteria = new List<string>();
                fileLevelLQAStatistics[docGuid].CalculatePassFailCriteria(PFCriteria);
                LqaDocInfosWithTheSameLQAModel[modelGuid][currIdx].Failed = fileLevelLQAStatistics[docGuid].Failed;
                LqaDocInfosWithTheSameLQAModel[modelGuid][currIdx].PFCriteria = PFCriteria;
            }
        }

        /// <summary>
        /// Same as the indexed overload, but applied to every document that has statistics; each is
        /// located by GUID across all model groups.
        /// </summary>
        public void UpdatePassFailStatus()
        {
            foreach (var fileLQAStat in fileLevelLQAStatistics)
            {
                var PFCriteria = new List<string>();
                fileLQAStat.Value.CalculatePassFailCriteria(PFCriteria);
                // Single throws unless exactly one registered document carries this GUID, so each
                // statistics key must match exactly one document info.
                var currIndDoc = LqaDocInfosWithTheSameLQAModel.SelectMany(lqaDocInfosWithTheSameLqaModel => lqaDocInfosWithTheSameLqaModel.Value).Single(d => d.DocGuid == fileLQAStat.Key);
                currIndDoc.Failed = fileLQAStat.Value.Failed;
                currIndDoc.PFCriteria = PFCriteria;
            }
        }

        internal void AddEmptyDocument(LqaEmptyDocInfo emptyDocInfo)
        {
            emptyDocuments.Add(emptyDocInfo);
        }

        /// <summary>
        /// True only when at least one empty document exists and nothing else was registered,
        /// either with or without a model.
        /// </summary>
        public bool OnlyEmptDocuments()
        {
            if (emptyDocuments.Count() > 0 && DocumentsWithoutLQAModel.Count() == 0 && LqaDocInfosWithTheSameLQAModel.Count() == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no documents at all, both loops are skipped and the result is true.
        /// </summary>
        public bool OnlyErrorFreeDocuments()
        {
            foreach (var docWithoutLQAModel in DocumentsWithoutLQAModel)
            {
                if(!docWithoutLQAModel.IsDocumentErrorFree())
                {
                    return false;
                }
            }

            foreach(var item in LqaDocInfosWithTheSameLQAModel)
            {
                foreach(var indivDoc in item.Value)
                {
                    if (!indivDoc.IsDocumentErrorFree())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The statistics object is re-keyed under newGuid and its own DocumentGuid is updated, so
        /// the dictionary key and the stored GUID stay in step; an existing entry under newGuid is
        /// replaced.
        /// </summary>
        public void ChangeDocumentGuid(LQACountInfoPerDocument lqaCountInfoPerDocument, Guid newGuid)
        {
            //Original guids are changed potentially.
            fileLevelLQAStatistics.Remove(lqaCountInfoPerDocument.DocumentGuid.Value);
            lqaCountInfoPerDocument.DocumentGuid = newGuid;
            fileLevelLQAStatistics[newGuid] = lqaCountInfoPerDocument;
        }

        /// <summary>
        /// Builds keys of the form "categoryIndex_subcategoryIndex" in alphabetical order of names,
        /// while each index is the position in the model's original lists; a category without
        /// subcategories gets -1. For example, categories [Style, Accuracy] with Accuracy
        /// subcategories [Terminology, Grammar] give "1_1", "1_0", "0_-1".
        /// </summary>
        private void creatCategorySubcategoryPairs(List<string> catSubcatPairs, LQAModel actualModel)
        {
            // The names are sorted on a copy, so the model's own list order, which the indexes
            // refer to, is left untouched.
            List<string> categoryNames = new List<string>(actualModel.CategoryNames);
            categoryNames.Sort();
            int currCatIdx = -1;
            for (int i = 0; i < categoryNames.Count; i++)
            {
                // FindIndex returns the first match, so duplicate category names would all map to
                // the same index.
                currCatIdx = actualModel.CategoryNames.FindIndex(u => u == categoryNames[i]);

                if (actualModel.CategorySubcategories[categoryNames[i]].Count == 0)
                {
                    catSubcatPairs.Add(currCatIdx.ToString() + "_" + (-1).ToString());
                }
                else
                {
                    List<string> subCats = new List<string>(actualModel.CategorySubcategories[categoryNames[i]]);
                    subCats.Sort();
                    for (int j = 0; j < subCats.Count; j++)
                    {
                        int currSubCatIdx = actualModel.CategorySubcategories[categoryNames[i]].FindIndex(u => u == subCats[j]);
                        catSubcatPairs.Add(currCatIdx.ToString() + "_" + currSubCatIdx.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates an existing file at filePath.
        /// </summary>
        public void SaveXmlFile(string filePath)
        {
            using FileStream toStream = new FileStream(filePath, FileMode.Create);
            WriteXmlToStream(toStream);
        }

        public void WriteXmlToStream(Stream stream)
        {
            // Penalty points and pass/fail are recomputed for every model summary before writing,
            // so the XML reflects the current counts.
            foreach (var countInfoForDocsWithTheSameLQAModel in Summaries)
            {
                countInfoForDocsWithTheSameLQAModel.Value.CalculatePenaltyPoints(new Dictionary<string, int>());
                countInfoForDocsWithTheSameLQAModel.Value.CalculatePassFailCriteria();
            }
            using StreamWriter swriter = new StreamWriter(stream, System.Text.Encoding.UTF8, 1024, true);
            using XmlTextWriter xmlWriter = new XmlTextWriter(swriter);
            // The StreamWriter is opened with leaveOpen set to true, so the caller's stream
            // remains open after the writers are disposed.
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.Indentation = 4;

            try
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("GlobalLQADocInfos");

                xmlWriter.WriteStartElement("ExportOptions");

                xmlWriter.WriteStartElement("SeparateFiles");
                xmlWriter.WriteString(SeparateFiles ? "true" : "false");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Toplevelheader");
                xmlWriter.WriteString(ToplevelHeader);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("EmptyDocuments");
                foreach (LqaEmptyDocInfo emptyDocInfo in emptyDocuments)
                {
                    xmlWriter.WriteStartElement("EmptyDocument");
                    xmlWriter.WriteStartElement("Name");
                    xmlWriter.WriteString(emptyDocInfo.HeaderName);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();

                // All documents without a model are written inside a single
                // DocumentWithoutLQAModel element, which itself sits inside
                // DocumentsWithoutLQAModel.
                xmlWriter.WriteStartElement("DocumentsWithoutLQAModel");
                xmlWriter.WriteStartElement("DocumentWithoutLQAModel");
                foreach (var indDocInfo in DocumentsWithoutLQAModel)
                {
                    indDocInfo.Save(xmlWriter);
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                foreach (var lqaModelGuidKey in LqaDocInfosWithTheSameLQAModel.Keys)
                {
                    // One GlobalLQADocInfo element per model: every document's own log, a
                    // TotallyErrorFree flag that is true only if all its documents are error free,
                    // then the summary with MultipleModels set whenever more than one model is
                    // known.
                    xmlWriter.WriteStartElement("GlobalLQADocInfo");

                    // Save local LQA log per documents 
                    bool errorFree = true;
                    foreach (var indDocInfo in LqaDocInfosWithTheSameLQAModel[lqaModelGuidKey])
                    {
                        errorFree &= indDocInfo.IsDocumentErrorFree();
                        indDocInfo.Save(xmlWriter);
                    }
                    xmlWriter.WriteStartElement("TotallyErrorFree");
                    xmlWriter.WriteValue(errorFree);
                    xmlWriter.WriteEndElement();

                    //SaveSummaryInfo
                    saveSummary(xmlWriter, lqaModelGuidKey, LqaModels[lqaModelGuidKey].Name,
                                LqaModels.Count > 1, getDocNamesForLQAModels(lqaModelGuidKey));

                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndDocument();
                xmlWriter.Flush();
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// The optional summary overrides the stored per-model summary; the separate-file export
        /// uses it to write a single document's statistics instead of the merged ones.
        /// </summary>
        private void saveSummary(XmlTextWriter xmlWriter, Guid actGuid, string modelName, bool multipleDocs, string docNames, LQACountInfoPerDocument summary = null)
        {
            xmlWriter.WriteStartElement("SummaryInfo");
            xmlWriter.WriteStartElement("LQAModelName");
            xmlWriter.WriteValue(modelName);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("MultipleModels");
            xmlWriter.WriteValue(multipleDocs);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ConcatDocNames");
            xmlWriter.WriteValue(docNames);
            xmlWriter.WriteEndElement();

            // Criterion names come from the model stored under actGuid, so that GUID must be
            // present in LqaModels.
            xmlWriter.WriteStartElement("PassFailCriteria");
            foreach (string criterionName in new LqaCountInfoPerDocumentHelper(RentaZoResourceManager.Instance).GetPassFailCriterionNames(LqaModels[actGuid]))
            {
                xmlWriter.WriteStartElement("PassFailCriterion");
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue(criterionName);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            (summary ?? Summaries[actGuid]).Save(xmlWriter, false, null);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Joins the names of the model's documents with "; ", e.g. "a.docx; b.docx"; the trailing
        /// separator is trimmed, and an empty list gives an empty string.
        /// </summary>
        private string getDocNamesForLQAModels(Guid actGuid)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var currDoc in LqaDocInfosWithTheSameLQAModel[actGuid])
            {
                sb.Append(currDoc.DocName);
                sb.Append("; ");
            }

            // The length check means a single document with an empty name keeps its "; ".
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 2, 2);
            }

            return sb.ToString();
        }


        /// <summary>
        /// Writes one XML file per document, but only for documents with errors unless
        /// forceSaveIfNoError is set, and returns the written paths keyed by document GUID; a
        /// repeated GUID makes Dictionary.Add throw, and a repeated file name overwrites the
        /// earlier file.
        /// </summary>
        public Dictionary<Guid, String> SaveXMLSeparateFiles(string baseFilePath, bool forceSaveIfNoError)
        {
            Dictionary<Guid, String> paths = new Dictionary<Guid, String>();
            string xmlExportFilenameCaption = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LQAErrors.FilenameCaption");
            foreach (var key in LqaDocInfosWithTheSameLQAModel.Keys)
            {
                foreach (var docInfo in LqaDocInfosWithTheSameLQAModel[key])
                {
                    if (forceSaveIfNoError || !docInfo.IsDocumentErrorFree())
                    {
                        // The date prefix is fetched again for each file rather than once for the
                        // whole export.
                        string currExtDate = LQAExportRejectedSegmentsResultHandler.GetCurrentExtendedDate();
                        string filenameOnly =  currExtDate + "-" + docInfo.DocName + "-" + xmlExportFilenameCaption + ".xml";
                        string newFilepath = Path.Combine(baseFilePath, filenameOnly);
                        using (FileStream fs = new FileStream(newFilepath, FileMode.Create))
                        {
                            using (StreamWriter swriter = new StreamWriter(fs))
                            {
                                using (XmlTextWriter xmlWriter = new XmlTextWriter(swriter))
                                {
                                    xmlWriter.Formatting = Formatting.Indented;
                                    xmlWriter.Indentation = 4;
                                    xmlWriter.WriteStartDocument();
                                    xmlWriter.WriteStartElement("GlobalLQADocInfos");
                                    xmlWriter.WriteStartElement("GlobalLQADocInfo");
                                    docInfo.Save(xmlWriter);
                                    xmlWriter.WriteStartElement("TotallyErrorFree");
                                    xmlWriter.WriteValue(docInfo.IsDocumentErrorFree());
                                    xmlWriter.WriteEndElement();
                                    // The document's own statistics must exist, or the lookup
                                    // throws; penalty points and pass/fail are computed on them
                                    // before they are passed to saveSummary as the override
                                    // summary.
                                    var docStatistics = fileLevelLQAStatistics[docInfo.DocGuid];
                                    docStatistics.CalculatePenaltyPoints(new Dictionary<string, int>());
                                    docStatistics.CalculatePassFailCriteria();
                                    saveSummary(xmlWriter, fileLevelLQAStatistics[docInfo.DocGuid].ModelGuid,
                                                    fileLevelLQAStatistics[docInfo.DocGuid].LQAModelName, false, fileLevelLQAStatistics[docInfo.DocGuid].FileName, docStatistics);

                                    xmlWriter.WriteEndElement();
                                    xmlWriter.WriteEndElement();
                                }
                            }
                        }
                        paths.Add(docInfo.DocGuid, newFilepath);
                    }
                }
            }

            //Save the documents without LQA model
            foreach (var docInfoWOutLQAModel in DocumentsWithoutLQAModel)
            {
                // Files for documents without a model use the header name instead of the document
                // name plus caption, and contain only the document log, with no summary.
                if (forceSaveIfNoError || !docInfoWOutLQAModel.IsDocumentErrorFree())
                {
                    string currExtDate = LQAExportRejectedSegmentsResultHandler.GetCurrentExtendedDate();
                    string filenameOnly = currExtDate + "-" + docInfoWOutLQAModel.GetHeaderName() + ".xml";
                    string newFilepathWOutLQAModel = Path.Combine(baseFilePath, filenameOnly);
                    using (FileStream fs = new FileStream(newFilepathWOutLQAModel, FileMode.Create))
                    {
                        using (StreamWriter swriter = new StreamWriter(fs))
                        {
                            using (XmlTextWriter xmlWriter = new XmlTextWriter(swriter))
                            {
                                xmlWriter.Formatting = Formatting.Indented;
                                xmlWriter.Indentation = 4;
                                xmlWriter.WriteStartDocument();
                                xmlWriter.WriteStartElement("GlobalLQADocInfos");
                                xmlWriter.WriteStartElement("GlobalLQADocInfo");
                                docInfoWOutLQAModel.Save(xmlWriter);
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteEndElement();
                            }
                        }
                    }
                    paths.Add(docInfoWOutLQAModel.DocGuid, newFilepathWOutLQAModel);
                }
            }

            return paths;
        }

        /// <summary>
        /// Only the SeparateFiles and AllToOneFile modes produce files; any other mode returns an
        /// empty dictionary.
        /// </summary>
        internal Dictionary<Guid, string> SaveExcel(string basePath, LQAExportRejectedSegmentsOptions options)
        {
            AsposeLicenseInit.AssureCellsLicenseSet();
            string exportPathFirstPart = LQAExportRejectedSegmentsResultHandler.GetCurrentExtendedDate();
            string exportPathLastPart = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LQAErrors.FilenameCaption");

            if (options.ActualExportMode == ExportReportMode.SeparateFiles)
            {
                return saveCurrentContentToSeparateExcelFiles(basePath, exportPathFirstPart, exportPathLastPart);
            }

            if (options.ActualExportMode == ExportReportMode.AllToOneFile)
            {
                return saveCurrentContentToOneFile(basePath, exportPathFirstPart, exportPathLastPart);
            }

            return new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Sheet order matches the name list built below: model documents with rejected segments,
        /// then the statistics sheet, then the empty-documents and no-model summary sheets, then
        /// no-model documents with rejected segments.
        /// </summary>
        private Dictionary<Guid, string> saveCurrentContentToOneFile(string basePath, string exportPathFirstPart, string exportPathLastPart)
        {
            var workbook = new Workbook();
            int wsidx = 0;

            // The names are collected in the same order the sheets are created, so wsidx can index
            // the de-duplicated list directly; the two summary sheets take resource names and have
            // no slot.
            List<string> worksheetNames = new List<string>();
            foreach (var docInfos in LqaDocInfosWithTheSameLQAModel)
            {
                for (int i = 0; i < docInfos.Value.Count; i++)
                {
                    if (docInfos.Value[i].GetOfRejectedSegmentCount() > 0){
                        worksheetNames.Add(docInfos.Value[i].DocName);
                    }
                }
            }
            worksheetNames.Add(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExcelExport.LQAStatisticsWS"));
            foreach (var item in DocumentsWithoutLQAModel)
            {
                if (item.GetOfRejectedSegmentCount() > 0)
                {
                    worksheetNames.Add(item.DocName);
                }
            }
            List<string> workSheetNamesNonClashing = getNonClashingWorksheetNames(worksheetNames);
            foreach (var docInfos in LqaDocInfosWithTheSameLQAModel)
            {
                Worksheet wsForDoc = null;
                for (int i = 0; i < docInfos.Value.Count; i++)
                {
                    if (docInfos.Value[i].GetOfRejectedSegmentCount() > 0)
                    {
                        // A new Workbook already contains one worksheet, so the first document
                        // reuses it and later documents add new ones.
                        if (wsidx == 0)
                        {
                            wsForDoc = workbook.Worksheets[wsidx];
                        }
                        else
                        {
                            workbook.Worksheets.Add();
                            wsForDoc = workbook.Worksheets[wsidx];
                        }
                        wsForDoc.Name = workSheetNamesNonClashing[wsidx];
                        wsidx++;

                        docInfos.Value[i].SaveToExcel(workbook, wsForDoc);
                    }
                }
            }
            // At this point wsidx equals the number of document sheets written, which is the slot
            // holding the statistics sheet name.
            saveStatisticsToWorksheet(workbook, workSheetNamesNonClashing[wsidx]);

            if (emptyDocuments.Count() > 0)
            {
                saveTheEmptyDocuments(workbook);
            }

            if (DocumentsWithoutLQAModel.Count() > 0)
            {
                saveDocumentsWithoutLQAModel(workbook);

                foreach (var item in DocumentsWithoutLQAModel)
                {
                    if (item.GetOfRejectedSegmentCount() > 0)
                    {
                        int newWsIdx = workbook.Worksheets.Add();
                        Worksheet worksheet = workbook.Worksheets[newWsIdx];
                        // wsidx is incremented before the lookup because its current slot holds
                        // the statistics sheet name.
                        wsidx++;
                        worksheet.Name = workSheetNamesNonClashing[wsidx];
                        item.SaveToExcel(workbook, worksheet);
                    }
                }
            }

            string projectName = "";
            projectName = ProjectName;
            string pathToSaveExcel = Path.Combine(basePath, exportPathFirstPart + "-" + projectName + "-" + exportPathLastPart + ".xlsx");
            workbook.Save(pathToSaveExcel);

            // One combined workbook is reported under Guid.Empty instead of a document GUID.
            return new Dictionary<Guid, string> { { Guid.Empty, pathToSaveExcel } };
        }

        /// <summary>
        /// Excel allows sheet names of at most 31 characters. A name that is longer, or that
        /// repeats an earlier one ignoring case, is cut to 26 characters and given "_" plus a
        /// four-digit counter, which yields at most 31 characters. For example, a second "Report"
        /// becomes "Report_0001". The other names keep their positions.
        /// </summary>
        private List<string> getNonClashingWorksheetNames(List<string> originalNames)
        {
            List<string> workSheetNamesNonClashing = new List<string>();
            Dictionary<int, string> currDictOriginalNames = new Dictionary<int, string>();
            HashSet<int> uniqeIndexes = new HashSet<int>();
            HashSet<string> uniqueNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            //Find those indexes where the name is clashing
            for (int i = 0; i < originalNames.Count; i++)
            {
                currDictOriginalNames.Add(i, originalNames[i]);
                if (originalNames[i].Length > 31)
                {
                    uniqeIndexes.Add(i);
                    continue;
                }
                // Names longer than 31 characters are never added here, so only valid names act as
                // taken when candidates are checked.
                if (!uniqueNames.Contains(originalNames[i]))
                {
                    uniqueNames.Add(originalNames[i]);
                }
                else
                {
                    uniqeIndexes.Add(i);
                }
            }

            //Solve the problem by giving a new name to the currently used doc
            if (uniqeIndexes.Count > 0)
            {
                foreach (var currUniqeIdx in uniqeIndexes)
                {
                    string currentNewName = "";
                    if (originalNames[currUniqeIdx].Length > 26)
                    {
                        currentNewName = originalNames[currUniqeIdx].Substring(0, 26);
                    }
                    else
                    {
                        currentNewName = originalNames[currUniqeIdx];
                    }
                    int postFixCounter = 1;
                    string candidateNewName = currentNewName + "_" + postFixCounter.ToString("D4");
                    // Because every valid original name and every new name is in uniqueNames, a
                    // candidate never repeats a name already in the list; when counter 9999 is
                    // also taken, the loop ends at 10000 and the export fails.
                    while (postFixCounter < 10000 && uniqueNames.Contains(candidateNewName))
                    {
                        postFixCounter++;
                        candidateNewName = currentNewName + "_" + postFixCounter.ToString("D4");
                    }
                    if (postFixCounter == 10000)
                    {
                        throw new ApplicationException("Too many documents with the same name in the selected scope");
                    }
                    currDictOriginalNames[currUniqeIdx] = candidateNewName;
                    uniqueNames.Add(candidateNewName);
                }
            }

            //Create the return list
            for (int i = 0; i < originalNames.Count; i++)
            {
                workSheetNamesNonClashing.Add(currDictOriginalNames[i]);
            }


            return workSheetNamesNonClashing;
        }

        /// <summary>
        /// Each document with rejected segments gets its own workbook and file, with a statistics
        /// sheet that lists every model summary, not only this document's; documents without
        /// rejected segments produce no file.
        /// </summary>
        private Dictionary<Guid, string> saveCurrentContentToSeparateExcelFiles(string basePath, string exportPathFirstPart, string exportPathLastPart)
        {
            Dictionary<Guid, string> paths = new Dictionary<Guid, string>();


            foreach (var docInfos in LqaDocInfosWithTheSameLQAModel)
            {
                foreach (var currIndividDoc in docInfos.Value)
                {
                    if (currIndividDoc.GetOfRejectedSegmentCount() > 0)
                    {
                        var workbook = new Workbook();

                        var worksheet = workbook.Worksheets[0];
                        // Every workbook holds only one document, so a fixed resource name for the
                        // sheet cannot clash.
                        worksheet.Name = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExcelExport.RejectedSegmentsWS");
                        currIndividDoc.SaveToExcel(workbook, worksheet);

                        string statWSName = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExcelExport.LQAStatisticsWS");
                        saveStatisticsToWorksheet(workbook, statWSName);

                        string fullPathName = Path.Combine(basePath, exportPathFirstPart + "-" + currIndividDoc.DocName + "-" + exportPathLastPart) + ".xlsx";
                        workbook.Save(fullPathName);
                        paths.Add(currIndividDoc.DocGuid, fullPathName);
                    }
                }
            }

            foreach (var individDoc in DocumentsWithoutLQAModel)
            {
                if (individDoc.GetOfRejectedSegmentCount() > 0)
                {
                    var workbook = new Workbook();

                    var worksheet = workbook.Worksheets[0];
                    worksheet.Name = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExcelExport.RejectedSegmentsWS");
                    individDoc.SaveToExcel(workbook, worksheet);

                    string fullPathName2 = Path.Combine(basePath, exportPathFirstPart + "-" + individDoc.DocName + "-" + exportPathLastPart) + ".xlsx";
                    workbook.Save(fullPathName2);
                    paths.Add(individDoc.DocGuid, fullPathName2);
                }
            }

            return paths;
        }

        /// <summary>
        /// Each summary starts at the row returned by the previous one, with two blank rows between
        /// them; the last argument tells SaveForExcel whether the model has exactly one document.
        /// </summary>
        private void saveStatisticsToWorksheet(Workbook workbook, string statWSName)
        {
            int currPos = 0;

            int wsIdx = workbook.Worksheets.Add();
            var workSheet = workbook.Worksheets[wsIdx];
            workSheet.Name = statWSName;
            foreach (var summaryItem in Summaries)
            {
                // This lookup requires a document list for every summary key, which AddNewElement
                // provides.
                string docNames = getDocNamesForLQAModels(summaryItem.Key);
                currPos = summaryItem.Value.SaveForExcel(workbook, workSheet, currPos, docNames, LqaDocInfosWithTheSameLQAModel[summaryItem.Key].Count == 1);
                currPos += 2;
            }

            // Add label about incorrect calculation
            workSheet.Cells[workSheet.Cells.LastCell == null ? 0 : workSheet.Cells.LastCell.Row + 2, 0].Value = RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelIncorrectCalculationNote");
        }

        /// <summary>
        /// Row 0 holds a bold label and each following row an empty document's header name in
        /// italics.
        /// </summary>
        private void saveTheEmptyDocuments(Workbook wb)
        {
            int wsIdx = wb.Worksheets.Add();
            var workSheet = wb.Worksheets[wsIdx];
            workSheet.Name = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExcelExport.EmptyDocumentsWS");
            workSheet.Cells[0, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNoSegments"));
            workSheet.Cells.StandardHeightPixels = (int)20;
            //set style
            var normalStyle = wb.CreateStyle();
            normalStyle.Font.Name = "Calibri";
            normalStyle.Font.Size = 11;
            normalStyle.Font.IsBold = true;
            workSheet.Cells[0, 0].SetStyle(normalStyle);

            var additionalInfoStyle = wb.CreateStyle();
            additionalInfoStyle.Font.Name = "Calibri";
            additionalInfoStyle.Font.Size = 11;
            additionalInfoStyle.Font.IsItalic = true;
            for (int i = 0; i < emptyDocuments.Count(); i++)
            {
                workSheet.Cells[i + 1, 0].PutValue(emptyDocuments[i].HeaderName);
                workSheet.Cells[i + 1, 0].SetStyle(additionalInfoStyle);
            }

            workSheet.AutoFitColumn(0);
        }

        /// <summary>
        /// Row 0 is a bold label, row 1 holds bold column headers, and from row 2 on each document
        /// without a model gets its name and rejected-segment count.
        /// </summary>
        private void saveDocumentsWithoutLQAModel(Workbook wb)
        {
            int wsIdx = wb.Worksheets.Add();
            var workSheet = wb.Worksheets[wsIdx];
            workSheet.Name = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.ExcelExport.DocsWithoutLQAModelWS");
            workSheet.Cells.StandardHeightPixels = (int)20;
            workSheet.Cells[0, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNoLQAModel"));
            //set style
            var normalStyle = wb.CreateStyle();
            normalStyle.Font.Name = "Calibri";
            normalStyle.Font.Size = 11;
            normalStyle.Font.IsBold = true;
            workSheet.Cells[0, 0].SetStyle(normalStyle);

            var additionalInfoStyle = wb.CreateStyle();
            additionalInfoStyle.Font.Name = "Calibri";
            additionalInfoStyle.Font.Size = 11;
            additionalInfoStyle.Font.IsItalic = true;

            workSheet.Cells[1, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelHeaderDocNames"));
            workSheet.Cells[1, 1].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelNrOfRejectedSegments"));
            workSheet.Cells[1, 0].SetStyle(normalStyle);
            workSheet.Cells[1, 1].SetStyle(normalStyle);

            for (int i = 0; i < DocumentsWithoutLQAModel.Count(); i++)
            {
                workSheet.Cells[i + 2, 0].PutValue(DocumentsWithoutLQAModel[i].DocName);
                workSheet.Cells[i + 2, 1].PutValue(DocumentsWithoutLQAModel[i].GetOfRejectedSegmentCount());
                workSheet.Cells[i + 2, 0].SetStyle(additionalInfoStyle);
                workSheet.Cells[i + 2, 1].SetStyle(additionalInfoStyle);
            }

            workSheet.AutoFitColumns();
        }

        /// <summary>
        /// The write order here must exactly match the read order in the ByteBuffer constructor,
        /// because fields are read back by position.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, true, false);
            if (this.SeparateFiles)
            {
                compactSerializationHelper.SetFlag(1);
            }
            compactSerializationHelper.SaveFlags();

            buf.WriteString(ToplevelHeader);
            buf.WriteString(ProjectName);


            buf.WriteCompactNumber(lqaDocInfosWithTheSameLQAModel.Count());
            foreach (var elem in lqaDocInfosWithTheSameLQAModel)
            {
                buf.WriteGUID(elem.Key);
                buf.WriteCompactNumber(elem.Value.Count());
                for (int i = 0; i < elem.Value.Count(); i++)
                {
                    elem.Value[i].CompactSave(buf);
                }
            }

            buf.WriteCompactNumber(summaries.Count());
            foreach (var elem in summaries)
            {
                buf.WriteGUID(elem.Key);
                elem.Value.CompactSave(buf);
            }

            buf.WriteCompactNumber(LqaModels.Count());
            foreach (var elem in LqaModels)
            {
                buf.WriteGUID(elem.Key);
                elem.Value.CompactSave(buf);
            }

            buf.WriteCompactNumber(fileLevelLQAStatistics.Count());
            foreach (var elem in fileLevelLQAStatistics)
            {
                buf.WriteGUID(elem.Key);
                elem.Value.CompactSave(buf);
            }

            // Only header names are written here; the full empty-document objects follow in the
            // skip region at the end, where readers that cannot use them can pass over them.
            buf.WriteCompactNumber(emptyDocuments.Count());
            foreach (var item in emptyDocuments)
            {
                buf.WriteString(item.HeaderName);
            }

            buf.WriteCompactNumber(documentsWithoutLQAModel.Count());
            foreach (var elem in documentsWithoutLQAModel)
            {
                elem.CompactSave(buf);  
            }

            // The skip region is written last so that everything before it can still be read in
            // order when it is passed over.
            compactSerializationHelper.StartSkipBytesRegion();
            foreach (var item in emptyDocuments)
            {
                item.CompactSave(buf);
            }
            compactSerializationHelper.EndSkipBytesRegion();
        }

        /// <summary>
        /// Rebuilds every collection in the order CompactSave wrote them; flag 1 restores
        /// SeparateFiles.
        /// </summary>
        public GlobalLQADocInfo(ByteBuffer buf)
        {
            CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
            if (compactSerializationHelper.IsFlagSet(1))
            {
                this.SeparateFiles = true;
            }
            ToplevelHeader = buf.ReadString();
            ProjectName = buf.ReadString();
            int lqaDocInfosWithTheSameLQAModelCount = buf.ReadCompactNumber();
            this.lqaDocInfosWithTheSameLQAModel = new Dictionary<Guid, List<IndividualLQADocInfo>>();
            for (int i = 0; i < lqaDocInfosWithTheSameLQAModelCount; i++)
            {
                Guid currGuid = buf.ReadGUID();
                int indDocInfoCount = buf.ReadCompactNumber();
                List<IndividualLQADocInfo> localListOfIndDocInfo = new List<IndividualLQADocInfo>();
                for (int j = 0; j < indDocInfoCount; j++)
                {
                    IndividualLQADocInfo indDocInfo = new IndividualLQADocInfo(buf);
                    localListOfIndDocInfo.Add(indDocInfo);
                }

                lqaDocInfosWithTheSameLQAModel.Add(currGuid, localListOfIndDocInfo);
            }

            int summariesCount = buf.ReadCompactNumber();
            this.summaries = new Dictionary<Guid, LQACountInfoPerDocument>();
            for (int i = 0; i < summariesCount; i++)
            {
                Guid currGuid = buf.ReadGUID();
                LQACountInfoPerDocument lqaCount = new LQACountInfoPerDocument(buf);
                summaries.Add(currGuid, lqaCount);
            }

            int lqaModelsCount = buf.ReadCompactNumber();
            this.LqaModels = new Dictionary<Guid, LQAModel>();
            for (int i = 0; i < lqaModelsCount; i++)
            {
                Guid currGuid = buf.ReadGUID();
                LQAModel lQAModel = new LQAModel(buf);
                LqaModels.Add(currGuid, lQAModel);

            }

            int fileLevelLQAStatisticsCount = buf.ReadCompactNumber();
            this.fileLevelLQAStatistics = new Dictionary<Guid, LQACountInfoPerDocument>();
            for (int i = 0; i < fileLevelLQAStatisticsCount; i++)
            {
                Guid currGuid = buf.ReadGUID();
                LQACountInfoPerDocument lqaCount = new LQACountInfoPerDocument(buf);
                fileLevelLQAStatistics.Add(currGuid, lqaCount);
            }


            // The header names are read and dropped only to advance the buffer; the full entries
            // are read from the skip region below.
            int emptyDocumentsCount = buf.ReadCompactNumber();
            for (int i = 0; i < emptyDocumentsCount; i++)
            {
                buf.ReadString();
            }

            int documentsWithoutLQAModelCount = buf.ReadCompactNumber();
            this.documentsWithoutLQAModel = new List<IndividualLQADocInfo>();
            for (int i = 0; i < documentsWithoutLQAModelCount; i++)
            {
                documentsWithoutLQAModel.Add(new IndividualLQADocInfo(buf));
            }

            emptyDocuments = new List<LqaEmptyDocInfo>();
            // The full empty-document entries are read only when the helper reports a skip region,
            // otherwise the list stays empty; reading then jumps to the end of the region, passing
            // over any remaining bytes in it.
            if (compactSerializationHelper.GetSkipBytes())
            {
                for (int i = 0; i < emptyDocumentsCount; i++)
                {
                    emptyDocuments.Add(new LqaEmptyDocInfo(buf));
                }
                compactSerializationHelper.SkipToEndOfSkipRegion();
            }
        }
    }
}
