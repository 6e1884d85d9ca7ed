/*
 * Hosts the new-version warning in the first grid row and sizes that row from the warning view
 * model's Visible flag. The height is set directly to 35 or 0 at construction, and later changes
 * to Visible run the expandStoryboard or collapseStoryboard resources. HideUpdates forces the row
 * shut whatever the flag says. The constructor subscribes to the view model, so CleanUp must be
 * called to drop that subscription.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using RentaZo.Controls;
using GalaSoft.MvvmLight.Messaging;

using RentaZo.Project.TabDocuments;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    public partial  class NewVersionContainerControl : UserControl
    {        
        public NewVersionContainerControl()
        {
            this.InitializeComponent();

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The first height is assigned without animation, so the row does not visibly expand
            // on load.
            double height = 0;
            if (this.ctrlNewVersion.ViewModel.Visible)
            {
                height = 35;
            }
            this.gridRoot.RowDefinitions[0].Height = new GridLength(height);

            this.ctrlNewVersion.ViewModel.PropertyChanged += newVersion_PropertyChanged;
        }

        void newVersion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Visible")
            {
                return;
            }

            // The storyboards hold Height, so HideUpdates removes the held animation before it
            // assigns the height directly.
            if (this.ctrlNewVersion.ViewModel.Visible)
            {
                this.gridRoot.RowDefinitions[0].BeginStoryboard((Storyboard)this.Resources["expandStoryboard"]);
            }
            else
            {
                this.gridRoot.RowDefinitions[0].BeginStoryboard((Storyboard)this.Resources["collapseStoryboard"]);
            }
        }

        public void ShowNextUpdateState()
        {
            this.ctrlNewVersion.ShowNextState();
        }

        /// <summary>
        /// Collapsing the inner control as well keeps it hidden even while its view model still
        /// reports Visible.
        /// </summary>
        public void HideUpdates()
        {
            this.gridRoot.RowDefinitions[0].BeginAnimation(RowDefinition.HeightProperty, null);
            this.gridRoot.RowDefinitions[0].Height = new GridLength(0);
            this.ctrlNewVersion.Visibility = Visibility.Collapsed;
        }

        public static readonly DependencyProperty WrappedContentProperty =
            DependencyProperty.Register("WrappedContent", typeof(UIElement), 
                                        typeof(NewVersionContainerControl), 
                                        new PropertyMetadata(null));

        public UIElement WrappedContent
        {
            get { return (UIElement)GetValue(WrappedContentProperty); }
            set { SetValue(WrappedContentProperty, value); }
        }

        public void CleanUp()
        {
            ctrlNewVersion.ViewModel.PropertyChanged -= newVersion_PropertyChanged;
        }
    }
}
