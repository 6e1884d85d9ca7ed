// Missing from the first commit (no part holds it): the result of IServerTermbaseManager.SearchTerms. No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class SearchTermsQueryJobResult
    {
    }
}
