/*
 * Stores a name, its part after the first colon (all of it when there is none) and a formula-cell
 * flag.
 */
namespace RentaZo.DocConverters.XLSX
{
    internal class ExportStackInformation
    {
        internal readonly string Name;

        internal readonly string LocalName;

        internal bool IsFormulaCell { get; set; }

        public ExportStackInformation(string name)
        {
            this.Name = name;
            this.LocalName = name.Substring(name.IndexOf(':') + 1);
        }
    }
}
