// The tests call the checkers (internal classes), as the program's QA registry does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.Tests")]
