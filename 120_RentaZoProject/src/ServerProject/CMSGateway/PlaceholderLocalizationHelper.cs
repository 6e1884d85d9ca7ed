using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// Converts naming rules into localized placeholder text. The descriptors are built once, on
    /// first use, and then reused.
    /// </summary>
    public static class PlaceholderLocalizationHelper
    {
        private static List<PlaceholderDescriptor> placeholders;

        /// <summary>
        /// Localizes the naming rule replacing the placeholders wtih the localized ones.
        /// For example replaces "[jobnumber] from [srclang]" with "Job number ([joblabel/number]) From ([joblabel/source language])"
        /// </summary>
        /// <param name="namingRule">The naming rule to localize</param>
        /// <returns>Localized naming rule</returns>
        public static string GetLocalizedNamingRule(string namingRule)
        {
            // The cache is filled lazily without a lock. Two threads calling at the same time may
            // both build it, and the last list written wins.
            if (placeholders == null)
            {
                var allPlaceholderTypes = new List<ProjectTemplatePlaceholderType>();

                // Every enum value is passed in, so any placeholder type can be localized here.
                foreach (ProjectTemplatePlaceholderType projectTemplatePlaceholderType in Enum.GetValues(typeof(ProjectTemplatePlaceholderType)))
                {
                    allPlaceholderTypes.Add(projectTemplatePlaceholderType);
                }

                placeholders = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(allPlaceholderTypes, new PlaceholderResolver(initDateTimePlaceholders: false)).ToList();
            }

            var pickerControlModel = new PlaceholderControlModel(namingRule, placeholders);
            return pickerControlModel.GetLocalizedString();
        }
    }
}
