// The tests migrate legacy segments through the migrater (internal classes), as the corpus and document migrators do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.Tests")]
