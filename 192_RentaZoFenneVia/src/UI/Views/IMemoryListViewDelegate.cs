using RentaZo.FenneVia.Core.Model;

namespace RentaZo.FenneVia.UI.Views
{
    /// <summary>
    /// What the memory list asks of the screen that hosts it (not in the first commit; written from the list's calls):
    /// creating, renaming, deleting and importing memories on the service. A null memory: nothing was created.
    /// </summary>
    public interface IMemoryListViewDelegate
    {
        Memory OnNewMemory(string name);

        void OnMemoryEdit(Memory memory);

        /// <summary>True when the memory was deleted, so its row goes.</summary>
        bool OnMemoryDelete(Memory memory);

        Memory OnMyMemoryImport();

        /// <summary>Imports the file into the memory, or into a new memory when none is given (returned).</summary>
        Memory OnMemoryImport(string file, Memory memory);
    }
}
