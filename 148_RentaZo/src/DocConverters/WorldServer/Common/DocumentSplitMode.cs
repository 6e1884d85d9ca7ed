/*
 * Three-state split choice. NotSet is zero, so it is the default value.
 */
namespace RentaZo.DocConverters.WorldServer.Common
{
    public enum DocumentSplitMode
    {
        NotSet,
        DoNotSplit,
        Split
    }
}
