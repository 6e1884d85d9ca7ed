/*
 * Project states; Unknown is 0, so a default value reads as Unknown.
 */
namespace RentaZo.Common.LanguageTerminal.Data
{
    public enum LTProjectStatus
    {
        Unknown = 0,
        Closed = 1,
        Delivered = 2,
        InProgress = 3,
        NotStarted = 4,
        Prepared = 5,
    }
}
