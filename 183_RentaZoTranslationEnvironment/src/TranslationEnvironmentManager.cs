/*
 * Builds one TranslationEnvironment for each target language of a project, keyed by language code,
 * and all of them share the object returned by CommonData.Current(). Init must run before any
 * other member, because it creates the dictionary. Languages can then be added or removed, and the
 * resource setters pass the same registry to each environment. After every change the multilingual
 * flag is recomputed on both the shared data and its Current() object. Dispose releases each
 * environment once.
 */
using System;
using System.Collections.Generic;

using RentaZo.Termbase;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.Legacy
{
    public class TranslationEnvironmentManager
    {
        bool disposed;

        /// <summary>
        /// Keyed by target language code, and Dictionary.Add rejects duplicate codes.
        /// </summary>
        Dictionary<string, TranslationEnvironment> translationEnvironments;

        public CommonEnviromentData CommonData;

        ProjectInfoCore ProjectCoreInfo;

        NonTranslatable.NonTranslationManager nonTranslatableManager;
        
        public TranslationEnvironmentManager()
        {
            CommonData = new CommonEnviromentData();
        }

        public void Init(ProjectInfoCore core)
        {
            ProjectCoreInfo = core;
            CommonData.termbaseManager = new RentaZo.Termbase.TermbaseManager(); // the older data holds a TermbaseManager: its members are static now (TermbaseManager.Instance is 209's ProjectTBManager)
            CommonData.translationMemoryManager = RentaZo.TranslationMemory.TranslationMemoryManager.Instance;

            translationEnvironments = new Dictionary<string, TranslationEnvironment>();

            TranslationEnvironment env;
            // For example, with source "en" and targets "de" and "fr", this builds en→de and
            // en→fr, and the flag below becomes true because there are 2 targets.
            foreach (string targetLang in ProjectCoreInfo.TargetLangCodes)
            {
                env = new TranslationEnvironment(new LanguagePair(ProjectCoreInfo.SourceLangCode, targetLang));
                env.CommonData = CommonData.Current();
                translationEnvironments.Add(targetLang, env);
            }

            // The same flag is written to both CommonData and the object returned by its
            // Current(), because the environments hold the Current() object.
            CommonData.Current().IsMultilingual = CommonData.IsMultilingual = ProjectCoreInfo.TargetLangCodes.Count > 1;
        }

        public TranslationEnvironment this[string language]
        {
            get
            {
                // An unknown language code throws KeyNotFoundException.
                return translationEnvironments[language];
            }
        }

        public void AddNewLanguage(string langCode, RentaZo.Common.ResFx.ProjectResourceRegistry veldeViklationRuleResources,
            RentaZo.Common.ResFx.ProjectResourceRegistry autoCorrectResources,
            RentaZo.Common.ResFx.ProjectResourceRegistry qaConfigResources, RentaZo.Common.ResFx.ProjectResourceRegistry corpusSettingsResources,
            Guid[] projectCorpora)
        {
            // A new environment gets the same shared data as the ones built in Init.
            TranslationEnvironment env = new TranslationEnvironment(new LanguagePair(ProjectCoreInfo.SourceLangCode, langCode));
            env.CommonData = CommonData.Current();
            // Adding before the setters means a duplicate code throws before any resources are
            // assigned.
            translationEnvironments.Add(langCode, env);
            env.SetVeldeViklatableRules(veldeViklationRuleResources);
            // Every environment receives the same nontranslatable manager instance instead of a
            // registry.
            env.SetNonTranslatables(nonTranslatableManager);
            env.SetAutoCorrect(autoCorrectResources);
            env.SetQAConfiguration(qaConfigResources);            
            CommonData.Current().IsMultilingual = CommonData.IsMultilingual = translationEnvironments.Count > 1;
        }

        public void RemoveLanguage(string langCode)
        {
            // Looking the environment up first makes an unknown code throw before anything is
            // changed.
            TranslationEnvironment oldEnv = translationEnvironments[langCode];
            translationEnvironments.Remove(langCode);
            // The environment is removed before it is disposed, so the indexer can no longer
            // return an object that has been disposed.
            oldEnv.Dispose();
            CommonData.Current().IsMultilingual = CommonData.IsMultilingual = translationEnvironments.Count > 1;
        }

        public void SetVeldeViklatableRules(RentaZo.Common.ResFx.ProjectResourceRegistry veldeViklationRuleResources)
        {
            foreach (KeyValuePair<string, TranslationEnvironment> keyValuepair in translationEnvironments)
            {
                keyValuepair.Value.SetVeldeViklatableRules(veldeViklationRuleResources);
            }
        }

        public void SetAutoCorrect(RentaZo.Common.ResFx.ProjectResourceRegistry autoCorrectResources)
        {
            foreach (KeyValuePair<string, TranslationEnvironment> keyValuepair in translationEnvironments)
            {
                keyValuepair.Value.SetAutoCorrect(autoCorrectResources);
            }
        }

        public void SetQAConfiguration(RentaZo.Common.ResFx.ProjectResourceRegistry qaConfigResources)
        {
            foreach (KeyValuePair<string, TranslationEnvironment> keyValuepair in translationEnvironments)
            {
                keyValuepair.Value.SetQAConfiguration(qaConfigResources);
            }
        }

        public SaveResult AddNonTranslatableToPrimaryNonTrans(string nontrans)
        {
            return nonTranslatableManager.AddNonTranslatableToPrimaryNonTrans(nontrans);
        }

        #region IDisposable Members

        /// <summary>
        /// The finalizer passes false, so the environments are not touched during finalization.
        /// </summary>
        ~TranslationEnvironmentManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Environments are disposed only on an explicit Dispose call, and the flag is set either
        /// way, so later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (TranslationEnvironment env in translationEnvironments.Values)
                    {
                        env.Dispose();
                    }
                }

            }
            this.disposed = true;
        }

        #endregion


    }
}
