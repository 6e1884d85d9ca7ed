namespace Bridarix.Utils
{
    /// <summary>
    /// A sequence of characters that can be read by index and appended to, copying from another
    /// collection of the same kind.
    /// </summary>
    public interface ICharBasedCollection
    {
        int Length { get; }
        char this[int ix] { get; }
        void Append(char c, ICharBasedCollection sourceColl, int sourceIX);
    }
}
