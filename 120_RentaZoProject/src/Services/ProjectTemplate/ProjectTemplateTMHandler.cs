/*
 * Works out which translation memories a project template can offer for each target language and
 * which of them the template already selects. Actualize is the entry point: when the
 * reverse-lookup flag or the project languages differ from the last call, it merges the template's
 * own TMs with TM descriptions from the server, or from the local registry when no server URL is
 * set. It groups them by assignment language and rebuilds the candidate list that
 * OnSelectionChanged later searches. The handler keeps snapshot fields of the last flag and
 * languages, and Actualize must run before OnSelectionChanged. It also exposes metadata-match
 * settings, TM options and placeholder resolution for the template's meta fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Controls;
using RentaZo.Common.ResFx;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using RentaZo.Project.Services.ProjectTemplate.Comparers;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.Services.ProjectTemplate
{
    public class ProjectTemplateTMHandler
    {
        /// <summary>
        /// Template being edited; Actualize writes its IncludeReverseTMs flag and a deduplicated
        /// AdditionalTMs list back into it.
        /// </summary>
        private ProjectTemplateData projectTemplate;
        /// <summary>
        /// A null or empty value makes GetTMInfoDictionary read the local registry. Otherwise, any
        /// TM whose Url equals this value is passed on with a null Url, so only TMs from other
        /// addresses carry one.
        /// </summary>
        private readonly string serverUrl;
        /// <summary>
        /// Null until the first Actualize. Because Actualize sets IncludeReverseTMs from a bool
        /// just before its check, that first check compares null with a value and returns true, so
        /// the still-null target list is never read.
        /// </summary>
        private bool? lastValueOfIncludeReverseLookupTMs;
        private List<string> lastUsedTargetLangCodes;
        /// <summary>
        /// Candidate TMs, one entry per TM and assignment language. It is rebuilt only when
        /// Actualize finds a change and stays null before the first Actualize, which
        /// OnSelectionChanged relies on having run.
        /// </summary>
        private List<TemplateTMResourceInfo> selectableTMs;
        private string lastUsedSourceLangCode;

        public ProjectTemplateTMHandler(ProjectTemplateData projectTemplate, string serverUrl)
        {
            this.projectTemplate = projectTemplate;
            this.serverUrl = serverUrl;
        }

        /// <summary>
        /// Applies a tick or untick from the selector to the AdditionalTMs of the ProjectTMs
        /// carried in the selection data, using the entries ToSelectableTMs built for the language
        /// the user clicked under.
        /// </summary>
        public void OnSelectionChanged(TranslationMemorySelectionData tmSelectionData, string assignmentLanguage)
        {
            if (tmSelectionData.IsSelected)
            {
                // Both id and assignment language must match, because the same TM can be listed
                // under several target languages. When nothing matches, the selection is ignored.
                TemplateTMResourceInfo tmToAdd = selectableTMs
                    .Find(tm => tm.ResourceId == tmSelectionData.ResourceId && tm.AssignmentLanguage == assignmentLanguage);

                // Keeps a single entry per id and language when the same tick is reported twice.
                if (tmToAdd != null
                    && !tmSelectionData.ProjectTMs.AdditionalTMs
                        .Exists(tm => tm.ResourceId == tmToAdd.ResourceId && tm.AssignmentLanguage == tmToAdd.AssignmentLanguage))
                {
                    tmSelectionData.ProjectTMs.AdditionalTMs.Add(tmToAdd);
                }
            }
            else
            {
                // Removes every entry for that id and language, while the same TM stays selected
                // under other languages.
                tmSelectionData.ProjectTMs.AdditionalTMs
                    .RemoveAll(tm => tm.ResourceId == tmSelectionData.ResourceId && tm.AssignmentLanguage == assignmentLanguage);
            }
        }

        /// <summary>
        /// Always refreshes metadata settings and TM options. It rebuilds TM content only when
        /// IsContentUpdateNeeded reports a change, and IsResourceUpdated tells the caller whether
        /// ContentInfo was filled.
        /// </summary>
        public ProjectTemplateDataBag Actualize(bool includeReverseTMs)
        {
            // Written before the check so that IsContentUpdateNeeded compares the requested flag
            // with the previous snapshot.
            projectTemplate.ProjectTMs.IncludeReverseTMs = includeReverseTMs;
            var projectTemplateDataBag = new ProjectTemplateDataBag();
            if (IsContentUpdateNeeded())
            {
                // Deduplicated first so that GetTemplateTMsByLang and the preselected ids work
                // from one entry per distinct TM, as judged by the comparer.
                projectTemplate.ProjectTMs.AdditionalTMs = projectTemplate.ProjectTMs.AdditionalTMs
                    .Distinct(new TemplateTMResourceInfoDistinctValueEqualityComparer())
                    .ToList();

                // The order matters here. The template's own TMs give the preselected ids, the
                // fetched infos give the offerable TMs, and the merged result keeps template
                // entries ahead of fetched ones for the same language.
                var templateTMsByLang = GetTemplateTMsByLang();
                var selectedTMsByLang = ToGuidsByLang(templateTMsByLang);
                var tmInfoDictionary = GetTMInfoDictionary(includeReverseTMs);
                var tmsFromTMInfos = ToResourceInfoDictionary(tmInfoDictionary, includeReverseTMs);
                var resourcesByLang = MergeTMSources(templateTMsByLang, tmsFromTMInfos);
                // Rebuilt from the same infos as the displayed list, so OnSelectionChanged can
                // find what the user sees under each language.
                selectableTMs = ToSelectableTMs(tmInfoDictionary, includeReverseTMs);
                projectTemplateDataBag.ContentInfo = ToContentInfo(resourcesByLang, selectedTMsByLang);
                projectTemplateDataBag.IsResourceUpdated = true;
            }
            else
            {
                projectTemplateDataBag.IsResourceUpdated = false;
            }

            projectTemplateDataBag.TemplateMetaDataSettings = GetMetaData();
            projectTemplateDataBag.TMOptions = GetTMOptions();
            // The snapshot is taken after building, so the next call rebuilds only if the flag,
            // the source language or the set of targets differs from these values.
            lastValueOfIncludeReverseLookupTMs = projectTemplate.ProjectTMs.IncludeReverseTMs;
            lastUsedTargetLangCodes = projectTemplate.ProjectLanguages.TargetLanguages;
            lastUsedSourceLangCode = projectTemplate.ProjectLanguages.SourceLanguage;
            return projectTemplateDataBag;
        }

        /// <summary>
        /// Target languages are compared by count plus membership, so order is ignored. Going from
        /// [de-DE, fr-FR] to [fr-FR, de-DE] needs no update, while going from [de-DE] to [de-DE,
        /// fr-FR] fails the count test and forces one.
        /// </summary>
        public bool IsContentUpdateNeeded()
        {
            return lastValueOfIncludeReverseLookupTMs != projectTemplate.ProjectTMs.IncludeReverseTMs
                || lastUsedSourceLangCode != projectTemplate.ProjectLanguages.SourceLanguage
                || lastUsedTargetLangCodes.Count != projectTemplate.ProjectLanguages.TargetLanguages.Count
                || projectTemplate.ProjectLanguages.TargetLanguages.Any(lang => !lastUsedTargetLangCodes.Contains(lang));
        }

        /// <summary>
        /// Groups the template's chosen TMs by their AssignmentLanguage and keeps the first entry
        /// per resource id within each language. A TM assigned to two languages appears in both
        /// lists.
        /// </summary>
        private Dictionary<string, List<ResourceSelectorResourceInfo>> GetTemplateTMsByLang()
        {
            var tmsByLang = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            foreach (var resourceInfoItem in projectTemplate.ProjectTMs.AdditionalTMs)
            {
                // Reverse status is derived from the current project languages, not stored, so it
                // follows language edits.
                bool isReverseLangTM = IsReverseTM(resourceInfoItem);

                string langCode = resourceInfoItem.AssignmentLanguage;
                var tmResource = new ResourceSelectorResourceInfo(
                    resourceInfoItem.ResourceId,
                    resourceInfoItem.ResourceName,
                    resourceInfoItem.Url == serverUrl ? null : resourceInfoItem.Url,
                    isReverseLangTM);
                // Only the resource id is compared here; the URL and the reverse flag play no part
                // in the duplicate check.
                if (tmsByLang.ContainsKey(langCode))
                {
                    if (!tmsByLang[langCode].Exists(x => x.ResourceId == tmResource.ResourceId))
                    {
                        tmsByLang[langCode].Add(tmResource);
                    }
                }
                else
                {
                    tmsByLang[langCode] = new List<ResourceSelectorResourceInfo>()
                    {
                        tmResource
                    };
                }
            }

            return tmsByLang;
        }

        /// <summary>
        /// True when the TM's target matches the project source, or the TM's source matches any
        /// project target. With project en→[de] and TM de→en, the TM target en matches the source
        /// en, so the TM counts as reverse.
        /// </summary>
        private bool IsReverseTM(TemplateTMResourceInfo resourceInfoItem)
        {
            return MainLanguagesAreTheSame(resourceInfoItem.TargetLanguage, projectTemplate.ProjectLanguages.SourceLanguage)
                   || projectTemplate.ProjectLanguages.TargetLanguages
                   .Any(targetLang => MainLanguagesAreTheSame(resourceInfoItem.SourceLanguage, targetLang));
        }

        /// <summary>
        /// Two codes count as the same language when LangCodeHelper returns equal strings for them.
        /// Every language comparison in this class goes through here.
        /// </summary>
        private bool MainLanguagesAreTheSame(string lang1, string lang2)
        {
            string lang1MainLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang1);
            string lang2MainLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang2);
            return lang1MainLang == lang2MainLang;
        }

        /// <summary>
        /// Turns each language's resources into the list of their ids, which ToContentInfo passes
        /// on as that language's preselected TMs.
        /// </summary>
        private static Dictionary<string, List<Guid>> ToGuidsByLang(
            Dictionary<string, List<ResourceSelectorResourceInfo>> tmsByLang)
        {
            return tmsByLang.ToDictionary(
                tms => tms.Key,
                tms => tms.Value.Select(tm => tm.ResourceId).ToList());
        }

        /// <summary>
        /// Returns TM descriptions keyed by Guid. It is internal virtual, so a subclass can replace
        /// the source of TM data.
        /// </summary>
        internal virtual Dictionary<Guid, TMGlobalInfo> GetTMInfoDictionary(bool includeReverseLookupTMs)
        {
            Dictionary<Guid, TMGlobalInfo> result;
            // Offline, the registry is read as it is. The reverse flag has no effect, and only TMs
            // whose RestrictedProjectId is Guid.Empty are taken.
            if (IsOfflineMode())
            {
                result = TMFunctions.Registry.GetAllInfos()
                    .Where(tm => tm.RestrictedProjectId.Equals(Guid.Empty))
                    .ToDictionary(tm => tm.Guid, tm => tm);
            }
            else
            {
                // The normal query goes first, so on a Guid clash its entry is kept and the
                // reverse-query entry is dropped by MergeReverseLangTMInfos.
                result = GatherNormalTMInfos();
                if (includeReverseLookupTMs)
                {
                    var tmInfosReverseLang = GatherReverseLanguageTMs();
                    MergeReverseLangTMInfos(result, tmInfosReverseLang);
                }
            }
            return result;
        }

        /// <summary>
        /// Offline means no server URL, either null or empty.
        /// </summary>
        private bool IsOfflineMode()
        {
            return string.IsNullOrEmpty(serverUrl);
        }

        /// <summary>
        /// Asks the server for published TMs whose source is the project source. ToDictionary
        /// throws if the server returns the same Guid twice.
        /// </summary>
        private Dictionary<Guid, TMGlobalInfo> GatherNormalTMInfos()
        {
            var listRemoteTMs =
                TMFunctions.ListRemoteTMs(
                    serverUrl,
                    new HeavyResourceFilterInfo()
                    {
                        OnlyPublished = true,
                        SourceLangCode = projectTemplate.ProjectLanguages.SourceLanguage,
                        LazyLanguageCheck = true
                    })
                    .GlobalInfos
                    .Cast<TMGlobalInfo>();
            return listRemoteTMs
                .ToDictionary(tm => tm.Guid, tm => tm);
        }

        /// <summary>
        /// Asks for published TMs whose target is the project source, that is, TMs that can be read
        /// backwards into the project's targets.
        /// </summary>
        private Dictionary<Guid, TMGlobalInfo> GatherReverseLanguageTMs()
        {
            var listReverseLangRemoteTMs =
                TMFunctions.ListRemoteTMs(
                    serverUrl,
                    new HeavyResourceFilterInfo()
                    {
                        OnlyPublished = true,
                        LazyLanguageCheck = true,
                        TargetLangCode = projectTemplate.ProjectLanguages.SourceLanguage
                    })
                    .GlobalInfos
                    .Cast<TMGlobalInfo>();
            // Only TMs that allow reverse lookup are kept from this query.
            return listReverseLangRemoteTMs
                .Where(tm => tm.AllowReverseLookup)
                .ToDictionary(tm => tm.Guid, tm => tm);
        }

        /// <summary>
        /// Maps each usable TM to the languages it should be offered under. With no project
        /// targets, the key is the TM's own language code; otherwise the TM is added under every
        /// project target whose main language matches.
        /// </summary>
        private Dictionary<string, List<ResourceSelectorResourceInfo>> ToResourceInfoDictionary(Dictionary<Guid, TMGlobalInfo> tmInfos, bool includeReverseTMs)
        {
            var tmsByLang = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            foreach (TMGlobalInfo tmInfo in tmInfos.Values)
            {
                // TMs without a language pair, or with languages unrelated to the project, are
                // dropped here. This also ensures LangCodePair is non-null for IsReverseTM below.
                if (SkippableTM(tmInfo, includeReverseTMs))
                {
                    continue;
                }

                bool isReverseLangTM = IsReverseTM(tmInfo);
                // A TM used backwards is filed under its source language, because that side faces
                // the project targets. With project en→[de] and TM de→en reverse, the code becomes
                // de.
                bool isReverseTM = includeReverseTMs && isReverseLangTM;
                string tmInfoLangCode = isReverseTM ? tmInfo.LangCodePair.SourceLangCode : tmInfo.LangCodePair.TargetLangCode;

                ResourceSelectorResourceInfo resourceInfo = new ResourceSelectorResourceInfo(
                    tmInfo.Guid,
                    tmInfo.Name,
                    tmInfo.Url == serverUrl ? null : tmInfo.Url,
                    isReverseLangTM);
                // Without targets, the TM is listed under the language code of the TM itself, not
                // under a project language.
                if (projectTemplate.ProjectLanguages.TargetLanguages.Count == 0)
                {
                    AddTMResource(tmsByLang, tmInfoLangCode, resourceInfo);
                }
                else
                {
                    // When the helper maps de-DE and de-AT to the same main code, a TM for de-DE
                    // is listed under both targets.
                    var targetLanguages = projectTemplate.ProjectLanguages.TargetLanguages
                        .Where(targetLang => MainLanguagesAreTheSame(targetLang, tmInfoLangCode));
                    foreach (var targetLanguage in targetLanguages)
                    {
                        AddTMResource(tmsByLang, targetLanguage, resourceInfo);
                    }
                }
            }
            return tmsByLang;
        }

        /// <summary>
        /// Decides whether a TM is left out of the displayed list. A missing language pair always
        /// excludes it.
        /// </summary>
        private bool SkippableTM(TMGlobalInfo tmInfo, bool includeReverseTMs)
        {
            if (tmInfo.LangCodePair == null)
            {
                return true;
            }

            // Without reverse lookup, both ends must fit: the source must match the project
            // source, if one is set, and the target must match some project target, if any exist.
            if (!includeReverseTMs)
            {
                if (!string.IsNullOrEmpty(projectTemplate.ProjectLanguages.SourceLanguage)
                    && !MainLanguagesAreTheSame(projectTemplate.ProjectLanguages.SourceLanguage, tmInfo.LangCodePair.SourceLangCode))
                {
                    return true;
                }

                if (projectTemplate.ProjectLanguages.TargetLanguages.Count > 0
                    && !projectTemplate.ProjectLanguages.TargetLanguages.Any(l => MainLanguagesAreTheSame(l, tmInfo.LangCodePair.TargetLangCode)))
                {
                    return true;
                }
            }
            else
            {
                // With reverse lookup, the TM is kept when any of three links to the project
                // languages holds. In this branch, the project source is compared only with the TM
                // target.
                bool hasTargetLanguages = projectTemplate.ProjectLanguages.TargetLanguages.Count > 0;
                bool targetHasThisLanguage = projectTemplate.ProjectLanguages.TargetLanguages.Any(l => MainLanguagesAreTheSame(l, tmInfo.LangCodePair.TargetLangCode));
                bool hasToSwitchTmInfoLanguages = MainLanguagesAreTheSame(projectTemplate.ProjectLanguages.SourceLanguage, tmInfo.LangCodePair.TargetLangCode);
                bool hasToInverseLanguages = projectTemplate.ProjectLanguages.TargetLanguages.Any(l => MainLanguagesAreTheSame(l, tmInfo.LangCodePair.SourceLangCode));

                // Without project targets nothing is skipped here, so every TM with a language
                // pair is offered.
                if (hasTargetLanguages && !targetHasThisLanguage && !hasToSwitchTmInfoLanguages && !hasToInverseLanguages)
                {
                    return true;
                }
            }

            if (projectTemplate.ProjectLanguages.TargetLanguages.Count == 0 && tmInfo.LangCodePair == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A TM is reverse only when it allows reverse lookup, points back at the project languages
        /// and its target matches no project target. A TM that already serves a target directly is
        /// therefore never treated as reverse. Callers must filter out a null LangCodePair first.
        /// </summary>
        private bool IsReverseTM(TMGlobalInfo tmInfo)
        {
            var isReverseTM =
                tmInfo.AllowReverseLookup && (
                    MainLanguagesAreTheSame(tmInfo.LangCodePair.TargetLangCode, projectTemplate.ProjectLanguages.SourceLanguage) ||
                    projectTemplate.ProjectLanguages.TargetLanguages.Any(lang => MainLanguagesAreTheSame(lang, tmInfo.LangCodePair.SourceLangCode)))
                && !
                projectTemplate.ProjectLanguages.TargetLanguages
                    .Any(lang => MainLanguagesAreTheSame(lang, tmInfo.LangCodePair.TargetLangCode));

            return isReverseTM;
        }

        /// <summary>
        /// Appends without a duplicate check. It creates the list for a language on first use.
        /// </summary>
        private static void AddTMResource(Dictionary<string, List<ResourceSelectorResourceInfo>> result, string langCode, ResourceSelectorResourceInfo resourceSelectorInfo)
        {
            if (result.ContainsKey(langCode))
            {
                result[langCode].Add(resourceSelectorInfo);
            }
            else
            {
                result[langCode] = new List<ResourceSelectorResourceInfo>(10) { resourceSelectorInfo };
            }
        }

        /// <summary>
        /// Combines template and fetched TM lists per language, template entries first. Because
        /// Distinct keeps first occurrences, a template entry wins over an equal fetched one.
        /// </summary>
        private static Dictionary<string, List<ResourceSelectorResourceInfo>> MergeTMSources(
            Dictionary<string, List<ResourceSelectorResourceInfo>> templateTMsByLang,
            Dictionary<string, List<ResourceSelectorResourceInfo>> tmsFromTMInfos)
        {
            IEnumerable<KeyValuePair<string, List<ResourceSelectorResourceInfo>>> concatenatedData = new[] { templateTMsByLang, tmsFromTMInfos }
                        .SelectMany(dict => dict);
            var result = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            var comparer = new ResourceSelectorResourceInfoEqualityComparer();
            foreach (KeyValuePair<string, List<ResourceSelectorResourceInfo>> resourceList in concatenatedData)
            {
                AddUniqueItem(result, resourceList, comparer);
            }
            return result;
        }

        /// <summary>
        /// The first list for a key is stored by reference and later grown in place by AddRange
        /// before being replaced by a deduplicated copy. Actualize does not read templateTMsByLang
        /// again after the merge.
        /// </summary>
        private static void AddUniqueItem(Dictionary<string, List<ResourceSelectorResourceInfo>> result, KeyValuePair<string, List<ResourceSelectorResourceInfo>> resourceList, ResourceSelectorResourceInfoEqualityComparer comparer)
        {
            if (result.ContainsKey(resourceList.Key))
            {
                result[resourceList.Key].AddRange(resourceList.Value);
                result[resourceList.Key] = result[resourceList.Key].Distinct(comparer).ToList();
            }
            else
            {
                result.Add(resourceList.Key, resourceList.Value);
            }
        }

        /// <summary>
        /// Builds the entries OnSelectionChanged can add, one per TM and assignment language. Only
        /// TMs that are null or lack a language pair are excluded; SkippableTM is not applied.
        /// </summary>
        internal List<TemplateTMResourceInfo> ToSelectableTMs(Dictionary<Guid, TMGlobalInfo> tmInfoDictionary, bool includeReverseTMs)
        {
            List<TemplateTMResourceInfo> result = new List<TemplateTMResourceInfo>();
            var enabledTms = tmInfoDictionary.Values.Where(tm => tm != null && tm.LangCodePair != null);
            foreach (TMGlobalInfo tmInfo in enabledTms)
            {
                // Same assignment rule as ToResourceInfoDictionary: a reverse TM is keyed by its
                // source code, otherwise by its target code.
                bool isReverseTM = includeReverseTMs && IsReverseTM(tmInfo);
                var tmInfoLangCode = isReverseTM ? tmInfo.LangCodePair.SourceLangCode : tmInfo.LangCodePair.TargetLangCode;

                // Skips a TM already listed with the same id and language pair, whatever its
                // assignment language.
                if (result.Exists(x =>
                        x.ResourceId == tmInfo.Guid &&
                        x.SourceLanguage == tmInfo.LangCodePair.SourceLangCode &&
                        x.TargetLanguage == tmInfo.LangCodePair.TargetLangCode))
                {
                    continue;
                }

                // Without project targets, a single entry is created, assigned to the TM's own
                // language code.
                if (projectTemplate.ProjectLanguages.TargetLanguages.Count == 0)
                {
                    result.Add(new TemplateTMResourceInfo()
                    {
                        ResourceId = tmInfo.Guid,
                        ResourceName = tmInfo.Name,
                        SourceLanguage = tmInfo.LangCodePair.SourceLangCode,
                        TargetLanguage = tmInfo.LangCodePair.TargetLangCode,
                        AssignmentLanguage = tmInfoLangCode,
                        Url = tmInfo.Url
                    });
                }
                else
                {
                    AddTMToEachSubLanguageOfTheGroup(result, tmInfo, tmInfoLangCode);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one entry per project target in the TM's language group, skipping targets for which
        /// this TM id is already present.
        /// </summary>
        private void AddTMToEachSubLanguageOfTheGroup(List<TemplateTMResourceInfo> result, TMGlobalInfo tmInfo, string tmInfoLangCode)
        {
            var availableTargetLanguages = projectTemplate.ProjectLanguages.TargetLanguages.Where(targetLang =>
                MainLanguagesAreTheSame(targetLang, tmInfoLangCode) && !ContainsTMByGuidAndAssignmentLanguage(result, tmInfo.Guid, targetLang));
            result.AddRange(availableTargetLanguages.Select(templateTargetLanguage =>
                new TemplateTMResourceInfo()
                {
                    ResourceId = tmInfo.Guid,
                    ResourceName = tmInfo.Name,
                    SourceLanguage = tmInfo.LangCodePair.SourceLangCode,
                    TargetLanguage = tmInfo.LangCodePair.TargetLangCode,
                    AssignmentLanguage = templateTargetLanguage,
                    Url = tmInfo.Url
                }));
        }

        /// <summary>
        /// Builds the selector content. Languages with no resources are dropped, each remaining
        /// language gets its preselected ids or an empty list, and the result is sorted by the
        /// display name of the language.
        /// </summary>
        private static ResourceSelectorContentInfo ToContentInfo(
            Dictionary<string, List<ResourceSelectorResourceInfo>> allTMResourcesByLang,
            Dictionary<string, List<Guid>> selectedTMsByLang)
        {
            var languages =
                allTMResourcesByLang
                    .Where(lr => lr.Value.Any())
                    .Select(lr =>
                        new ResourceSelectorLanguageInfo(
                            lr.Key,
                            lr.Value,
                            selectedTMsByLang.ContainsKey(lr.Key) ? selectedTMsByLang[lr.Key] : new List<Guid>()))
                    .OrderBy(lr => (new Language(lr.LanguageCode)).DisplayName)
                    .ToList();

            var result = new ResourceSelectorContentInfo(languages);

            return result;
        }

        /// <summary>
        /// Each flag is set when the corresponding bit is present in MetaMatchType, so several can
        /// be true at once.
        /// </summary>
        private TemplateMetaDataSettings GetMetaData()
        {
            return new TemplateMetaDataSettings()
            {
                IsSameProject = (projectTemplate.ProjectTMs.MetaMatchType & TemplateResourceMetaMatchType.Project) == TemplateResourceMetaMatchType.Project,
                IsTheSameClient = (projectTemplate.ProjectTMs.MetaMatchType & TemplateResourceMetaMatchType.Client) == TemplateResourceMetaMatchType.Client,
                IsTheSameSubject = (projectTemplate.ProjectTMs.MetaMatchType & TemplateResourceMetaMatchType.Subject) == TemplateResourceMetaMatchType.Subject,
                IsTheSameDomain = (projectTemplate.ProjectTMs.MetaMatchType & TemplateResourceMetaMatchType.Domain) == TemplateResourceMetaMatchType.Domain
            };
        }

        /// <summary>
        /// Copies the working-TM and master-TM settings from the template unchanged.
        /// </summary>
        private TMOptions GetTMOptions()
        {
            return new TMOptions()
            {
                WorkingTMAllowMultipleTranslations = projectTemplate.ProjectTMs.WorkingTMAllowMultipleTranslations,
                WorkingTMContextType = projectTemplate.ProjectTMs.WorkingTMContextType,
                WorkingTMIsNGTM = projectTemplate.ProjectTMs.WorkingTMIsNGTM,
                MasterTMAllowMultipleTranslations = projectTemplate.ProjectTMs.MasterTMAllowMultipleTranslations,
                MasterTMContextType = projectTemplate.ProjectTMs.MasterTMContextType,
                MasterTMIsNGTM = projectTemplate.ProjectTMs.MasterTMIsNGTM
            };
        }

        /// <summary>
        /// Creates a resolver for the project languages and registers only the meta values that are
        /// non-empty, so unset fields are not registered.
        /// </summary>
        public PlaceholderResolver GetPlaceholderResolver()
        {
            var placeholderResolver = new PlaceholderResolver(
                projectTemplate.ProjectLanguages.SourceLanguage,
                projectTemplate.ProjectLanguages.TargetLanguages,
                true);

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Project, projectTemplate.GenericProjectMeta.ProjectId);
            }

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
            }

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
            }

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
            }

            // Added last, so the naming rule is resolved against the Project, Client, Domain and
            // Subject values registered above.
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
            }

            return placeholderResolver;
        }

        /// <summary>
        /// Passes this fixed set of placeholder types, together with the resolver, to
        /// ProjectTemplatePlaceholderHelper to obtain their descriptors.
        /// </summary>
        public static IEnumerable<PlaceholderDescriptor> GetAvailablePlaceholders(PlaceholderResolver placeholderResolver) =>
            ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(
                new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.Project,
                    ProjectTemplatePlaceholderType.Client,
                    ProjectTemplatePlaceholderType.Domain,
                    ProjectTemplatePlaceholderType.Subject,
                    ProjectTemplatePlaceholderType.CurrentDate,
                    ProjectTemplatePlaceholderType.Time,
                    ProjectTemplatePlaceholderType.CurrentDateAndTime,
                    ProjectTemplatePlaceholderType.DateDeadline,
                    ProjectTemplatePlaceholderType.TimeDeadline,
                    ProjectTemplatePlaceholderType.ProjectName,
                    ProjectTemplatePlaceholderType.SourceLanguage,
                    ProjectTemplatePlaceholderType.TargetLanguage,
                    ProjectTemplatePlaceholderType.TMTrgLangIso2,
                    ProjectTemplatePlaceholderType.TMTrgLangIso3,
                    ProjectTemplatePlaceholderType.TargetLanguageIcuCode,
                    ProjectTemplatePlaceholderType.TargetLanguageIetfCode,
                    ProjectTemplatePlaceholderType.TargetLangaugeTag
                },
                placeholderResolver);

        /// <summary>
        /// Matches on id and assignment language only, so the same TM can appear once per target.
        /// </summary>
        private static bool ContainsTMByGuidAndAssignmentLanguage(List<TemplateTMResourceInfo> result, Guid tmGuid, string assignmentLanguage)
        {
            return result.Exists(x =>
                x.ResourceId == tmGuid &&
                x.AssignmentLanguage == assignmentLanguage);
        }

        /// <summary>
        /// Adds only reverse-query TMs whose Guid is not already present, leaving the normal-query
        /// entries untouched.
        /// </summary>
        private static void MergeReverseLangTMInfos(Dictionary<Guid, TMGlobalInfo> tmInfos, Dictionary<Guid, TMGlobalInfo> tmInfosReverseLang)
        {
            foreach (KeyValuePair<Guid, TMGlobalInfo> tmInfo in tmInfosReverseLang)
            {
                if (!tmInfos.ContainsKey(tmInfo.Key))
                {
                    tmInfos.Add(tmInfo.Key, tmInfo.Value);
                }
            }
        }
    }
}
