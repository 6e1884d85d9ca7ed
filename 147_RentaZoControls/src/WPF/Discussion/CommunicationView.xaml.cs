using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Discussion
{
    /// <summary>
    /// The view of a CommunicationViewModel: the project's topics. Written from its callers (no
    /// part holds it): 120's DiscussionControl hosts it with a CommunicationViewModel as its data
    /// context.
    /// </summary>
    public partial class CommunicationView : UserControl
    {
        public CommunicationView()
        {
            InitializeComponent();
        }
    }
}
