/*
 * Supplies two segments and a description; highlight sources return it to map positions from one
 * text to the other.
 */
namespace RentaZo.CoreStructures
{
    public interface ITextPairProvider
    {
        Segment GetText1 { get; }
        Segment GetText2 { get; }
        string Description { get; }
    }
}
