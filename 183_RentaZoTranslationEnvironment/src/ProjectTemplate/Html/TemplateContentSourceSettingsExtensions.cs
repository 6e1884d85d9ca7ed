/*
 * Renders content source connection settings as option groups. The first group is always present
 * and named. It holds the reimport-changed and remove-deleted flags, plus the server-side reimport
 * flag in online mode. In online mode a second, unnamed group follows with a single row that lists
 * every enabled notification, each localized and joined with " • ". If no notification is enabled,
 * that row shows the "Not set" text. Offline mode returns one group and online mode returns two.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System.Collections.Generic;
    using System.Linq;
    using RentaZo.Common;

    /// <summary>
    /// Template ContentSourceSettings extension for Html namespace
    /// </summary>
    internal static class TemplateContentSourceSettingsExtensions
    {
        /// <summary>
        /// Gets options of ContentSourceSettings as Html option groups list.
        /// </summary>
        /// <param name="settings">ContentSourceSettings</param>
        /// <param name="online">Flag which determines view mode.</param>
        /// <returns>Options as list of Html option groups</returns>
        public static List<TemplateOptionGroup> GetOptionsAsHtml(
            this TemplateContentSourceSettings settings,
            bool online)
        {
            var result = new List<TemplateOptionGroup>();
            // The resource manager is fetched once here because each enabled notification needs a
            // localized string.
            var mrm = RentaZoResourceManager.Instance;

            var connectionsSettings = new List<TemplateOptionAsHtml>();
            connectionsSettings.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                "ContentSourceConnection.ReimportChanged",
                settings.ReimportChangedDocuments));
            connectionsSettings.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                "ContentSourceConnection.RemoveDeleted",
                settings.RemoveDeletedFiles));

            // ContentSourceConnection.ReimportChangedOnServer should be visible only in the online project template.
            if (online)
            {
                connectionsSettings.Add(TemplateOptionAsHtml.WithTrickyLocalization(
                    "ContentSourceConnection.ReimportChangedOnServer",
                    settings.AutoReimportChangedDocs));
            }

            result.Add(new TemplateOptionGroup("ContentSourceConnection.ConnectionsSettings", connectionsSettings));

            if (online)
            {
                // A fresh list is required because the first group still holds a reference to the
                // earlier list; clearing or reusing that list would change the first group's rows.
                connectionsSettings = new List<TemplateOptionAsHtml>();

                // The order of the checks below fixes the order of names in the joined text. For
                // example, enabling only content-modified and polling-failed gives "modified text
                // • polling text".
                var notifyAboutValues = new List<string>();

                if (settings.NotifAboutContentModified)
                {
                    notifyAboutValues.Add(mrm.GetTrickyString("ContentSourceConnection.NotifyPMAboutContentModification"));
                }

                if (settings.NotifAboutFailedAutoAssign)
                {
                    notifyAboutValues.Add(mrm.GetTrickyString("ContentSourceConnection.NotifyPMAboutAutoAssignFailure"));
                }

                if (settings.NotifAboutPollingFailed)
                {
                    notifyAboutValues.Add(mrm.GetTrickyString("ContentSourceConnection.NotifyPMAboutPollingFailed"));
                }

                if (settings.NotifAboutDocumentReimport)
                {
                    notifyAboutValues.Add(mrm.GetTrickyString("ContentSourceConnection.NotifyAboutContentReimport"));
                }

                if (settings.NotifAboutConnectionDeleted)
                {
                    notifyAboutValues.Add(mrm.GetTrickyString("ContentSourceConnection.NotifyPMAboutConnectionDeleted"));
                }

                if (settings.NotifAboutSkippedUncompletedDocsFromReimport)
                {
                    notifyAboutValues.Add(mrm.GetTrickyString("ContentSourceConnection.NotifyPMAboutCSkippedUncompletedDocsForReimport"));
                }

                // When no flag is set, the list joins to an empty string, which makes the fallback
                // show the "Not set" text instead of a blank value.
                connectionsSettings.Add(TemplateOptionAsHtml.WithTrickyLocalizationFallbackValueNotSet(
                    "ContentSourceConnection.NotifyHeader",
                    string.Join(" • ", notifyAboutValues)));

                // This group has no name, so its GroupName stays null.
                result.Add(new TemplateOptionGroup(connectionsSettings));
            }

            return result;
        }
    }
}
