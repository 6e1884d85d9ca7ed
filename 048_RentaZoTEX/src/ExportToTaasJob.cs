/*
 * Exports the accepted candidates of a TEX document to TaaS with one add call per candidate. Each
 * call carries a map from language code to that language's terms. The source language is checked
 * first, and the whole job ends with a warning if TaaS lacks it. Target languages that TaaS lacks
 * are left out of every candidate, with one warning per language. Each call is awaited before the
 * next one starts, so progress counts finished candidates.
 */
namespace RentaZo.TEX;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TEX.Data;
using RentaZo.Termbase.TBAddin;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Languages;

internal class ExportToTaasJob: SimpleClientJobBase
{
    private readonly TEXDocument texData;
    /// <summary>
    /// Language codes reported by TaaS, fetched on the first check and reused for the rest of the
    /// job.
    /// </summary>
    private string[] taasLangCodes;


    public ExportToTaasJob(TEXDocument texData)
    {
        this.texData = texData;
    }
    public override void DoJob()
    {
        // Only accepted candidates are sent, and their count sets both progress maxima, so a
        // document with none ends at once with zero progress.
        List<Candidate> candidatesToAddToTaas = texData.Data.Candidates.Where(c => c.Status == CandidateStatus.Accepted).ToList();
        string srcLang = texData.Data.ExtractionOptions.ExtractionSourceLanguagePair.Source.MajorLang;

        if (!isLangSupportedInTaas(srcLang))
        {
            jobInfo.LogWarningLocalized(ExceptionMessageSources.Unknown, "TEX.ExportToTaas.SourceLangNotSupported", srcLang);
            return;
        }

        List<string> listOfTaasUnsupportedTargetLangs = new List<string>(); // to generate warn only once

        jobInfo.MaxGlobalProgress = jobInfo.MaxProgress = candidatesToAddToTaas.Count;
        jobInfo.CurrentGlobalProgress = jobInfo.CurrentProgress = 0;


        foreach (Candidate candidate in candidatesToAddToTaas)
        {
            Dictionary<string, string[]> langsWithTerms = new Dictionary<string, string[]>();

            // Each language's terms are rendered by AsString with that language's own code, first
            // for the source key and then for each supported target key.
            langsWithTerms[srcLang] = candidate.SourceTerms.Select(t => t.AsString(srcLang)).ToArray();

            foreach (string trgLang in candidate.GetTargetLanguages())
            {
                if (!isLangSupportedInTaas(trgLang))
                {
                    if (!listOfTaasUnsupportedTargetLangs.Contains(trgLang))
                    {
                        listOfTaasUnsupportedTargetLangs.Add(trgLang);
                        jobInfo.LogWarningLocalized(ExceptionMessageSources.Unknown, "TEX.ExportToTaas.TargetLangNotSupported", trgLang);
                    }
                    continue;
                }

                langsWithTerms[trgLang] = candidate.GetTarget(trgLang).Select(t => t.AsString(trgLang)).ToArray();
            }

            // Blocking on the returned task keeps the candidates in order and lets a failure stop
            // the loop before the next candidate is sent.
            var task = RentaZo.Termbase.TBAddin.TBAddinManager.Instance.AddTermToTaas(langsWithTerms, true);

            try
            {
                task.Wait();
            }
            catch (AggregateException ex)
            {
                // Wait wraps failures in an AggregateException, so every inner exception is
                // logged. The job then returns, which leaves later candidates unsent and progress
                // at the count already reached.
                foreach (Exception innerEx in ex.InnerExceptions)
                {
                    jobInfo.LogError(innerEx.ToString());
                }
                return;
            }
            stepProgress();
        }
    }

    private void stepProgress()
    {
        jobInfo.CurrentProgress++;
        jobInfo.CurrentGlobalProgress++;
    }

    /// <summary>
    /// Converts the three-letter code to two letters and matches it against the TaaS list ignoring
    /// case; for example, a two-letter form "de" matches a listed "DE".
    /// </summary>
    private bool isLangSupportedInTaas(string langCode)
    {
        if (taasLangCodes == null)
        {
            taasLangCodes = TBAddinManager.Instance.GetTaasLanguages();
        }

        string langCode2Letter = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(langCode);

        return taasLangCodes.Any(lc => lc.Equals(langCode2Letter, StringComparison.InvariantCultureIgnoreCase));
    }

}
