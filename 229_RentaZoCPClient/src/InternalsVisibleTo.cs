[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.Tests")]
