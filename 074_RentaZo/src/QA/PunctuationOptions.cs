/*
 * Holds a language code and a list of punctuation marks used to validate a sentence's punctuation.
 * The list is filled either by serialization through the PunctuationMarks property or by one of
 * two static factories that read language data. The two factories differ only when the language
 * defines no marks: one returns an empty list and the other falls back to the shared default
 * marks.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.QA {
  /// <summary>
  /// Punctuation options to use when validating the punctuation of a sentence.
  /// </summary>
  [Serializable]
  public class PunctuationOptions {

    [XmlIgnore]
    public string LangCode;

    /// <summary>
    /// The getter builds a new wrapper on each read, so changing the returned object does not
    /// change LangCode; setting null clears LangCode.
    /// </summary>
    [XmlElement("Lang")]
    public QAConfigurations.XmlSerializableLangClass XmlSerializableLang {
      get { return new QAConfigurations.XmlSerializableLangClass { ShortName = LangCode }; }
      set { LangCode = (value == null) ? null : value.ShortName; }
    }

    private List<QAPunctuationMark> punctuationMarks;

    /// <summary>
    /// Creating the list here keeps PunctuationMarksCount and the getter from failing on a new
    /// instance.
    /// </summary>
    public PunctuationOptions() {
      punctuationMarks = new List<QAPunctuationMark>();
    }

    [XmlIgnore]
    public int PunctuationMarksCount => punctuationMarks.Count;

    public QAPunctuationMark[] PunctuationMarks {
      // The getter returns a copy and the setter copies into a new list, so later edits to either
      // array do not reach the stored marks.
      get { return punctuationMarks.ToArray(); }
      set { punctuationMarks = new List<QAPunctuationMark>(value); }
    }

    /// <summary>
    /// Gets the language specific default punctuation options for a language code.
    /// </summary>
    /// <param name="langCode">rentaZo language code</param>
    /// <returns>Language specific default punctuation options.</returns>
    public static PunctuationOptions GetLangSpecificDefaultPunctuationOptions(string langCode) {
      LanguageDataItem punctuationMarkLanguageData = LanguageData.GetLanguageSpecificData(langCode);
      if (punctuationMarkLanguageData == null)
        throw new ArgumentException("This language code does not exist in rentaZo.");
      
      PunctuationOptions punctuationOptions = new PunctuationOptions();
      // The code is taken from the found data item, not from the argument.
      punctuationOptions.LangCode = punctuationMarkLanguageData.LanguageCode;
      // With no marks the result is an empty list, so the options end up with zero marks.
      IList<PunctuationMark> marks = (punctuationMarkLanguageData.PunctuationMarks.Count == 0) ? new List<PunctuationMark>() : punctuationMarkLanguageData.PunctuationMarks;

      // Each mark is copied into a QAPunctuationMark with the same mark, type and before and after
      // spacing.
      punctuationOptions.PunctuationMarks = marks.Select(item => new QAPunctuationMark(item.Mark, item.MarkType, item.SpaceBefore, item.SpaceAfter)).ToArray();

      return punctuationOptions;
    }

    public static PunctuationOptions GetDefaultPunctuationOptions(string langCode) {
      LanguageDataItem punctuationMarkLanguageData = LanguageData.GetLanguageSpecificData(langCode);
      if (punctuationMarkLanguageData == null)
        throw new ArgumentException("This language code does not exist in rentaZo.");

      PunctuationOptions punctuationOptions = new PunctuationOptions();
      punctuationOptions.LangCode = punctuationMarkLanguageData.LanguageCode;

      // Here an empty mark list is swapped for the general defaults, so this method always tries
      // to return some marks.
      IList<PunctuationMark> marks = (punctuationMarkLanguageData.PunctuationMarks.Count == 0) ? LanguageData.GetDefaultPunctuationMarks() : punctuationMarkLanguageData.PunctuationMarks;

      punctuationOptions.PunctuationMarks = marks.Select(item => new QAPunctuationMark(item.Mark, item.MarkType, item.SpaceBefore, item.SpaceAfter)).ToArray();

      return punctuationOptions;
    }
  }
}
