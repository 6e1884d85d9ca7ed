/*
 * Exposes a topics view model and a chat view model through two properties whose setters are
 * private to this class.
 */
using System.Windows;
using Bridarix.Utils.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Controls.Discussion;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Common;

namespace RentaZo.Controls.WPF.Discussion
{
    public class CommunicationViewModel
    {
        public TopicsViewModel ProjectTopicsVM { get; private set; }

        public ChatViewModel ChatVM { get; private set; }
    }
}
