/*
 * Wraps a single language code and converts between code strings and LanguageInfo objects; every
 * parser only wraps the string and checks nothing.
 */
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class LanguageInfo
    {
        [DataMember]
        public readonly string Code;

        public LanguageInfo(string code)
        {
            this.Code = code;
        }

        public static LanguageInfo ParseCode(string code)
        {
            return new LanguageInfo(code);
        }

        /// <summary>
        /// Split runs at once, so a null list throws here, but the Select is lazy; empty parts are
        /// kept, so "en;;de" yields three infos, the middle one with an empty code.
        /// </summary>
        public static IEnumerable<LanguageInfo> ParseCodeList(string list)
        {
            return list.Split(';').Select(ParseCode);
        }
        public static IEnumerable<LanguageInfo> ParseCode(string[] codes)
        {
            return codes.Select(ParseCode);
        }

        /// <summary>
        /// Also lazy: a null element in infos throws only when the result is enumerated.
        /// </summary>
        public static IEnumerable<string> ToCodes(LanguageInfo[] infos)
        {
            return infos.Select(i => i.Code);
        }
    }
}
