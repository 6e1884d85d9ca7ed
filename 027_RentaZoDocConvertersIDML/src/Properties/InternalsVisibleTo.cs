// The INX filter (205) maps its special characters through this part's internal ACECatalog; the settings UI (072) reads
// the configuration's lists of invisible master pages and layers.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RentaZo.DocConverters.INX")]
[assembly: InternalsVisibleTo("RentaZo.DocConverters.IDML.UI")]
