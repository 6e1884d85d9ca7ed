/*
 * Turns the text between '&' and ';' of an XML entity reference into one character. It returns a
 * result struct that carries either that character or an error message, rather than throwing. The
 * five predefined XML names are matched directly, '#x' prefixes a hexadecimal code, and '#'
 * prefixes a decimal one. Callers test IsSuccess or IsError on the result. XmlChunkSerializer
 * writes references in these same forms, such as &#x09; for a tab.
 */
using System;
using System.Globalization;

namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal static class EntityParser
    {
        public static EntityParserResult Parse(string entity)
        {
            // The switch compares case-sensitively. So 'AMP' reaches the default branch, has no
            // '#' prefix, and ends in the generic error.
            switch (entity)
            {
                case "quot":
                    return EntityParserResult.Success('"');
                case "apos":
                    return EntityParserResult.Success('\'');
                case "lt":
                    return EntityParserResult.Success('<');
                case "gt":
                    return EntityParserResult.Success('>');
                case "amp":
                    return EntityParserResult.Success('&');
                // A null entity must not reach the default branch, because calling StartsWith on
                // null would throw. It breaks out instead and gets the generic error, with the
                // entity concatenated as empty text.
                case null:
                    break;
                default:
                    // The '#x' test must come before the '#' test, because every hex reference
                    // also starts with '#'. Example: '#x41' gives the substring '41', which parses
                    // as hex 65 and is returned as 'A'.
                    if (entity.StartsWith("#x"))
                    {
                        const int prefixLength = 2;
                        // A bare '#x' has nothing after the prefix, so it fails here and gets the
                        // hex-specific error message.
                        if (entity.Length > prefixLength
                            && int.TryParse(entity.Substring(prefixLength), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var hexCharCode))
                        {
                            return EntityParserResult.Success(hexCharCode);
                        }

                        return EntityParserResult.Error("invalid unicode hex entity: &" + entity + ";");
                    }
                    else if (entity.StartsWith("#"))
                    {
                        const int prefixLength = 1;
                        // Example: '#65' parses as decimal 65. '#X41' also lands in this branch,
                        // because the '#x' test is case-sensitive; it then fails decimal parsing
                        // and gets the unicode entity error.
                        if (entity.Length > prefixLength 
                            && int.TryParse(entity.Substring(prefixLength), NumberStyles.Integer, CultureInfo.InvariantCulture, out var decCharCode))
                        {
                            return EntityParserResult.Success(decCharCode);
                        }

                        return EntityParserResult.Error("invalid unicode entity: &" + entity + ";");
                    }
                    break;
            }

            return EntityParserResult.Error("invalid entity: " + entity + ";");
        }
    }

    /// <summary>
    /// Holds either a character or an error text. The factories set exactly one of them, and
    /// IsSuccess and IsError are derived from which field is set.
    /// </summary>
    internal readonly struct EntityParserResult
    {
        private readonly char? character;
        private readonly string errorDescription;

        private EntityParserResult(char? character, string errorDescription)
        {
            this.character = character;
            this.errorDescription = errorDescription;
        }

        public static EntityParserResult Success(char character)
        {
            return new EntityParserResult(character, null);
        }

        public static EntityParserResult Success(int charCode)
        {
            return new EntityParserResult((char)charCode, null);
        }

        public static EntityParserResult Error(string error)
        {
            return new EntityParserResult(null, error);
        }

        public char? Character => character;
        public string ErrorDescription => errorDescription;

        public bool IsSuccess => character != null;
        public bool IsError => errorDescription != null;
    }
}
