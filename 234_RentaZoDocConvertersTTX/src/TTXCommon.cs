/*
 * Classifies XML text by its content, treating a string as whitespace only when every character
 * passes CharType.isWhiteSpace.
 */
using System.Xml;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
    /// This class is utility class for TTXImport
    /// </summary>
    internal class TTXCommon
    {
        public static XmlNodeType GetXmlNodeType(XmlTextReader orig)
        {
            // Whitespace, Text and SignificantWhitespace nodes are reported as Whitespace when
            // their value is all whitespace, which includes an empty value, and as Text otherwise.
            // As a result, SignificantWhitespace is never returned, and other node types pass
            // through unchanged.
            switch (orig.NodeType)
            {
                case XmlNodeType.Whitespace:
                case XmlNodeType.Text:
                case XmlNodeType.SignificantWhitespace:
                    bool isWhitespace = true;
                    for (int i = 0; i < orig.Value.Length; i++)
                    {
                        if (!RentaZo.CoreStructures.CharType.isWhiteSpace(orig.Value[i]))
                        {
                            isWhitespace = false;
                            break;
                        }
                    }

                    if (isWhitespace)
                    {
                        return XmlNodeType.Whitespace;
                    }
                    else
                    {
                        return XmlNodeType.Text;
                    }

                default:
                    return orig.NodeType;
            }
        }

        /// <summary>
        /// Applies the same test to a plain string; an empty string counts as whitespace.
        /// </summary>
        public static bool IsWsText(string value)
        {
            bool isWhitespace = true;
            for (int i = 0; i < value.Length; i++)
            {
                if (!RentaZo.CoreStructures.CharType.isWhiteSpace(value[i]))
                {
                    isWhitespace = false;
                    break;
                }
            }

            return isWhitespace;
        }
    }
}
