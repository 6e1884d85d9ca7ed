using System.Runtime.CompilerServices;

// The settings UI (its own assembly) works on the internal configuration class.
[assembly: InternalsVisibleTo("RentaZo.DocConverters.WorldServer.UI")]
