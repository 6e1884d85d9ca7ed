/*
 * A WPF control that lets the user pair two users by dragging one list item onto another, handing
 * valid pairs to its view model. The constructor localizes the control's texts and creates the
 * view model from the server URL and owner form, and the Loaded event then asks it to load users
 * and build candidates. Mouse movement with the left button held starts a drag whose payload is
 * the item's bound user. Drag-enter and drag-over show the no-drop cursor for invalid pairs, and a
 * drop on a valid pair creates a candidate.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media.Animation;
using RentaZo.Networking.Client.LanguageTerminal.UserMerge;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    /// <summary>
    /// Interaction logic for UserMergeControl.xaml
    /// </summary>
    public partial class UserMergeControl : UserControl
    {
        public UserMergeControl(string serverUrl, System.Windows.Forms.Form ownerForm)
        {
            InitializeComponent();

            // Runs after InitializeComponent so the named elements this control holds already
            // exist when the texts are set.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            this.DataContext = new UserMergeViewModel(serverUrl, ownerForm);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loading waits for Loaded, so the users are fetched only once the control is actually
            // shown, not at construction.
            if (DataContext != null)
                (this.DataContext as UserMergeViewModel).LoadUsersAndCreateCandidates();
        }
        private void handleItemDrop(object sender, DragEventArgs e)
        {
            if (this.DataContext == null)
                return;
            UserMergeViewModel uc = this.DataContext as UserMergeViewModel;
            // Drops only count on a list item bound to a user, and the payload is read back by the
            // UserDetailsViewModel type that the mouse-move handler placed there.
            if (sender is ListBoxItem && ((ListBoxItem)sender).DataContext is UserDetailsViewModel)
            {
                UserDetailsViewModel draggedUser =    e.Data.GetData(typeof(UserDetailsViewModel)) as UserDetailsViewModel;
                UserDetailsViewModel droppedUser = ((ListBoxItem)sender).DataContext as UserDetailsViewModel;
                if (draggedUser == null)
                    return;
                // The RentaZo user is always passed first, whichever side the drag started from.
                // Any other pairing falls through and nothing is created.
                if (draggedUser.IsRentaZoUser && !droppedUser.IsRentaZoUser)
                {
                    uc.CreateCandidate(draggedUser, droppedUser);
                }
                else if (!draggedUser.IsRentaZoUser && droppedUser.IsRentaZoUser)
                {
                    uc.CreateCandidate(droppedUser, draggedUser);
                }
            }
        }

        private void handleItemMouseMove(object sender, MouseEventArgs e)
        {
            if ( (sender is ListBoxItem) && (e.LeftButton == MouseButtonState.Pressed) )
            {
                ListBoxItem li = sender as ListBoxItem;
                // Starts the drag and returns only when it ends; the drop and drag-over handlers
                // recover this DataContext from e.Data by type.
                DragDrop.DoDragDrop(li,
                              li.DataContext,
                              DragDropEffects.Move);
            }
        }

        private void handleItemDragEnter(object sender, DragEventArgs e)
        {
            // Reuses the drag-over check so the cursor is right from the moment the pointer enters
            // an item.
            handleItemDragOver(sender, e);
        }

        private void handleItemDragOver(object sender, DragEventArgs e)
        {
            if (sender is ListBoxItem && ((ListBoxItem)sender).DataContext is UserDetailsViewModel)
            {
                UserDetailsViewModel draggedUser = e.Data.GetData(typeof(UserDetailsViewModel)) as UserDetailsViewModel;
                UserDetailsViewModel droppedUser =  ((ListBoxItem)sender).DataContext as UserDetailsViewModel;
                if (draggedUser == null)
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }
                // Refuses the drag unless exactly one of the two users is a RentaZo user. Two
                // RentaZo users or two outside users show the no-drop cursor, and a user dragged
                // onto itself is refused the same way.
                if ((!draggedUser.IsRentaZoUser || droppedUser.IsRentaZoUser) && (draggedUser.IsRentaZoUser || !droppedUser.IsRentaZoUser))
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
        }
	}
}
