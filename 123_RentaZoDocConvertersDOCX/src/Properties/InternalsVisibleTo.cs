// The settings UI (085) edits the excluded styles through the configuration's internal members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.DocConverters.DOCX.UI")]
