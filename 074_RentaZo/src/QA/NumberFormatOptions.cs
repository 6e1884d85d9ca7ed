using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;


namespace RentaZo.QA {
  /// <summary>
  /// Number format options to use when parsing a sentence about numeric format.
  /// </summary>
  [Serializable]
  public class NumberFormatOptions {

    /// <summary>
    /// Not serialized directly; LangCode travels through the Lang element below.
    /// </summary>
    [XmlIgnore]
    public string LangCode;

    /// <summary>
    /// Reading builds a new wrapper each time; writing null clears LangCode.
    /// </summary>
    [XmlElement("Lang")]
    public QAConfigurations.XmlSerializableLangClass XmlSerializableLang {
      get { return new QAConfigurations.XmlSerializableLangClass { ShortName = LangCode }; }
      set { LangCode = (value == null) ? null : value.ShortName; }
    }

    /// <summary>
    /// Held in GroupDelimiterSmall to mean that small numbers take no group delimiter;
    /// NoGroupingForSmallNumbers tests exactly this value.
    /// </summary>
    public const char NoGroupDelimiterChar = '\0';

    /// <summary>
    /// The constructors and SetNoGroupingForSmallNumbers only ever set this to GroupDelimiterLarge
    /// or NoGroupDelimiterChar.
    /// </summary>
    public char GroupDelimiterSmall;

    public char GroupDelimiterLarge;

    public char DecimalSymbol = '.';

    /// <summary>
    /// OptionalField lets binary data written without this field still deserialize.
    /// </summary>
    [OptionalField]
    public bool ForceGrouping = false; // allow grouping of any number of digits if a delimeter is given

    [OptionalField]
    public char NegativeSign = '-';

    public NumberFormatOptions() { }

    public NumberFormatOptions(string langCode, bool noGroupingForSmallNumbers, char groupDelimiter, char decimalSymbol, char negativeSign, bool alwaysGroup) {
      LangCode = langCode;
      GroupDelimiterSmall = noGroupingForSmallNumbers ? NoGroupDelimiterChar : groupDelimiter;
      GroupDelimiterLarge = groupDelimiter;
      DecimalSymbol = decimalSymbol;
      ForceGrouping = alwaysGroup;
      NegativeSign = negativeSign;
    }

    public NumberFormatOptions(NumberSettings numberSettings) {
      LangCode = numberSettings.LanguageCode;
      GroupDelimiterSmall = numberSettings.NoGrouping ? NoGroupDelimiterChar : numberSettings.NumberGroupingChar;
      GroupDelimiterLarge = numberSettings.NumberGroupingChar;
      DecimalSymbol = numberSettings.DecimalSeparator;
      ForceGrouping = numberSettings.ForceGrouping;
      NegativeSign = numberSettings.NegativeSign;
    }

    public bool NoGroupingForSmallNumbers() {
      return (GroupDelimiterSmall == NoGroupDelimiterChar);
    }

    /// <summary>
    /// Re-enabling copies the current large delimiter, so set GroupDelimiterLarge first.
    /// </summary>
    public void SetNoGroupingForSmallNumbers(bool nogrouping) {
      if(nogrouping)
        GroupDelimiterSmall = NoGroupDelimiterChar;
      else
        GroupDelimiterSmall = GroupDelimiterLarge;
    }

    public char GetGroupingChar() {
      return GroupDelimiterLarge;
    }

    ///<summary>
    ///Gets the language specific default number formatting options for a language code, using lesser language's default number settings for variant culture codes if possible
    ///</summary>
    ///<param name="langCode">rentaZo language code</param>
    ///<returns>Language specific default number formatting options</returns>
    public static NumberFormatOptions GetDefaultNumberFormatOptions(string langCode) {
      LanguageDataItem numberSpecificLanguageData = LanguageData.GetLanguageSpecificData(langCode);
      if (numberSpecificLanguageData == null)
        throw new ArgumentException("This language code does not exist in rentaZo.");

      // Fallback order: the exact code, then the first three characters of a six-character code,
      // then "eng". For example, a six-character code with no NumberSettings uses the settings of
      // its first three characters.
      if (numberSpecificLanguageData.NumberSettings == null && numberSpecificLanguageData.LanguageCode.Length == 6) //numberSpecificLanguageData is a culture code and has no language specific number settings
        numberSpecificLanguageData = LanguageData.GetLanguageSpecificData(numberSpecificLanguageData.LanguageCode.Substring(0, 3)); //NumberSettings of lesser language (if exists) will be used
      if (numberSpecificLanguageData == null || numberSpecificLanguageData.NumberSettings == null)
        numberSpecificLanguageData = LanguageData.GetLanguageSpecificData("eng"); //fallback to English (if lesser language does not exist or doesn't have NumberSettings)

      NumberSettings numberSettings = numberSpecificLanguageData.NumberSettings;

      return new NumberFormatOptions(numberSettings);
    }

    public NumberFormatOptions Clone() {
      // GroupDelimiterSmall is rebuilt from NoGroupingForSmallNumbers, so the clone keeps only
      // "none" or "same as large" for small numbers.
      NumberFormatOptions result = new NumberFormatOptions(LangCode, NoGroupingForSmallNumbers(), GroupDelimiterLarge, DecimalSymbol, NegativeSign, ForceGrouping);
      return result;
    }

  }
}
