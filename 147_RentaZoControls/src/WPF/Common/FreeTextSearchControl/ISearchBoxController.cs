/*
 * Drives a search box: read and set its text, report search results and switch automatic search on
 * or off.
 */
namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{  
    public interface ISearchBoxController
    {
        void SetText(string text);
        string GetText();

        void SearchFinished(bool resultsFound);
        void TurnOnOffAutomaticSearch(bool turnOn);
    }
}
