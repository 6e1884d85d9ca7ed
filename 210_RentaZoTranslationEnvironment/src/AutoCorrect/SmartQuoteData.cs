using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
    /// <summary>
    /// Defines the behaviour for a single quotation-mark, in 
    /// a single language.
    /// </summary>
    [Serializable]
    public class CharReplacement
    {
        //This is an implementation required for forward compatibility.
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [XmlIgnore]
        public Char original;

        /// <summary>
        /// Serialized in place of original, which the XML serializer skips. It must be non-empty,
        /// and only its first character is kept.
        /// </summary>
        public string straight
        {
            get { return original.ToString(); }
            set { original = value[0]; }
        }

        //For serialization purposes only:
        public CharReplacement() { }

        public CharReplacement(Char c, string left, string right)
        {
            this.straight = c.ToString();
            this.leftReplacer = left;
            this.rightReplacer = right;
        }

        /// <summary>
        /// Used when the quote starts the text or follows whitespace, a placeholder or an opening
        /// bracket. rightReplacer is used in every other position.
        /// </summary>
        public string leftReplacer;
        public string rightReplacer;
    }

    
    /// <summary>
    /// Defines the language-dependent quotation mark replacement rules.
    /// </summary>
    [Serializable]
    public class SmartQuoteLanguageData
    {
        //This is an implementation required for forward compatibility.
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        /// <summary>
        /// Matched exactly against the editor language code first. If no entry matches, it is
        /// matched against that code's major language.
        /// </summary>
        public string LangCode;
        // the list of single and double quote replacements
        public List<CharReplacement> Replacements;
    }


    /// <summary>
    /// The formats of all the SmartQuote-supported languages.
    /// </summary>
    [Serializable]
    public class SmartQuoteData
    {
        //This is an implementation required for forward compatibility.
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        // the quote replacement rules of each loaded language
        public List<SmartQuoteLanguageData> AllData = new List<SmartQuoteLanguageData>();
    }
}
