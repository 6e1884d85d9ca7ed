/*
 * Gives search suggestions for one property id.
 */
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public interface ISuggestionProvider
    {
        IEnumerable<Suggestion> GetSuggestions (string propertyId);
    }
}
