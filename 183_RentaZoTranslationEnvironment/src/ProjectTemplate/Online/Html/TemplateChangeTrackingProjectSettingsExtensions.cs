/*
 * Turns the three default track-changes states (translator, first reviewer, second reviewer) into
 * localized HTML option rows, in that fixed order. GetOptionsAsHtml reads each integer state and
 * GetStateValue converts it to a localized label before the row is built.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Online.Html
{
    internal static class TemplateChangeTrackingProjectSettingsExtensions
    {
        public static List<TemplateOptionAsHtml> GetOptionsAsHtml(this TemplateChangeTrackingProjectSettings settings)
        {
            List<TemplateOptionAsHtml> options = new List<TemplateOptionAsHtml>() {
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.TrackChangesForTR", GetStateValue(settings.DefaultStateForTranslator)),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.TrackChangesForR1", GetStateValue(settings.DefaultStateForReviewer1)),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.TrackChangesForR2", GetStateValue(settings.DefaultStateForReviewer2))
                };

            return options;

        }

        /// <summary>
        /// Maps the stored integer to a label: 0 Off, 1 On, 2 AlwaysOff, 3 AlwaysOn. Any other
        /// value, such as 4 or -1, throws, so one out-of-range state stops the whole option list
        /// from being built.
        /// </summary>
        private static string GetStateValue(int state)
        {
            var resources = RentaZoResourceManager.Instance;

            switch (state)
            {
                case 0:
                    return resources.GetTrickyString("OnlineProjectSettings.TrackChanges.Off", null);

                case 1:
                    return resources.GetTrickyString("OnlineProjectSettings.TrackChanges.On", null);

                case 2:
                    return resources.GetTrickyString("OnlineProjectSettings.TrackChanges.AlwaysOff", null);

                case 3:
                    return resources.GetTrickyString("OnlineProjectSettings.TrackChanges.AlwaysOn", null);

                default:
                    throw new Exception("Unexpected case.");
            }
        }
    }
}
