namespace RentaZo.Common
{
    public enum ITagType
    {
        Open,
        Close,
        OpenClose
    }
}
