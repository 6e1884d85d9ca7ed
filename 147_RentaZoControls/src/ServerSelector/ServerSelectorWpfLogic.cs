/*
 * WPF binding of the shared server-selector logic. Each abstract member of ServerSelectorLogic is
 * mapped onto ServerConnectViewModel: text, colour, visibility and the dropdown list read and
 * write view-model properties. Work is marshalled onto the stored Dispatcher through
 * InvokeHelper.AsyncInvokeWPF. The select button becomes a RelayCommand that calls handleSelect,
 * and text edits are detected through the view model's PropertyChanged event for DropdownText.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WPF.ServerSelector;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Threading;
using Color = System.Drawing.Color;

namespace RentaZo.Controls.ServerSelector
{
    public class ServerSelectorWpfLogic : ServerSelectorLogic
    {
        private ServerConnectViewModel viewModel;
        private Dispatcher dispatcher;

        public ServerSelectorWpfLogic(ServerConnectViewModel viewModel, Dispatcher dispatcher, ServerSelectorConfig config)
            : base(config)
        {
            // Both fields are set before initialize() because every override below reads viewModel
            // or dispatcher. In the designer, initialize() is skipped and only the fields are
            // stored.
            this.dispatcher = dispatcher;
            this.viewModel = viewModel;

            if (DesignHelper.IsDesigning())
            {
                return;
            }

            initialize();
        }

        public override string ServerText
        {
            get { return viewModel.DropdownText; }
            set { viewModel.DropdownText = value; }
        }

        public override Color TextColor
        {
            get
            {
                // Converts the WPF brush colour to System.Drawing by copying the four byte
                // channels. For example, WPF (A=255, R=0, G=128, B=0) becomes Drawing ARGB (255,
                // 0, 128, 0).
                var color = viewModel.TextColor.Color;
                return Color.FromArgb((int)color.A, (int)color.R, (int)color.G, (int)color.B);
            }
            set
            {
                // Each assignment creates a new SolidColorBrush rather than changing the existing
                // one.
                viewModel.TextColor = new SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B));
            }
        }

        /// <summary>Whether the selector is shown (the view model's IsVisible, for the view to bind).</summary>
        public override bool IsVisible
        {
            get { return viewModel.IsVisible; }
            set { viewModel.IsVisible = value; }
        }

        protected override void removeAllServers()
        {
            viewModel.DropdownItems.Clear();
        }

        protected override void addServer(string serverAddress)
        {
            viewModel.DropdownItems.Add(serverAddress);
        }

        protected override void asyncInvokeIfRequired(Action action)
        {
            // Queues the action on the WPF dispatcher asynchronously through InvokeHelper, so the
            // caller does not wait for it.
            InvokeHelper.AsyncInvokeWPF(dispatcher, action);
        }

        protected override void subscribeOnSelectClicked()
        {
            // Assigns a new command on each call, replacing any earlier one.
            viewModel.SelectServerCommand = new RelayCommand(handleSelect);
        }

        protected override void subscribeOnTextChanged()
        {
            viewModel.PropertyChanged += viewModel_PropertyChanged;
        }

        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by the literal property name, so renaming DropdownText in the view model
            // would silently stop handleTextChanged from firing.
            if (e.PropertyName == "DropdownText")
            {
                handleTextChanged();
            }
        }

        /// <summary>
        /// Exposes the same view model this logic drives, so a view can bind to it.
        /// </summary>
        public ServerConnectViewModel ViewModel => viewModel;
    }
}
