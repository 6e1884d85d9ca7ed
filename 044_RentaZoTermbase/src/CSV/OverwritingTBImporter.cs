/*
 * Imports parsed CSV termbase entries by overwriting matching stored entries instead of skipping
 * them. importEntry looks up the stored entry by the CSV ID. With no ID (-1) or no match, it adds
 * the CSV entry as new; otherwise mergeEntries copies CSV values onto the stored entry, which is
 * then saved through the import handler. The merge descends from entry to language to term,
 * applying mergeMetas at each level. Fields gated by MappingAllowsImportMeta are copied only when
 * the parser's column mapping allows that meta at that level.
 */
namespace RentaZo.Termbase.CSV
{
    using Common;
    using Common.Server.CsvImport;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class OverwritingTBImporter : DummyTBImporter
    {
        public OverwritingTBImporter(ITBParser parser, TBImportReport report, ITBImportHandler importHandler)
          : base(parser, report, importHandler)
        {
        }

        protected override void importEntry(TBEntry csvEntry)
        {
            // A repeated ID is only logged as a warning; the entry is still imported below.
            if (usedEntryIds.Contains(csvEntry.ID))
                report.CollectLogEntry(TBImportErrorCode.DuplicatedEntryId, "EntryID", csvEntry.ID.ToString(), TBImportLogLevel.Warning);

            TBEntry entryInTB = null;
            // An ID of -1 marks a CSV entry without an ID, so the lookup is skipped and the entry
            // is added as new.
            if (csvEntry.ID != -1)
                entryInTB = importHandler.GetEntry(csvEntry.ID, importHandler.UserName, false);
            if (entryInTB == null)
            {
                importHandler.AddEntry(csvEntry);
            }
            else
            {
                // Merging into the stored object rather than replacing it keeps stored data the
                // CSV lacks, such as languages or trailing terms absent from the file.
                mergeEntries(entryInTB, csvEntry);
                importHandler.SetEntry(entryInTB);
            }
        }

        private void mergeEntries(TBEntry targetEntry, TBEntry sourceEntry)
        {
            if (tbParser.MappingAllowsImportMeta("Client", TBMetaLevel.Entry))
                targetEntry.ClientID = sourceEntry.ClientID;
            if (tbParser.MappingAllowsImportMeta("Project", TBMetaLevel.Entry))
                targetEntry.ProjectID = sourceEntry.ProjectID;
            if (!string.IsNullOrEmpty(sourceEntry.Creator))
                targetEntry.Creator = sourceEntry.Creator;
            if (!string.IsNullOrEmpty(sourceEntry.Modifier))
                targetEntry.Modifier = sourceEntry.Modifier;

            // Dates are copied unconditionally, unlike creator and modifier, which keep their
            // stored values when the CSV ones are empty.
            targetEntry.Created = sourceEntry.Created;
            targetEntry.LastModified = sourceEntry.LastModified;

            if (tbParser.MappingAllowsImportMeta("Note", TBMetaLevel.Entry))
                targetEntry.Note = sourceEntry.Note;
            if (tbParser.MappingAllowsImportMeta("Domain", TBMetaLevel.Entry))
                targetEntry.Domain = sourceEntry.Domain;
            if (tbParser.MappingAllowsImportMeta("Subject", TBMetaLevel.Entry))
                targetEntry.Subject = sourceEntry.Subject;

            if (sourceEntry.Image != null)
                targetEntry.Image = sourceEntry.Image;
            if (tbParser.MappingAllowsImportMeta("ImageCaption", TBMetaLevel.Entry))
                targetEntry.ImageCaption = sourceEntry.ImageCaption;

            mergeMetas(targetEntry.CustomMetas.MetaInfos, sourceEntry.CustomMetas.MetaInfos);

            foreach (TBItem csvLangItem in sourceEntry.Languages)
            {
                TBItem terminLangItem = null;
                // A language matches only when exactly one stored language has the key; zero or
                // several matches make a new language item instead.
                if (targetEntry.Languages.WhereLanguage(l => l.Key == csvLangItem.Language).ToList() is var list && list.Count == 1)
                    terminLangItem = list[0].Value;
                if (terminLangItem != null)
                {
                    mergeLangItems(terminLangItem, csvLangItem);
                }
                else
                {
                    TBItem newTargetLangItem = new TBItem(csvLangItem.Language);
                    targetEntry.Languages.Add(newTargetLangItem);
                    mergeLangItems(newTargetLangItem, csvLangItem);
                }
            }
        }

        private void mergeLangItems(TBItem targetLangItem, TBItem sourceLangItem)
        {
            if (tbParser.MappingAllowsImportMeta("Definition", TBMetaLevel.Language))
                targetLangItem.Definition = sourceLangItem.Definition;

            mergeMetas(targetLangItem.CustomMetas.MetaInfos, sourceLangItem.CustomMetas.MetaInfos);

            // Terms are paired by position, not by text. With 2 stored and 3 CSV terms, indexes 0
            // and 1 are merged and index 2 is appended as a new term; stored terms beyond the CSV
            // count are left untouched.
            int commonTermCount = Math.Min(targetLangItem.Terms.Count, sourceLangItem.Terms.Count);
            for (int i = 0; i < commonTermCount; i++)
            {
                TBTerm terminTerm = targetLangItem.Terms[i];
                TBTerm csvTerm = sourceLangItem.Terms[i];
                mergeTerms(terminTerm, csvTerm);
            }

            if (sourceLangItem.Terms.Count > commonTermCount)
            {
                for (int i = commonTermCount; i < sourceLangItem.Terms.Count; i++)
                {
                    TBTerm csvTerm = sourceLangItem.Terms[i];
                    TBTerm newTerminTerm = new TBTerm();
                    targetLangItem.Terms.Add(newTerminTerm);
                    mergeTerms(newTerminTerm, csvTerm);
                }
            }
        }

        private void mergeTerms(TBTerm targetTerm, TBTerm sourceTerm)
        {
            targetTerm.CaseSense = sourceTerm.CaseSense;

            if (tbParser.MappingAllowsImportMeta("Example", TBMetaLevel.Term))
                targetTerm.Example = sourceTerm.Example;
            if (tbParser.MappingAllowsImportMeta("GrammarGender", TBMetaLevel.Term))
                targetTerm.GrammarGender = sourceTerm.GrammarGender;
            if (tbParser.MappingAllowsImportMeta("GrammarNumber", TBMetaLevel.Term))
                targetTerm.GrammarNumber = sourceTerm.GrammarNumber;
            if (tbParser.MappingAllowsImportMeta("GrammarPartOfSpeech", TBMetaLevel.Term))
                targetTerm.GrammarPartOfSpeech = sourceTerm.GrammarPartOfSpeech;

            targetTerm.IsForbidden = sourceTerm.IsForbidden;
            targetTerm.PartialMatch = sourceTerm.PartialMatch;
            // Stored boundaries survive only when the CSV has none and the wildcard text is
            // unchanged; otherwise the CSV value, null included, replaces them.
            if (sourceTerm.PrefixBoundaries != null || sourceTerm.WildText != targetTerm.WildText)
                targetTerm.PrefixBoundaries = sourceTerm.PrefixBoundaries;

            // Empty CSV text leaves the stored term text in place.
            if (!string.IsNullOrEmpty(sourceTerm.Text))
                targetTerm.Text = sourceTerm.Text;

            mergeMetas(targetTerm.CustomMetas.MetaInfos, sourceTerm.CustomMetas.MetaInfos);
        }

        private void mergeMetas(List<TBMetaInfo> targetMetas, List<TBMetaInfo> sourceMetas)
        {
            // Replacement works per meta name. Every stored meta whose name appears in the CSV is
            // removed and all CSV values of that name are added. Multi-valued metas are therefore
            // swapped as a group, while metas named only in the target survive.
            foreach (IGrouping<string, TBMetaInfo> srcMetaGroup in sourceMetas.GroupBy<TBMetaInfo, string>(m => m.Name))
            {
                targetMetas.RemoveAll(m => m.Name == srcMetaGroup.Key);
                targetMetas.AddRange(srcMetaGroup);
            }
        }
    }
}
