using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    // The older search language's types that no part holds, written from the calls of
    // src/WPF/Common's SearchParser, ReferenceCollection, PropertyDefiniton, PropertyExpression, Keyword,
    // OperatorReference, QualifierCollection, TermFinderExpressions, EditSearchExpressionForm and of 120's
    // Local/ServerTranslationDocumentsSearchParser and 136's TMSearchParser; only the called members.

    /// <summary>Where a language element may be offered; (ReferenceContext)3 in 120 is SearchBox | EditGrid.</summary>
    [Flags]
    public enum ReferenceContext
    {
        SearchBox = 1,
        EditGrid = 2,
        CommandBar = 4,
        BasicRentaZo = 8,
        All = SearchBox | EditGrid | CommandBar | BasicRentaZo
    }

    /// <summary>What a keyword stands for (Keyword.KeywordType).</summary>
    public enum KeywordTypeEnum
    {
        Property,
        Operator,
        OperatorExpression,
        FullExpression,
        Qualifier,
        SpecialText
    }

    /// <summary>How a word of the search text is coloured (Word.WordType, SearchParser's syntax colours).</summary>
    public enum WordTypeEnum
    {
        NotSet,
        Property,
        Operator,
        LogicalOperator,
        OtherKeyword,
        Quoted,
        UnexpectedWord
    }

    /// <summary>Marks the parser's collections of language elements (operators, qualifiers, expressions).</summary>
    public interface ILanguageElementCollection
    {
    }

    /// <summary>A language element as the keyword dictionary links it: key, keyword, context and value type.</summary>
    public interface IReference
    {
        string Key { get; set; }
        Keyword Keyword { get; set; }
        ReferenceContext Context { get; set; }
        Type Type { get; set; }
        Keyword CreateKeyword();
    }

    /// <summary>Maps the searched item's parameter to the expression of a property (PropertyDefiniton.Map).</summary>
    public delegate IExpression MapFunction(ParameterExpression param);

    public enum TokenType
    {
        Operator,
        SearchableProperty,
        LeftParenthesis,
        RightParenthesis
    }

    /// <summary>One token of SearchParser's operator-precedence pass.</summary>
    public class Token
    {
        public TokenType Type;
        public OperatorExpression OpExpression;

        public Token(TokenType type, OperatorExpression opExpression)
        {
            Type = type;
            OpExpression = opExpression;
        }
    }

    /// <summary>The properties SearchParser.AddPropertyDefinition has added; their element keywords go into the dictionary.</summary>
    public class PropertyDefinitionCollection
    {
        private readonly List<PropertyDefiniton> propertyDefinitions = new List<PropertyDefiniton>();

        public void AddPropertyDefinition(PropertyDefiniton propDef)
        {
            propertyDefinitions.Add(propDef);
        }

        public void CreateKeywords(KeywordDictionary keywordDictionary)
        {
            foreach (var propDef in propertyDefinitions)
            {
                propDef.ElementDefinitions.CreateKeywords(keywordDictionary);
            }
        }
    }

    /// <summary>A unit word of the language (Week, Year, Day, Month).</summary>
    public class SpecialText
    {
        public string ID { get; set; }

        public SpecialText(string id)
        {
            ID = id;
        }
    }

    public class SpecialTextCollection : ILanguageElementCollection
    {
        private readonly Dictionary<string, SpecialText> specialTexts = new Dictionary<string, SpecialText>();

        public void AddCommonItems()
        {
            foreach (var id in new[] { "Week", "Year", "Day", "Month" })
            {
                specialTexts[id] = new SpecialText(id);
            }
        }

        public SpecialText GetSpecialText(string id)
        {
            SpecialText specialText;
            return specialTexts.TryGetValue(id, out specialText) ? specialText : null;
        }
    }

    /// <summary>
    /// What the references written here share: the IReference members, and a keyword of their kind made on
    /// CreateKeyword (ReferenceCollection.CreateKeywords stores it in the dictionary).
    /// </summary>
    public abstract class LanguageElementReference : IReference
    {
        private readonly KeywordTypeEnum keywordType;

        protected LanguageElementReference(KeywordTypeEnum keywordType, string key, ReferenceContext context, Type type)
        {
            this.keywordType = keywordType;
            Key = key;
            Context = context;
            Type = type;
        }

        public string Key { get; set; }
        public Keyword Keyword { get; set; }
        public ReferenceContext Context { get; set; }
        public Type Type { get; set; }

        public Keyword CreateKeyword()
        {
            return Keyword = new Keyword(Key, this, keywordType);
        }
    }

    /// <summary>A unit word under its own ID or another key (SearchParser: "Week", and "Weeks").</summary>
    public class SpecialTextReference : LanguageElementReference
    {
        public SpecialText SpecialText;

        public SpecialTextReference(SpecialText specialText, string key = null)
            : base(KeywordTypeEnum.SpecialText, key ?? specialText.ID, 0, null)
        {
            SpecialText = specialText;
        }
    }

    /// <summary>A property under its ID (SearchParser.AddPropertyDefinition).</summary>
    public class PropertyReference : LanguageElementReference
    {
        public PropertyDefiniton PropertyDefiniton;

        public PropertyReference(PropertyDefiniton propertyDefiniton, ReferenceContext context)
            : base(KeywordTypeEnum.Property, propertyDefiniton.ID, context, propertyDefiniton.Type)
        {
            PropertyDefiniton = propertyDefiniton;
        }
    }

    /// <summary>
    /// An expression reference: the expression, under its own ID and type, or under the key and type its property
    /// gives (PropertyDefiniton.AddElement(s)); ReferenceCollection and SearchParser read Expression.
    /// </summary>
    public abstract class ExpressionReference<TExpression> : LanguageElementReference where TExpression : IExpression
    {
        public TExpression Expression;

        protected ExpressionReference(KeywordTypeEnum keywordType, TExpression expression, ReferenceContext context, Type type, string key)
            : base(keywordType, key, context, type)
        {
            Expression = expression;
        }
    }

    /// <summary>An operator expression (Nextweek, Yes, ...).</summary>
    public class OperatorExpressionReference : ExpressionReference<OperatorExpression>
    {
        public OperatorExpressionReference(OperatorExpression expression, ReferenceContext context, Type type = null, string key = null)
            : base(KeywordTypeEnum.OperatorExpression, expression, context, type ?? expression.Type, key ?? expression.ID) { }
    }

    /// <summary>A full expression (Today, an enum value, ...).</summary>
    public class FullExpressionReference : ExpressionReference<FullExpression>
    {
        public FullExpressionReference(FullExpression expression, ReferenceContext context, Type type = null, string key = null)
            : base(KeywordTypeEnum.FullExpression, expression, context, type ?? expression.Type, key ?? expression.ID) { }
    }

    /// <summary>
    /// The keyword list helpers SearchParser.GetSuggestions (suggestion texts, List&lt;string&gt;) and
    /// EditSearchExpressionForm (the property column's data source, shown by DefaultTranslation) call.
    /// </summary>
    public static class KeywordListExtensions
    {
        /// <summary>The keywords' default texts, once each, in alphabetical order.</summary>
        public static List<string> Alphabetize(this IEnumerable<Keyword> keywords)
        {
            return keywords.Select(k => k.DefaultTranslation).Distinct().OrderBy(t => t).ToList();
        }

        /// <summary>The texts of the keywords that start with the typed text (case ignored), once each, sorted.</summary>
        public static List<string> FilterKeywordsStartingWith(this IEnumerable<Keyword> keywords, string text)
        {
            return keywords.SelectMany(k => k.GetTranslationsStartingWith(text, true)).Distinct().OrderBy(t => t).ToList();
        }

        /// <summary>The keywords (not their texts) that have a text starting with the typed text (case ignored).</summary>
        public static List<Keyword> FilterKeywordsStartingWith2(this IEnumerable<Keyword> keywords, string text)
        {
            return keywords.Where(k => k.AnyTranslationStartsWith(text, true)).ToList();
        }

        /// <summary>The keywords ordered by their default text.</summary>
        public static List<Keyword> SortKeywords(this IEnumerable<Keyword> keywords)
        {
            return keywords.OrderBy(k => k.DefaultTranslation).ToList();
        }
    }
}
