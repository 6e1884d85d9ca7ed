/*
 * Builds the topic view from its XAML and, outside the designer, applies localized texts from the
 * executing assembly to its controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Discussion
{
    /// <summary>
    /// Interaction logic for TopicView.xaml
    /// </summary>
    public partial class TopicView : Common.ViewBase
    {
        public TopicView()
        {
            InitializeComponent();
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
    }
}
