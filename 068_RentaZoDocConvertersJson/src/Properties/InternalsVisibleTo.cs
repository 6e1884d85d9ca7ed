// The settings UI (097) uses this part's internal KeyOptionChangeScope; the part's assembly attributes are not in the
// first commit.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.DocConverters.Json.UI")]
