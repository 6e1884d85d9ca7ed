/*
 * Keeps one TranslationEnvironment per target language, keyed by language code, and passes project
 * resources to every environment. Init must run first because it creates the dictionary that the
 * indexer, AddNewLanguage, RemoveLanguage and the Set methods all use. AddNewLanguage reuses the
 * non-translatable and LQA managers stored here, so a language added later gets the same manager
 * objects as the earlier ones. CommonData.IsMultilingual is recalculated after each language
 * change. Dispose disposes every environment.
 */
using System;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;

using RentaZo.TranslationEnvironment.LQA;
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationEnvironment.MT.Common;

using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment
{
    public class TranslationEnvironmentManager
    {
        /// <summary>
        /// Set after the first Dispose call, so later calls do nothing.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// Keys are target language codes, and adding a code that is already present throws
        /// ArgumentException.
        /// </summary>
        Dictionary<string, TranslationEnvironment> translationEnvironments;
        /// <summary>
        /// The same CommonData reference is assigned to every environment that Init and
        /// AddNewLanguage create.
        /// </summary>
        public CommonEnviromentData CommonData;

        // parameters of initialization
        ProjectInfoCore ProjectCoreInfo;

        // shared resources
        NonTranslationManager nonTranslatableManager;
        LQAManager lqaManager;

        public TranslationEnvironmentManager()
        {
            this.CommonData = new CommonEnviromentData();
        }

        /// <summary>
        /// Each call creates a new dictionary. Until Init has run, the dictionary is null and any
        /// method that uses it throws NullReferenceException.
        /// </summary>
        public void Init(ProjectInfoCore core, IMTHandler mtHandler)
        {
            ProjectCoreInfo = core;

            // step 1. initialize
            translationEnvironments = new Dictionary<string, TranslationEnvironment>();

            foreach (string targetLang in ProjectCoreInfo.TargetLangCodes)
            {
                // Every environment pairs the project's single source language with one target
                // language.
                TranslationEnvironment translationEnvironment = new TranslationEnvironment(new LanguagePair(ProjectCoreInfo.SourceLangCode, targetLang));

                translationEnvironment.CommonData = CommonData;
                translationEnvironment.MTHandler = mtHandler;

                // A repeated code in TargetLangCodes throws ArgumentException here, part way
                // through the loop.
                translationEnvironments.Add(targetLang, translationEnvironment);
            }

            // For example, targets "de" and "fr" give a count of 2, so IsMultilingual is true,
            // while one target gives false.
            CommonData.IsMultilingual = ProjectCoreInfo.TargetLangCodes.Count > 1;
        }

        /// <summary>
        /// An unknown language code throws KeyNotFoundException.
        /// </summary>
        public TranslationEnvironment this[string language] => translationEnvironments[language];

        public void AddNewLanguage(string langCode, ProjectResourceRegistry veldeViklationRuleResources, ProjectResourceRegistry autoCorrectResources, ProjectResourceRegistry qaConfigResources, ProjectResourceRegistry corpusSettingsResources, Guid[] projectCorpora, ProjectResourceRegistry mtSettingsResources, IMTHandler mtHandler)
        {
            // simply create new translation environment and initialize it with (Language Independent) content
            // Language dependent content (like project TMs) is not handled here
            TranslationEnvironment translationEnvironment = new TranslationEnvironment(new LanguagePair(ProjectCoreInfo.SourceLangCode, langCode));
            translationEnvironment.CommonData = CommonData;

            // The environment is added before any settings are applied, so a duplicate code throws
            // before those settings are applied to it.
            translationEnvironments.Add(langCode, translationEnvironment);

            // apply language-independent content
            translationEnvironment.SetVeldeViklatableRules(veldeViklationRuleResources);
            // These managers come from fields set by earlier project-wide calls.
            // SetNonTranslatables must have run, or null is passed.
            translationEnvironment.SetNonTranslatables(nonTranslatableManager);
            translationEnvironment.SetLQAModel(lqaManager);
            translationEnvironment.SetAutoCorrect(autoCorrectResources);
            translationEnvironment.SetQAConfiguration(qaConfigResources);
            translationEnvironment.SetMTSettingsConfiguration(mtSettingsResources);
            translationEnvironment.MTHandler = mtHandler;

            // For example, adding a second language to a project with one target gives a count of
            // 2, so IsMultilingual becomes true.
            CommonData.IsMultilingual = translationEnvironments.Count > 1;
        }

        public void RemoveLanguage(string langCode)
        {
            // The lookup throws KeyNotFoundException for an unknown code before anything is
            // removed. After a successful lookup, the environment is removed first and then
            // disposed.
            TranslationEnvironment translEnv = translationEnvironments[langCode];
            translationEnvironments.Remove(langCode);
            translEnv.Dispose();

            // For example, going from two languages down to one sets IsMultilingual back to false.
            CommonData.IsMultilingual = translationEnvironments.Count > 1;
        }

        #region Init components
        public void SetVeldeViklatableRules(ProjectResourceRegistry veldeViklationRuleResources)
        {
            // Only environments that exist now receive these rules. AddNewLanguage passes its own
            // rule resources to each language it adds.
            foreach (KeyValuePair<string, TranslationEnvironment> e in translationEnvironments)
                e.Value.SetVeldeViklatableRules(veldeViklationRuleResources);
        }

        /// <summary>
        /// The project's non-translatable lists, one manager shared by every language (AddNewLanguage and
        /// AddNonTranslatableToPrimaryNonTrans use it). No part holds it: written from its callers (the project's set-up).
        /// </summary>
        public void SetNonTranslatables(ProjectResourceRegistry nonTranslatableRuleResources)
        {
            // A new manager replaces the stored one, and that new manager is what AddNewLanguage
            // and AddNonTranslatableToPrimaryNonTrans use from then on.
            nonTranslatableManager = new NonTranslationManager(nonTranslatableRuleResources);
            foreach (KeyValuePair<string, TranslationEnvironment> e in translationEnvironments)
                e.Value.SetNonTranslatables(nonTranslatableManager);
        }

        public void SetAutoCorrect(ProjectResourceRegistry autoCorrectResources)
        {
            foreach (KeyValuePair<string, TranslationEnvironment> e in translationEnvironments)
                e.Value.SetAutoCorrect(autoCorrectResources);
        }

        public void SetWebSearchResources(ProjectResourceRegistry webSearchResources)
        {
            foreach (KeyValuePair<string, TranslationEnvironment> e in translationEnvironments)
                e.Value.SetWebSearchResources(webSearchResources);
        }

        public void SetQAConfiguration(ProjectResourceRegistry qaConfigResources)
        {
            foreach (KeyValuePair<string, TranslationEnvironment> e in translationEnvironments)
                e.Value.SetQAConfiguration(qaConfigResources);
        }

        /// <summary>
        /// Combines the MT settings sections each environment reports as missing into one result,
        /// keyed by each section's key.
        /// </summary>
        public GlobalMTSettingsInheritanceResult SetMTSettingsConfiguration(ProjectResourceRegistry mtSettingsResources)
        {
            GlobalMTSettingsInheritanceResult mtSettingsInheritanceResult = new GlobalMTSettingsInheritanceResult();

            // Create missing sections.
            foreach (KeyValuePair<string, TranslationEnvironment> translationEnvironment in translationEnvironments)
            {
                Dictionary<string, SupportedLanguageQueryResult> missingMTSettingsSections = translationEnvironment.Value.SetMTSettingsConfiguration(mtSettingsResources);

                // An environment that returns null or an empty dictionary adds nothing to the
                // result.
                if ((missingMTSettingsSections != null) && (missingMTSettingsSections.Count > 0))
                {
                    foreach (KeyValuePair<string, SupportedLanguageQueryResult> missingMTSettingsSection in missingMTSettingsSections)
                    {
                        mtSettingsInheritanceResult.RegisterLanguageSupportRequest(missingMTSettingsSection.Key, missingMTSettingsSection.Value.Status);
                        // A NotSupported status with at least one unsupported language combination
                        // also records this environment's language pair against that key.
                        if ((missingMTSettingsSection.Value.Status == SupportedLanguageQueryResult.ResultStatus.NotSupported)
                            && (missingMTSettingsSection.Value.UnsupportedLanguageCombinations.Count > 0))
                        {
                            mtSettingsInheritanceResult.RegisterUnsupportedLanguageForPlugin(missingMTSettingsSection.Key, translationEnvironment.Value.LanguagePair);
                        }
                        else
                        {
                            mtSettingsInheritanceResult.RegisterLanguageSupportRequest(missingMTSettingsSection.Key, missingMTSettingsSection.Value.Status);
                        }
                    }
                }
            }

            return mtSettingsInheritanceResult;
        }

        public SaveResult AddNonTranslatableToPrimaryNonTrans(string nontrans)
        {
            // Throws NullReferenceException if SetNonTranslatables has not run yet.
            return nonTranslatableManager.AddNonTranslatableToPrimaryNonTrans(nontrans);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// The finalizer calls Dispose(false), which skips the environments.
        /// </summary>
        ~TranslationEnvironmentManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            // Dispose(true) has already disposed the environments, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Environments are disposed only on an explicit Dispose call.
                if (disposing)
                {
                    foreach (TranslationEnvironment te in translationEnvironments.Values)
                        te.Dispose();
                }
            }
            disposed = true;
        }
        #endregion
    }
}
