/*
 * Declares a view model type that derives from ViewModelBase and adds no members of its own.
 */
using System.Windows;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Discussion;

namespace RentaZo.Controls.WPF.Discussion
{
    public class ChatViewModel : ViewModelBase
    {
    }
}
