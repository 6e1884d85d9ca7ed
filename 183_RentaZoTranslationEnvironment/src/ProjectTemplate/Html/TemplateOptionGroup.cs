namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
    using System.Collections.Generic;
    using RentaZo.Common;
    using RentaZo.Languages;
    using System.Web;

    /// <summary>
    /// Represents an option group for the project template.
    /// </summary>
    public class TemplateOptionGroup
    {
        #region ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateOptionGroup"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        public TemplateOptionGroup(List<TemplateOptionAsHtml> options)
        {
            // The list is kept by reference, and GroupName stays null, so the group renders
            // without a heading.
            this.Options = options;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateOptionGroup"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="options">The options.</param>
        public TemplateOptionGroup(string key, List<TemplateOptionAsHtml> options)
            : this(options)
        {
            // A null key leaves the group untitled, the same as the single-argument constructor.
            // Otherwise, the localized heading is HTML-encoded.
            if (key != null)
            {
                this.GroupName = HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString(key));
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        public List<TemplateOptionAsHtml> Options { get; private set; }
        #endregion

        #region static methods

        /// <summary>
        /// Creates an option group with a language.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="options">The options.</param>
        /// <returns>A <see cref="TemplateOptionGroup"/> instance.</returns>
        public static TemplateOptionGroup WithLanguage(Language language, List<TemplateOptionAsHtml> options)
        {
            var result = new TemplateOptionGroup(options)
            {
                GroupName = HttpUtility.HtmlEncode(language.DisplayName),
            };

            return result;
        }

        /// <summary>
        /// Creates an option group with automated action trigger.
        /// </summary>
        /// <param name="trigger">The automated action trigger.</param>
        /// <param name="options">The options.</param>
        /// <returns>A <see cref="TemplateOptionGroup"/> instance.</returns>
        public static TemplateOptionGroup WithAutomatedActionTrigger(AutomatedActionTriggers trigger, List<TemplateOptionAsHtml> options)
        {
            var result = new TemplateOptionGroup(options)
            {
                GroupName = HttpUtility.HtmlEncode(trigger.LocalizedName()),
            };

            return result;
        }
        #endregion
    }
}
