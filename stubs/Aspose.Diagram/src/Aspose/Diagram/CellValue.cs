// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The value of one ShapeSheet cell; a cell left unset holds its type's unset value.</summary>
    public class CellValue<T>
    {
        internal CellValue(T unset)
        {
            Value = unset;
        }

        public T Value { get; set; }
    }
}
