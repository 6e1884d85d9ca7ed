/*
 * Renders the "put up for first accept" settings as HTML by collecting rows for three roles,
 * identified by the values 1000, 2000 and 3000, and joining them with ConcatOptions. GetRoleOption
 * finds each role's entry in SettingsForRoles and emits its change-assignment toggle. Only when
 * that toggle is on does it add the deadline and user rows that GetRoleSettings produces. The role
 * blocks always appear in the order 1000, 2000, 3000.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
    internal static class PutUpForFirstAcceptSettingsExtensions
    {
        public static string GetSettingsAsHtml(
            this PutUpForFirstAcceptSettings settings,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            List<string> options;

            // Each call uses LINQ Single, so this line throws if SettingsForRoles lacks an entry
            // for a role or holds more than one entry for it.
            List<string> translatorOption = GetRoleOption(settings, 1000, renderingParameters);
            List<string> reviewer1Option = GetRoleOption(settings, 2000, renderingParameters);
            List<string> reviewer2Option = GetRoleOption(settings, 3000, renderingParameters);

            // The capacity is the exact sum of the three parts, and the parts are appended in role
            // order so each role's rows stay together.
            List<string> allOptions = new List<string>(
                translatorOption.Count + reviewer1Option.Count + reviewer2Option.Count);
            allOptions.AddRange(translatorOption);
            allOptions.AddRange(reviewer1Option);
            allOptions.AddRange(reviewer2Option);

            options = allOptions;

            return AutomatedActionHtmlRenderingHelper.ConcatOptions(options, renderingParameters);
        }

        /// <summary>
        /// Returns the toggle row for one role, followed by its detail rows when ChangeAssingment
        /// is true.
        /// </summary>
        private static List<string> GetRoleOption(
            PutUpForFirstAcceptSettings settings,
            ushort roleId,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            List<string> options = new List<string>();

            // Single throws InvalidOperationException when zero entries or several entries match
            // roleId, so every rendered role must appear exactly once.
            PutUpForFirstAcceptSettingsForRole roleSettings = settings
                .SettingsForRoles
                .Single(s => s.RoleId == roleId);

            options.Add(
                AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml(
                    GetRoleLocalizationKey(roleId),
                    roleSettings.ChangeAssingment,
                    renderingParameters));

            // When the toggle is off, only the toggle row is returned for this role.
            if (roleSettings.ChangeAssingment)
            {
                options.AddRange(GetRoleSettings(roleSettings, renderingParameters));
            }

            return options;
        }

        /// <summary>
        /// Produces three rows for one role: the response time, the deadline and the user names.
        /// </summary>
        private static List<string> GetRoleSettings(
            PutUpForFirstAcceptSettingsForRole settings,
            AutomatedActionHtmlRenderingParameters renderingParameters)
        {
            List<string> options = new List<string>(3);

            // Chooses the Days unit key when RespondInType is Days and the Hours key for any other
            // mode. The RespondIn number is passed in the argument array.
            options.Add(
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    "PutUpForFirstAcceptSettings.RespondInOption",
                    settings.RespondInType == PutUpForFirstAcceptSettingsForRole.DeadlineMode.Days
                        ? "PutUpForFirstAcceptSettings.DeadlineType.Days"
                        : "PutUpForFirstAcceptSettings.DeadlineType.Hours",
                    new object[] { settings.RespondIn },
                    renderingParameters));

            // This row takes its unit from RespondInType as well, so both rows always show the
            // same unit.
            options.Add(
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    "PutUpForFirstAcceptSettings.DeadlineOption",
                    settings.RespondInType == PutUpForFirstAcceptSettingsForRole.DeadlineMode.Days
                        ? "PutUpForFirstAcceptSettings.DeadlineType.Days"
                        : "PutUpForFirstAcceptSettings.DeadlineType.Hours",
                    new object[] { settings.Deadline },
                    renderingParameters));

            // User names are joined with ", " in the order of settings.Users, and shown as one
            // plain value.
            options.Add(
                AutomatedActionHtmlRenderingHelper.GetOptionAsHtml(
                    "PutUpForFirstAcceptSettings.UsersOption",
                    string.Join(", ", settings.Users.Select(u => u.UserName).ToArray()),
                    renderingParameters));

            return options;
        }

        /// <summary>
        /// Maps the three role values used by GetSettingsAsHtml to their change-assignment keys,
        /// with 1000 mapping to the Translator key. Any other value returns an empty string.
        /// </summary>
        private static string GetRoleLocalizationKey(ushort role)
        {
            if (role == 1000)
            {
                return "PutUpForFirstAcceptSettings.ChangeAssignmentOption.Translator";
            }
            else if (role == 2000)
            {
                return "PutUpForFirstAcceptSettings.ChangeAssignmentOption.Reviewer1";
            }
            else if (role == 3000)
            {
                return "PutUpForFirstAcceptSettings.ChangeAssignmentOption.Reviewer2";
            }
            else
            {
                return "";
            }
        }
    }
}
