/*
 * Adds translation memories to the project language by language and marks them primary only where
 * no primary TM existed. The set of languages that already had a primary comes from the
 * constructor and is never updated here. As a result, every TM passed to
 * SetTMPrimaryWherePrimaryDoesNotExist for a language outside that set is made primary, including
 * a second TM for the same language.
 */
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.TranslationMemory
{
    internal class HandoffTMLocalProjectContext : IHandoffTMProjectContext
    {
        /// <summary>
        /// This field is not null-checked in the constructor and must be non-null before
        /// SetTMPrimaryWherePrimaryDoesNotExist runs.
        /// </summary>
        private readonly HashSet<string> langsWithExistingPrimaryTM;

        public HandoffTMLocalProjectContext(ProjectBasicInfo projectInfo, HashSet<string> langsWithExistingPrimaryTM)
        {
            this.ProjectInfo = projectInfo ?? throw new ArgumentNullException(nameof(projectInfo));
            this.langsWithExistingPrimaryTM = langsWithExistingPrimaryTM;
        }

        public ProjectBasicInfo ProjectInfo { get; }

        public void AddTMToProject(TMGlobalInfo tmInfo, HashSet<string> languages)
        {
            // The project TMs are snapshotted once, before the loop, as language code mapped to
            // the set of TM Guids.
            Dictionary<string, HashSet<Guid>> projTMsByLangAlreadyInProject = ProjectTMManager.Instance.GetProjectInfos()
                .Cast<TMProjectInfo>()
                .GroupBy(info => info.LanguageCode)
                .ToDictionary(
                    group => group.Key,
                    group => group.Select(tm => tm.Guid).ToHashSet());

            // Example: if the TM is already in the project for "de" but not for "fr", passing {de,
            // fr} adds it only for fr.
            foreach (string language in languages)
            {
                // Avoid "You already included at least one of these TMs for the ... language." error
                if (!projTMsByLangAlreadyInProject.ContainsKey(language) || !projTMsByLangAlreadyInProject[language].Contains(tmInfo.Guid))
                    ProjectTMManager.Instance.AddToProject(tmInfo, language);
            }
        }

        public void SetTMPrimaryWherePrimaryDoesNotExist(TMGlobalInfo tmInfo, HashSet<string> languages)
        {
            foreach (string language in languages)
            {
                if (!this.langsWithExistingPrimaryTM.Contains(language))
                    ProjectTMManager.Instance.SetPrimary(tmInfo, language);
            }
        }
    }
}
