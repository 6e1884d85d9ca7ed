/*
 * Log list page view. Its constructor localizes the page's texts from this assembly's resources,
 * except in the designer.
 */
using RentaZo.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Controls;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    /// <summary>
    /// Interaction logic for LogsView.xaml
    /// </summary>
    internal partial class LogsView : UserControl
    {
        public LogsView()
        {
            InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
