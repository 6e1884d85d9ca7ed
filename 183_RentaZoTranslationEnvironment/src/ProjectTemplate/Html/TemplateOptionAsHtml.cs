namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using RentaZo.Common;
    using RentaZo.Languages;
    using System.Web;

    /// <summary>
    /// Represents an option as Html.
    /// </summary>
    public class TemplateOptionAsHtml
    {
        /// <summary>
        /// Gets the option.
        /// </summary>
        public string Option { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Initializes new instace for the <see cref="TemplateOptionAsHtml" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public TemplateOptionAsHtml(string key, string value)
        {
            // This constructor stores both texts unchanged. Callers must HTML-encode them first.
            this.Option = key;
            this.Value = value;
        }

        /// <summary>
        /// Initializes new instance of the <see cref="TemplateOptionAsHtml" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public TemplateOptionAsHtml(string value)
        {
            // Option stays null here, and Value is stored unencoded.
            this.Value = value;
        }

        /// <summary>
        /// Initializes new instance of the <see cref="TemplateOptionAsHtml" /> class.
        /// </summary>
        private TemplateOptionAsHtml()
        {
        }

        /// <summary>
        /// Creates an option with localized key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>A <see cref="TemplateOptionAsHtml" />.</returns>
        public static TemplateOptionAsHtml WithLocalization(string key, string value)
        {
            // This uses plain GetString, unlike the Tricky variants below.
            return WithHtmlEncoded(RentaZoResourceManager.Instance.GetString(key), value);
        }

        /// <summary>
        /// Creates a "tricky localized" option with "Not set" fallback value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>A <see cref="TemplateOptionAsHtml"/>.</returns>
        public static TemplateOptionAsHtml WithTrickyLocalizationFallbackValueNotSet(string key, string value)
        {
            // Both null and empty values become the localized "Not set" text.
            return WithTrickyLocalization(key, string.IsNullOrEmpty(value) ? RentaZoResourceManager.Instance.GetTrickyString("ProjectTemplate.NotSet") : value);
        }

        /// <summary>
        /// Creates an option with "tricky localized" key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>A <see cref="TemplateOptionAsHtml" />.</returns>
        public static TemplateOptionAsHtml WithTrickyLocalization(string key, string value)
        {
            return WithHtmlEncoded(RentaZoResourceManager.Instance.GetTrickyString(key), value);
        }

        /// <summary>
        /// Creates an option with "tricky localized" key and bool value.
        /// </summary>
        /// <param name="key">The localized key.</param>
        /// <param name="value">The option's bool value.</param>
        /// <returns>A <see cref="TemplateOptionAsHtml" /> instance.</returns>
        public static TemplateOptionAsHtml WithTrickyLocalization(string key, bool value)
        {
            // The bool is rendered through a shared helper, so every flag uses the same true or
            // false wording.
            return WithHtmlEncoded(RentaZoResourceManager.Instance.GetTrickyString(key), ProjectTemplateHtmlRenderingHelper.GetTrueFalseOptionValue(value));
        }

        /// <summary>
        /// Creates an option with language.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="value">The value.</param>
        /// <returns>A <see cref="TemplateOptionAsHtml" />.</returns>
        public static TemplateOptionAsHtml WithLanguage(Language language, string value)
        {
            return WithHtmlEncoded(language.DisplayName, value);
        }

        /// <summary>
        /// Creates an option with automated action's method name.
        /// </summary>
        /// <param name="automatedActionType">The <see cref="AutomatedActionTypes" /> instance.</param>
        /// <param name="value">The value.</param>
        /// <returns>A <see cref="TemplateOptionAsHtml" />.</returns>
        public static TemplateOptionAsHtml WithAutomatedActionType(AutomatedActionTypes automatedActionType, string value)
        {
            return WithHtmlEncoded(automatedActionType.LocalizedName(), value);
        }

        /// <summary>
        /// Creates an option with "Html.HttpUtility.HtmlEncoded"-ed value.
        /// </summary>
        /// <param name="key">Option's name</param>
        /// <param name="value">Option's value</param>
        /// <returns>A <see cref="TemplateOptionAsHtml" />.</returns>
        private static TemplateOptionAsHtml WithHtmlEncoded(string key, string value)
        {
            // All factory methods route through here, so both the label and the value are encoded
            // exactly once. Passing already-encoded text would encode it twice.
            var templateOptionAsHtml = new TemplateOptionAsHtml()
            {
                Option = HttpUtility.HtmlEncode(key),
                Value = HttpUtility.HtmlEncode(value),
            };

            return templateOptionAsHtml;
        }
    }
}
