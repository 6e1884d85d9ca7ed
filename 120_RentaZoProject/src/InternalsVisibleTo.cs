using System.Runtime.CompilerServices;

// The tests fetch a server project's import data as the checkout does (LocalCopyHelper, internal).
[assembly: InternalsVisibleTo("RentaZo.Tests")]
