using System.Windows.Forms;

namespace RentaZo.Project
{
    /// <summary>
    /// Shows a statistics result (the HTML file the result handler writes) in the statistics forms
    /// (in no part; written from StatisticsForm's and StatisticsResultForm's calls: Navigate(path or URL)).
    /// </summary>
    public class StatisticsResultControl : WebBrowser
    {
    }
}
