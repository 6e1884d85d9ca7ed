using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using RentaZo.MTInterfaces;

namespace RentaZo.GoogleMT
{
    /// <summary>
    /// General settings for Google MT.
    /// </summary>
    public class GoogleMTOptionsGeneral
    {
        /// <summary>
        /// Default request timeout in seconds.
        /// </summary>
        public static int DefaultTimeoutSec = 30;

        /// <summary>
        /// Default minimum text length for block detection.
        /// </summary>
        public static int DefaultMinTextLenForBlockDetection = 3;

        /// <summary>
        /// Default maximum text length for block detection.
        /// </summary>
        public static int DefaultMaxTextLenForBlockDetection = 200;

        /// <summary>
        /// Can be either HTML or XML.
        /// </summary>
        public enum RequestFormattingOption
        {
            /// <summary>
            /// Without an initializer the requestFormatting field starts as the first member, so
            /// new settings default to HTML. Reordering these members changes that default.
            /// </summary>
            HTML,
            XML
        }

        /// <summary>
        /// Defines how the connector takes formatting and tags from the request into account when sending the request to MT engine.
        /// </summary>
        public enum FormattingAndTagUsageOption
        {
            /// <summary>
            /// Interface shows plain text, this string is sent as is to MT engine without formatting.
            /// </summary>
            Plaintext,

            /// <summary>
            /// Interface shows plain text with formatting tags, the sub request with these tags will be masked and restored after the response. MT engine is instructed to not touch <code>("&lt;tag id=\"...\"&gt;&lt;/tag&gt;")</code>
            /// </summary>
            OnlyFormatting,

            /// <summary>
            /// Interface shows tokens of the request with tags and formatting; some tags need to be inserted in the sent request to get a valid googlemt request. (e.g. closing tags)
            /// </summary>
            BothFormattingAndTag
        }

        private string referer = "localhost";
        private bool insertRequiredTags = true;

        /// <summary>
        /// Defaults to the first enum member, HTML, until set.
        /// </summary>
        private RequestFormattingOption requestFormatting;

        /// <summary>
        /// Defaults to Plaintext, the member with value 0, until set.
        /// </summary>
        private FormattingAndTagUsageOption formattingAndTagUsage;

        /// <summary>
        /// Initialised from the static defaults when the object is created. Changing a static
        /// default later affects only objects created afterwards.
        /// </summary>
        private int timeoutSec = DefaultTimeoutSec;

        private int minTextLenForBlockDetection = DefaultMinTextLenForBlockDetection;

        private int maxTextLenForBlockDetection = DefaultMaxTextLenForBlockDetection;

        private Regex exclusionRegex;

        private string exclusionRegexPattern;

        /// <summary>
        /// The translation service's address (its translate call; the languages call is beside it); none: Google's.
        /// </summary>
        public string ServiceUrl { get; set; }

        /// <summary>
        /// Referer is set to this value at each connection.
        /// </summary>
        public string Referer
        {
            get { return this.referer; }
            set { this.referer = value; }
        }

        /// <summary>
        /// Insert tags that are required by the MT engine but were not present in the request.
        /// </summary>
        public bool InsertRequiredTags
        {
            get
            {
                return this.insertRequiredTags;
            }

            set { this.insertRequiredTags = value; }
        }

        /// <summary>
        /// Gets or sets the request fromatting option for <c>GoogleMTOptionsGeneral</c>.
        /// </summary>
        /// <return>
        /// The request fromatting option for <c>GoogleMTOptionsGeneral</c>.
        /// </return>
        public RequestFormattingOption RequestFromatting
        {
            get { return this.requestFormatting; }
            set { this.requestFormatting = value; }
        }

        /// <summary>
        /// Gets or sets the formatting and tag usage.
        /// </summary>
        /// <return>
        /// Defines how the connector takes formatting and tags from the request into account when sending the request to MT engine.
        /// </return>
        [XmlIgnore]
        public FormattingAndTagUsageOption FormattingAndTagUsage
        {
            get { return this.formattingAndTagUsage; }
            set { this.formattingAndTagUsage = value; }
        }

        /// <summary>
        /// Serializes <see cref="FormattingAndTagUsage"/> as an integer value.
        /// </summary>
        /// <return>
        /// Defines how the connector takes formatting and tags from the request into account when sending the request to MT engine.
        /// </return>
        [XmlElement("FormattingAndTagUsage")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public int FormattingAndTagUsageInt32
        {
            // The enum is stored as its integer value, so reordering or inserting members of
            // FormattingAndTagUsageOption changes the meaning of saved settings: 0 is Plaintext, 1
            // OnlyFormatting, 2 BothFormattingAndTag.
            get { return (int)this.FormattingAndTagUsage; }
            // The cast does not check range, so a stored value such as 7 loads as an undefined
            // FormattingAndTagUsageOption rather than failing.
            set { this.FormattingAndTagUsage = (FormattingAndTagUsageOption)value; }
        }

        /// <summary>
        /// Gets or sets the timeout sec.
        /// </summary>
        internal int TimeoutSec
        {
            // Internal, so the XML serializer, which handles only public members, neither saves
            // nor loads it. Each new instance starts at DefaultTimeoutSec.
            get { return this.timeoutSec; }
            set
            {
                this.timeoutSec = value;
            }
        }

        /// <summary>
        /// Gets or sets the min text len for block detection.
        /// </summary>
        internal int MinTextLenForBlockDetection
        {
            // Internal and so not serialized; always starts at DefaultMinTextLenForBlockDetection.
            // Nothing here checks that it stays at or below the maximum.
            get { return this.minTextLenForBlockDetection; }
            set
            {
                this.minTextLenForBlockDetection = value;
            }
        }

        /// <summary>
        /// Gets or sets the max text len for block detection.
        /// </summary>
        internal int MaxTextLenForBlockDetection
        {
            // Internal and so not serialized; always starts at DefaultMaxTextLenForBlockDetection,
            // 200 unless the static default is changed.
            get { return this.maxTextLenForBlockDetection; }
            set
            {
                this.maxTextLenForBlockDetection = value;
            }
        }

        /// <summary>
        /// Gets or sets the exclusion regex.
        /// </summary>
        [XmlIgnore]
        public System.Text.RegularExpressions.Regex ExclusionRegex
        {
            get
            {
                // Built once from the stored pattern and cached. Null when the pattern is null or
                // empty, so callers must handle a null regex. An invalid pattern throws here, on
                // first read, not when the pattern is set.
                if (this.exclusionRegex == null && !string.IsNullOrEmpty(this.exclusionRegexPattern))
                {
                    this.exclusionRegex = new Regex(this.exclusionRegexPattern);
                }

                return this.exclusionRegex;
            }

            set
            {
                // Setting the regex directly does not update ExclusionRegexPattern. Only the
                // pattern is serialized, so a regex assigned here is not saved, and a later
                // pattern assignment discards it.
                this.exclusionRegex = value;
            }
        }

        /// <summary>
        /// Gets or sets the exclusion regex pattern.
        /// </summary>
        public string ExclusionRegexPattern
        {
            get
            {
                return this.exclusionRegexPattern;
            }

            set
            {
                this.exclusionRegexPattern = value;
                // Drops the cached regex so the next read of ExclusionRegex rebuilds it from the
                // new pattern. Without this, a changed pattern would keep matching with the old
                // regex.
                this.exclusionRegex = null;
            }
        }
    }

    /// <summary>
    /// Secure settings for Google MT (API key).
    /// </summary>
    public class GoogleMTOptionsSecure
    {
        /// <summary>
        /// Starts empty rather than null, so a new instance without a key yields an empty string.
        /// </summary>
        private string apiKey = string.Empty;

        /// <summary>
        /// Gets or sets the api key.
        /// </summary>
        public string ApiKey
        {
            get { return this.apiKey; }
            set { this.apiKey = value; }
        }
    }

    /// <summary>
    /// Google MT provider settings: API key plus general settings.
    /// </summary>
    public class GoogleMTOptions : PluginSettingsObject<GoogleMTOptionsGeneral, GoogleMTOptionsSecure>
    {
        #region Constructors

        /// <summary>
        /// Builds the options from stored plug-in settings; the base type handles restoring the
        /// general and secure parts.
        /// </summary>
        public GoogleMTOptions(PluginSettings serializedSettings) : base(serializedSettings) { }

        /// <summary>
        /// Builds the options from already populated general and secure settings objects.
        /// </summary>
        public GoogleMTOptions(GoogleMTOptionsGeneral generalSettings, GoogleMTOptionsSecure secureSettings) : base(generalSettings, secureSettings) { }

		#endregion
	}
}
