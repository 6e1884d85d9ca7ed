namespace RentaZo.CommonControls
{
    /// <summary>
    /// Opens a page of the help.
    /// </summary>
    public interface IHelpHelper
    {
        void ShowHelp(string page);
    }
}
