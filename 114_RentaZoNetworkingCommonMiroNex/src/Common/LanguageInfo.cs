/*
 * Wraps a language code string in a serializable object and converts it to and from code arrays
 * and ';'-separated lists, with no validation of the codes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
  [DataContract]
  public class LanguageInfo
  {
    [DataMember]
    public string Code { get; private set; }

    public LanguageInfo(string code)
    {
      Code = code;
    }

    public static LanguageInfo ParseCode(string code)
    {
      return new LanguageInfo(code);
    }

    public static IEnumerable<LanguageInfo> ParseCode(string[] codes)
    {
      return codes.Select(ParseCode);
    }

    /// <summary>
    /// Every ';' splits and empty pieces are kept, so "en;;de" gives three infos, the middle one
    /// with an empty code; Select is deferred, so the infos are built only when the result is
    /// enumerated.
    /// </summary>
    public static IEnumerable<LanguageInfo> ParseCodeList(string list)
    {
      return list.Split(';').Select(ParseCode);
    }

    public static IEnumerable<string> ToCodes(LanguageInfo[] infos)
    {
      return infos.Select(i => i.Code);
    }
  }
}
