namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    using RentaZo.Common.FreeTextSearchLogic.Language;

    /// <summary>
    /// Represents a keyword, which refers to a specific TM property.
    /// </summary>
    public class PropertyKeyword : Keyword
    {
        /// <summary>
        /// Passed to the base by both constructors and tested by the Scope getter and setter to
        /// recognise property keywords.
        /// </summary>
        private const ushort PropertyKeywordTypeId = 300;

        /// <summary>
        /// The default of 100 survives only through the id-based constructor; the Property-based
        /// constructor overwrites it.
        /// </summary>
        public ushort EditGridCellType = 100;

        private Scope scope;

        /// <summary>
        /// Gets or sets the scope of the Stex property. If the referenced object is a 
        /// stex property and the keyword is not modified, it returns the scope of the 
        /// stex property. If the referenced object is modified, then it returns the
        /// locally set scope.
        /// </summary>
        public Scope Scope
        {
            get
            {
                // While a Property is referenced, its own scope wins and the locally stored value
                // is ignored.
                if (KeywordType == PropertyKeywordTypeId 
                    && ReferencedLanguageElement != null
                    && ReferencedLanguageElement is Property property)
                {
                    return property.Scope;
                }
                return scope;
            }
            set
            {
                // A value is stored only while no element is referenced; otherwise the assignment
                // is silently dropped.
                if (KeywordType == PropertyKeywordTypeId 
                    && ReferencedLanguageElement == null)
                {
                    scope = value;
                }
            }
        }

        /// <summary>
        /// The scops holding this keyword.
        /// </summary>
        public int[] ScopeKeywordIds;
        public bool ShowLanguagesInEditGrid;
        public SuggestionProviderModes SuggestionProviderMode;

        /// <summary>
        /// Initializes an instance of PropertyKeyword class with the pointed dynamic tm property.
        /// </summary>
        /// <param name="prop">Property to be referenced.</param>
        public PropertyKeyword(Property prop, ushort editGridCellType, KeywordContext context)
            : base(prop.ID, prop, PropertyKeywordTypeId, context)
        {
            EditGridCellType = editGridCellType;
        }

        /// <summary>
        /// Builds a keyword with no referenced element, so its Scope comes from the local field.
        /// </summary>
        public PropertyKeyword(string id, KeywordContext context, Translation[] translations)
            : base(id, context, PropertyKeywordTypeId, translations, 0)
        {

        }

        /// <summary>
        /// Adds grid cell type, language display flag and suggestion mode to base equality; Scope
        /// and ScopeKeywordIds take no part.
        /// </summary>
        protected bool Equals(PropertyKeyword other)
        {
            return base.Equals(other) && EditGridCellType == other.EditGridCellType && 
                   ShowLanguagesInEditGrid.Equals(other.ShowLanguagesInEditGrid) &&
                   SuggestionProviderMode == other.SuggestionProviderMode;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match keeps Equals symmetric between a PropertyKeyword and a subclass
            // instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((PropertyKeyword) obj);
        }
        /// <summary>
        /// Must hash the same fields Equals compares, so equal keywords share a hash, which Scope's
        /// keywordSet relies on.
        /// </summary>
        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            result = result*397 ^ EditGridCellType.GetHashCode();
            result = result*397 ^ ShowLanguagesInEditGrid.GetHashCode();
            result = result*397 ^ (int)SuggestionProviderMode;
            return result;
        }
    }
}
