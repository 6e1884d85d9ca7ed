// The tests call the creator's internal classes, as the program's window does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.Tests")]
