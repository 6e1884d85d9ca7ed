using System.Runtime.CompilerServices;

// The settings UI (its own assembly) works on the internal configuration class.
[assembly: InternalsVisibleTo("RentaZo.DocConverters.TTX.UI")]

// The tests set its settings as the settings UI does.
[assembly: InternalsVisibleTo("RentaZo.Tests")]
