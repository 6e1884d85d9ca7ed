// The settings UI (153) edits the configuration's range rules (RangeRule is internal).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.DocConverters.XLSX.UI")]
