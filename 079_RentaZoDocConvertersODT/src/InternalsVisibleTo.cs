using System.Runtime.CompilerServices;

// The settings UI (its own assembly) works on the internal excluded-style members of the configuration.
[assembly: InternalsVisibleTo("RentaZo.DocConverters.ODT.UI")]
