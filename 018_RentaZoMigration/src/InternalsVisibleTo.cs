// The tests make a legacy document from the legacy model's classes (internal), as the old program's data held them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.Tests")]
