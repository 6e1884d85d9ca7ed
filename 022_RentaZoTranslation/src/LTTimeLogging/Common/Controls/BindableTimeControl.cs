using System.Windows;
using System.Windows.Controls;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;

namespace RentaZo.Translation.LTTimeLogging.Common.Controls
{
    /// <summary>
    /// Base of the time controls (TimeInput, TimeLabel): a user control showing one LogTime that a
    /// view model binds to (written from its derived controls; no part holds it).
    /// </summary>
    public class BindableTimeControl : UserControl
    {
        public readonly static DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(LogTime), typeof(BindableTimeControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public LogTime Time
        {
            get { return (LogTime)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }
    }
}
