namespace RentaZo.Project
{
    public partial class ScopeSelectionControl
    {
        /// <summary>Which active document the "active document" scope accepts.</summary>
        public enum ActiveDocAvailableOptions
        {
            IsISearchable,
            IsTranslationDocument
        }
    }
}
