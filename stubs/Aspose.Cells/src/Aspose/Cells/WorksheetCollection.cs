// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Cells
{
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        internal readonly List<Worksheet> sheets = new List<Worksheet>();

        public Worksheet this[int index] => sheets[index];

        public int Count => sheets.Count;

        /// <summary>Adds a sheet named SheetN with the first free N and returns its index.</summary>
        public int Add()
        {
            int n = sheets.Count + 1;
            while (sheets.Exists(s => s.Name == "Sheet" + n))
                n++;
            sheets.Add(new Worksheet("Sheet" + n));
            return sheets.Count - 1;
        }

        public IEnumerator<Worksheet> GetEnumerator() => sheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
