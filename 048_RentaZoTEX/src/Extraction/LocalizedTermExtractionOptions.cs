using RentaZo.Common;
using RentaZo.Controls.ResFx;
using RentaZo.TEX.Stopwords;

using System.Globalization;

namespace RentaZo.TEX.Extraction
{

/// <summary>Holds the localized version of the term extraction options.</summary>
public class LocalizedTermExtractionOptions
{
    /// <summary>Gets the maximum expression length.</summary>
    /// <value>The maximum expression length.</value>
    public int MaxExpressionLength
    {
        get;
        private set;
    }

    /// <summary>Gets the minimum frequency.</summary>
    /// <value>The minimum frequency.</value>
    public int MinFrequency
    {
        get;
        private set;
    }

    /// <summary>Gets the expression delimiters.</summary>
    /// <value>The expression delimiters.</value>
    public string ExpressionDelimiters
    {
        get;
        private set;
    }

    /// <summary>Gets the length factor.</summary>
    /// <value>The length factor.</value>
    public double LengthFactor
    {
        get;
        private set;
    }

    /// <summary>Gets the minimum length of the single words to consider.</summary>
    /// <value>The minimum length of the single words to consider.</value>
    public int SingleWordMinLength
    {
        get;
        private set;
    }

    /// <summary>Gets the minimum frequency for the single word.</summary>
    /// <value>The minimum frequency for the single word.</value>
    public int SingleWordMinFrequency
    {
        get;
        private set;
    }

    /// <summary>Gets the stopwords resource' name.</summary>
    /// <value>The stopwords resource's name.</value>
    public string StopwordsResourceName
    {
        get;
        private set;
    }

    /// <summary>Gets a localized text representing the translation document source option.</summary>
    public string TranslationDocumentSource
    {
        get;
        private set;
    }

    /// <summary>Gets a localized text representing the TM source option.</summary>
    public string TMSource
    {
        get;
        private set;
    }

    /// <summary>Gets a localized text representing the LiveDocs source option.</summary>
    public string LiveDocsSource
    {
        get;
        private set;
    }

    /// <summary>Gets a localized text representing the TB source option.</summary>
    public string TBSource
    {
        get;
        private set;
    }

    /// <summary>Gets a localized text telling whether words containing numbers are ignored.</summary>
    /// <value>Localized Yes or No.</value>
    public string IgnoreWordsWithNumbers
    {
        get;
        private set;
    }

    /// <summary>
	/// Initializes a new instance of the <see cref="LocalizedTermExtractionOptions" /> class.
	/// </summary>
    private LocalizedTermExtractionOptions()
    {
    }

    /// <summary>Loads a new <see cref="LocalizedTermExtractionOptions" /> instance from the specified <see cref="TermExtractionOptions" />.</summary>
    /// <param name="options">The options source.</param>
    /// <returns>A new instance with values localized to the current locale.</returns>
    public static LocalizedTermExtractionOptions LoadFrom(TermExtractionOptions options)
    {
        // The private constructor means instances only come from here, so every property is filled
        // from one options object and then stays read-only.
        LocalizedTermExtractionOptions result = new LocalizedTermExtractionOptions();
        result.LoadTextualOptions(options);
        result.LoadNumericOptions(options);
        return result;
    }

    private void LoadTextualOptions(TermExtractionOptions options)
    {
        // Each source option is shown through a resource key built from its enum type name and
        // value, so adding an enum member needs a matching localized string.
        TranslationDocumentSource = EnumToTrickyString(options.TranslationDocumentSource);
        TMSource = EnumToTrickyString(options.TMSource);
        LiveDocsSource = EnumToTrickyString(options.LiveDocsSource);
        TBSource = EnumToTrickyString(options.TBSource);
        const string ignoreNumbersKeyFormat = "LocalizedTermExtractionOptions.IgnoreWordsWithNumbers.{0}";
        // Yes and No are looked up as separate keys rather than formatting the bool, so the
        // displayed word follows the resource culture.
        IgnoreWordsWithNumbers = options.IgnoreWordsWithNumbers ? RentaZoResourceManager.Instance.GetTrickyString(string.Format(ignoreNumbersKeyFormat, "Yes"), (CultureInfo)null) : RentaZoResourceManager.Instance.GetTrickyString(string.Format(ignoreNumbersKeyFormat, "No"), (CultureInfo)null);
        // The "None" text is assigned first so the name stays meaningful when no stopword list is
        // chosen or its resource cannot be found.
        StopwordsResourceName = RentaZoResourceManager.Instance.GetTrickyString("LocalizedTermExtractionOptions.StopwordsResourceName.None", (CultureInfo)null);
        if (options.StopwordsResource != null)
        {
            // The list is looked up by both its URL and its Guid; a null result leaves the "None"
            // text in place instead of failing.
            RentaZo.Common.ResFx.ResourceInfo info = ClientResourceManager.Instance.GetResourceInfo(options.StopwordsResource.Url, "Stopwords", options.StopwordsResource.Guid, false);
            if (info != null)
                StopwordsResourceName = StopwordsHelper.GetDisplayName(info);
        }
    }

    private string EnumToTrickyString(System.Enum value)
    {
        // A TMSource value of Local, for example, gives the key
        // "LocalizedTermExtractionOptions.TMSource.Local".
        string key = string.Format("LocalizedTermExtractionOptions.{0}.{1}", value.GetType().Name, value);
        return RentaZoResourceManager.Instance.GetTrickyString(key, (CultureInfo)null);
    }

    /// <summary>
    /// These values are copied as they are, since numbers and delimiters need no translation.
    /// </summary>
    private void LoadNumericOptions(TermExtractionOptions options)
    {
        MaxExpressionLength = options.MaxExpressionLength;
        MinFrequency = options.MinFrequency;
        ExpressionDelimiters = options.ExpressionDelimiters;
        LengthFactor = options.LengthFactor;
        SingleWordMinLength = options.SingleWordMinLength;
        SingleWordMinFrequency = options.SingleWordMinFrequency;
    }
}
}
