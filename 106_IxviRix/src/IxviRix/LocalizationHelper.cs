/*
 * Supplies user-interface and option texts. Each key is looked up in the host environment's
 * resources under the QuavaFen group and falls back to an English default from defaultTexts. The
 * same table translates between a localized display string and its English default in both
 * directions, which lets callers compare a localized choice against the English value, as
 * GetOption in QuavaFenSession does. The instance is a process-wide singleton whose environment
 * comes from SetEnvironment, and GetResourceString and the methods that call it need that to have
 * happened first.
 */
using RentaZo.MTInterfaces;
using System.Collections.Generic;

namespace IxviRix
{
    class LocalizationHelper
    {
        /// <summary>
        /// Created eagerly when the class is first used; the private constructor keeps every caller
        /// on this one instance.
        /// </summary>
        private static LocalizationHelper instance = new LocalizationHelper();
        IEnvironment environment;

        private LocalizationHelper()
        {
        }

        public static LocalizationHelper Instance
        {
            get { return instance; }
        }


        public void SetEnvironment(IEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// Reverse lookup that asks the environment for each key's localized text and returns the
        /// English default of the first key whose text equals the input exactly. Example: if the
        /// host localizes TagsAndFormattingOptionAll as some word, passing that word returns All.
        /// With no match the result is None, so an unknown string is read as the None option. Each
        /// row costs one resource lookup.
        /// </summary>
        public string MatchResourceStringToRealValueString(string translation)
        {
            foreach (var row in defaultTexts)
            {
                string resourceString = GetResourceString(row.Key);
                if (resourceString == translation)
                {
                    return row.Value;
                }
            }
            return defaultTexts["TagsAndFormattingOptionNone"];
        }

        /// <summary>
        /// Forward lookup from an English default to its localized text. The comparison is exact
        /// and case-sensitive, and any unknown value maps to the localized None text.
        /// </summary>
        public string MatchRealValueStringToResourceString(string translation)
        {
            foreach (var row in defaultTexts)
            {
                if (row.Value == translation)
                {
                    return GetResourceString(row.Key);
                }
            }
            return GetResourceString("TagsAndFormattingOptionNone");

        }
        /// <summary>
        /// True only if the value equals one of the English defaults exactly, case included. It
        /// makes no resource lookup, so it works before an environment is set.
        /// </summary>
        public bool ValueStringIsDefault(string value)
        {
            foreach (var row in defaultTexts)
            {
                if (row.Value == value)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Maps resource keys to English fallback texts. Every key passed to GetResourceString must
        /// be in this table, because the fallback indexer throws KeyNotFoundException for a missing
        /// key.
        /// </summary>
        Dictionary<string, string> defaultTexts = new Dictionary<string, string>()
        {
            {"GroupBoxAuthenticationText", "Authentication"},
            {"GroupBoxAvailability", "Available language pairs and templates" },
            {"OptionsFormText", "QuavaFen plugin settings" },
            {"lblAPIEndpoint", "QuavaFen Endpoint:" },
            {"btnEditAPIEndpoint1", "Edit" },
            {"btnEditAPIEndpoint2", "Save" },
            {"lblPasswordText", "QuavaFen Token:" },
            {"btnValidateText", "Validate" },
            {"langPairsToTemplateC0Text", "Language pair" },
            {"langPairsToTemplateC1Text", "Template" },
            {"langPairsToTemplateC2Text", "Tags and Formatting" },
            {"TagsAndFormattingOptionNone", "None" },
            {"TagsAndFormattingOptionOnlyFormatting", "Only Formatting" },
            {"TagsAndFormattingOptionAll", "All" },
            {"btnOKText", "OK" },
            {"btnCancelText", "Cancel" },
            {"btnHelpText", "Help" },
            {"lnklblCmtLinkText", "No templates available. Open the QuavaFen console, create templates and revalidate." },
            {"lblAuthStatusSuccess", "Authentication successful" },
            {"lblAuthStatusFail", "Authentication failed" },
            {"AbortMessageText", "Are you sure you want to close this window? Any changes made will not be saved." },
            {"AbortMessageCaption", "Close without Saving" },
            {"LoginErrorMessageCommunicationText", "There was an error during the communication with the service." },
            {"LoginErrorMessageInvalidEmptyTitle", "Your CMT Token is invalid." },
            {"LoginErrorMessageInvalidEmptyText", "Please make sure to enter the token exactly as you find it on the CMT website." },
            {"LoginErrorMessageCaption", "Could not authenticate" },
        };


        public string GetResourceString(string key)
        {
            // Throws NullReferenceException if SetEnvironment has not yet supplied an environment.
            string returnValue = this.environment.GetResourceString("QuavaFen", key);
            // A resource that comes back as "MTPlugin.QuavaFen." plus the key is treated as
            // missing and falls through to the default.
            if (!string.IsNullOrEmpty(returnValue) && returnValue == ("MTPlugin.QuavaFen." + key)) returnValue = "";
            if (string.IsNullOrEmpty(returnValue))
            {
                // Reached for both a null or empty answer and the placeholder answer cleared just
                // above.
                returnValue = this.defaultTexts[key];
            }
            return returnValue;
        }
    }
}
