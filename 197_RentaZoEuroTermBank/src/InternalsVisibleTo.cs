using System.Runtime.CompilerServices;

// The tests read the parsed entries (internal).
[assembly: InternalsVisibleTo("RentaZo.Tests")]
