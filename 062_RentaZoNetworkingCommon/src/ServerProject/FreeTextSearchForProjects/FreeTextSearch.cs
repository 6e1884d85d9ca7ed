/*
 * Carries free-text search keywords and project-list search requests in forms marked
 * [Serializable]. CreateKeywordInfo snapshots a Keyword and adds a PropertyKeywordMeta or
 * OperatorKeywordMeta when the keyword is of that subtype. ToKeyword later rebuilds the matching
 * Keyword subtype from whichever meta is present. Translations travel as TranslationInfo and are
 * turned back into Translation objects on rebuild. ListProjectsWithSearchRequest is a request
 * whose fields are set only through its constructors.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects
{
    #region Keyword serialization helpers

    [Serializable]
    public class KeywordInfo
    {
        public readonly string ID;
        public readonly string ResKey;
        public readonly int GlobalID;
        public readonly ushort KeywordType;
        public readonly TranslationInfo[] Translations;
        public readonly KeywordContext Context;
        /// <summary>
        /// CreateKeywordInfo sets at most one of these two. ToKeyword checks PropertyKeywordMeta
        /// first, so if both were set the keyword would be rebuilt as a PropertyKeyword.
        /// </summary>
        public PropertyKeywordMeta PropertyKeywordMeta;
        public OperatorKeywordMeta OperatorKeywordMeta;

        public bool SuggestionDisplayStyleIsItalic;
        public int? SuggestionRank;

        /// <summary>
        /// Copies the fields common to every keyword, turning each Translation into a
        /// TranslationInfo; Select throws if the source keyword's Translations is null.
        /// </summary>
        protected KeywordInfo(Keyword keyword)
        {
            this.ID = keyword.ID;
            this.ResKey = keyword.ResKey;
            this.GlobalID = keyword.GlobalID;
            this.KeywordType = keyword.KeywordType;
            this.Translations = keyword.Translations.Select(t => new TranslationInfo(t.Text, t.Language)).ToArray();
            this.Context = keyword.Context;
            this.SuggestionDisplayStyleIsItalic = keyword.SuggestionDisplayStyleIsItalic;
            this.SuggestionRank = keyword.SuggestionRank;
        }

        public static KeywordInfo CreateKeywordInfo(Keyword keyword)
        {
            KeywordInfo result = new KeywordInfo(keyword);

            // A plain Keyword gets neither meta object, which is how ToKeyword later knows to
            // build a base Keyword.
            if (keyword is PropertyKeyword)
            {
                result.PropertyKeywordMeta = new PropertyKeywordMeta((PropertyKeyword)keyword);
            }
            else if (keyword is OperatorKeyword)
            {
                result.OperatorKeywordMeta = new OperatorKeywordMeta((OperatorKeyword)keyword);
            }

            return result;
        }

        public Keyword ToKeyword()
        {
            Keyword kw;

            if (this.PropertyKeywordMeta != null)
            {
                // Unlike the other two branches, the PropertyKeyword constructor is given no
                // keyword type.
                var pk = new PropertyKeyword(this.ID, this.Context, this.Translations.Select(t => new Translation(t.Language, t.Text)).ToArray());
                this.PropertyKeywordMeta.FillPropertyKeywordMeta(pk);
                kw = pk;
            }
            else if (this.OperatorKeywordMeta != null)
            {
                var ok = new OperatorKeyword(this.ID, this.Context, this.KeywordType, this.Translations.Select(t => new Translation(t.Language, t.Text)).ToArray());
                this.OperatorKeywordMeta.FillOperatorKeywordMeta(ok);
                kw = ok;
            }
            else
            {
                kw = new Keyword(this.ID, this.Context, this.KeywordType, this.Translations.Select(t => new Translation(t.Language, t.Text)).ToArray(), 0);
            }
            // GlobalID and the suggestion display settings are applied after construction, so all
            // three branches restore them the same way.
            kw.GlobalID = GlobalID;

            kw.SuggestionDisplayStyleIsItalic = SuggestionDisplayStyleIsItalic;
            kw.SuggestionRank = SuggestionRank;

            return kw;
        }
    }

    [Serializable]
    public class PropertyKeywordMeta
    {
        public int[] ScopeKeywordIds;
        public ushort EditGridCellType;
        public bool ShowLanguagesInEditGrid;
        public SuggestionProviderModes SuggestionProviderMode;

        public PropertyKeywordMeta(PropertyKeyword keyword)
        {
            this.EditGridCellType = keyword.EditGridCellType;
            this.ShowLanguagesInEditGrid = keyword.ShowLanguagesInEditGrid;
            // The scope is kept only as its keyword id array, and FillPropertyKeywordMeta hands
            // that array back through ScopeKeywordIds.
            this.ScopeKeywordIds = keyword.Scope.GetKeywordIds();
            this.SuggestionProviderMode = keyword.SuggestionProviderMode;
        }

        public void FillPropertyKeywordMeta(PropertyKeyword pk)
        {
            pk.EditGridCellType = EditGridCellType;
            pk.ScopeKeywordIds = ScopeKeywordIds;
            pk.ShowLanguagesInEditGrid = ShowLanguagesInEditGrid;
            pk.SuggestionProviderMode = SuggestionProviderMode;
        }
    }

    [Serializable]
    public class OperatorKeywordMeta
    {
        public bool IsFunction;
        public int ArgumentCount;
        public int MaxArgumentCount;

        public OperatorKeywordMeta(OperatorKeyword keyword)
        {
            IsFunction = keyword.IsFunction;
            ArgumentCount = keyword.ArgumentCount;
            MaxArgumentCount = keyword.MaxArgumentCount;
        }

        public void FillOperatorKeywordMeta(OperatorKeyword ok)
        {
            ok.ArgumentCount = this.ArgumentCount;
            ok.MaxArgumentCount = this.MaxArgumentCount;
            ok.IsFunction = this.IsFunction;
        }
    }

    /// <summary>
    /// Stores text before language, while Translation takes language first; ToTranslation and the
    /// conversions in KeywordInfo swap the arguments to match.
    /// </summary>
    [Serializable]
    public class TranslationInfo
    {
        public readonly string Text;
        public readonly string Language;

        public TranslationInfo(string text, string language)
        {
            this.Text = text;
            this.Language = language;
        }

        public Translation ToTranslation()
        {
            return new Translation(this.Language, this.Text);
        }
    }

    #endregion Keyword serialization helpers

    /// <summary>
    /// Every field is readonly, so a different search needs a new request.
    /// </summary>
    [Serializable]
    public class ListProjectsWithSearchRequest
	{
        public readonly string SearchExpression;
		public readonly string ProjectFilter;
		public readonly string[] Languages;
        public readonly int? OverrideTimeout;
        public readonly ushort ProgressBasedOn;
        public readonly bool? ListOnlyArchivedProjects;
        /// <summary>
        /// These three fields are marked optional, so serialized data lacking them still
        /// deserializes, leaving them at null, false or null.
        /// </summary>
        [OptionalField] public readonly bool? ListOnlyInQuotingProjects;
        [OptionalField] public readonly bool UseWeightedCounts;
        [OptionalField] public readonly string ShortDatePattern;

        /// <summary>
        /// Use this constructor to list all projects.
        /// </summary>
        public ListProjectsWithSearchRequest(string[] languages)
        {
            // Every other field stays at its default: no search expression or filter, progress
            // basis 0, no timeout override, and both nullable list-only flags null rather than
            // false.
            this.Languages = languages;
        }

        /// <summary>
        /// Use this constructor to get projects based on a search expression
        /// </summary>
        public ListProjectsWithSearchRequest(string searchExpression, string projectFilter, string[] languages, ushort progressBasedOn,
            bool useWeightedCounts, bool listOnlyInQuotingProjects = false, bool listOnlyArchivedProjects = false, int? overrideTimeout = null,
            string shortDatePattern = null)
        {
            this.SearchExpression = searchExpression;
            this.ProjectFilter = projectFilter;
            this.Languages = languages;
            this.OverrideTimeout = overrideTimeout;
            this.ProgressBasedOn = progressBasedOn;
            this.UseWeightedCounts = useWeightedCounts;
            this.ListOnlyInQuotingProjects = listOnlyInQuotingProjects;
            // This constructor always gives both list-only flags a value, so a null
            // ListOnlyArchivedProjects comes only from the languages-only constructor.
            this.ListOnlyArchivedProjects = listOnlyArchivedProjects;
            this.ShortDatePattern = shortDatePattern;
        }
    }
}
