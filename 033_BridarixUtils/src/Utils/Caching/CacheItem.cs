namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// Base of the items an auto-loading cache hands out (032's TbEntryHtmlCssProvider.Css).
    /// </summary>
    public abstract class CacheItem
    {
    }
}
