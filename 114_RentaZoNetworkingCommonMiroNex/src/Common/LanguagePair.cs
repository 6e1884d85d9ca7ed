/*
 * Holds a source and target language pair whose codes are checked by Language.Validate when
 * constructed, and which round-trips through a "source#target" text form and a ';'-separated list
 * of such forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.MiroNex.Common
{
  [DataContract]
  public class LanguagePair
  {
    [DataMember]
    public string SourceLanguage { get; private set; }

    [DataMember]
    public string TargetLanguage { get; private set; }

    public LanguagePair(string sourceLanguage, string targetLanguage)
    {
      // Both codes go through Language.Validate before either property is set;
      // DataContractSerializer does not run this constructor when deserializing, so received pairs
      // skip these checks.
      Language.Validate(sourceLanguage);
      Language.Validate(targetLanguage);

      SourceLanguage = sourceLanguage;
      TargetLanguage = targetLanguage;
    }

    public string ToCombinedCode()
    {
      return SourceLanguage + "#" + TargetLanguage;
    }

    public static LanguagePair FromCombinedCode(string combinedCode)
    {
      var splitCodes = combinedCode.Split('#');
      // Exactly one '#' is accepted: "en#de" gives en and de, while "en" or "en#de#fr" throws.
      if (splitCodes.Length != 2) throw new System.ArgumentException("Invalid language code", "combinedCode");
      return new LanguagePair(splitCodes[0], splitCodes[1]);
    }

    public static IEnumerable<LanguagePair> ParseCombinedList(string list)
    {
      if (String.IsNullOrEmpty(list)) return new LanguagePair[] { };

      // Empty entries are dropped, so "en#de;;fr#it;" yields two pairs; the parsing is deferred,
      // so a malformed entry throws only when the result is enumerated.
      return list.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(FromCombinedCode);
    }

    public static string ToCombinedList(IEnumerable<LanguagePair> pairs)
    {
      // An empty sequence gives an empty string, which ParseCombinedList turns back into no pairs.
      return string.Join(";", pairs.Select(lp => lp.ToCombinedCode()));
    }
  }
}
