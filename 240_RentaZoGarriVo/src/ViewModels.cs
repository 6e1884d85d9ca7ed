// Missing from the first commit (no part holds them): the view models of the plug-in's windows (LoginWindow,
// GarriVoOptionsWindow, AdvancedOptionsWindow) and the window base that closes when its view model asks
// (CloseableWindow), written from the windows' constructors, the settings (GarriVoOptions) and the model classes beside
// them: the login checks the client ID with the service (GetUserInfo: ErrorType), the options hold the service's
// address, the client ID and a system for each language pair.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Windows;
using System.Windows.Input;
using RentaZo.GarriVo.GarriVoAPI;

namespace RentaZo.GarriVo
{
    internal abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The window's result (true: OK) when the view model is done.</summary>
        public event Action<bool?> CloseRequested;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void Close(bool? result) => CloseRequested?.Invoke(result);
    }

    internal class DelegateCommand : ICommand
    {
        private readonly Action execute;

        public DelegateCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute();
    }

    /// <summary>A window whose view model closes it, with the view model's result.</summary>
    internal class CloseableWindow : Window
    {
        public CloseableWindow()
        {
        }

        public CloseableWindow(ViewModelBase viewModel)
        {
            DataContext = viewModel;
            viewModel.CloseRequested += result => DialogResult = result;
        }
    }

    internal class LoginViewModel : ViewModelBase
    {
        private readonly string serviceUrl;
        private string clientId, groupName;
        private ErrorType error = ErrorType.None;

        public LoginViewModel(string serviceUrl, string clientId)
        {
            this.serviceUrl = serviceUrl;
            this.clientId = clientId;
            LoginCommand = new DelegateCommand(login);
        }

        public string ClientId { get => clientId; set => Set(ref clientId, value); }

        /// <summary>The user's active group at the service, once the client ID is checked.</summary>
        public string GroupName { get => groupName; private set => Set(ref groupName, value); }

        public ErrorType Error { get => error; private set => Set(ref error, value); }

        public ICommand LoginCommand { get; }

        private void login()
        {
            Error = Check(serviceUrl, ClientId, out PluginUser user);
            if (Error == ErrorType.None)
            {
                GroupName = user.GroupName;
                Close(true);
            }
        }

        /// <summary>The service's answer for the client ID: its user, or the kind of failure.</summary>
        internal static ErrorType Check(string serviceUrl, string clientId, out PluginUser user)
        {
            user = null;
            var client = new TranslationServiceContractClient(new BasicHttpBinding(), new EndpointAddress(serviceUrl));
            try
            {
                user = (PluginUser)client.GetUserInfo(clientId);
                client.Close();
                return ErrorType.None;
            }
            catch (FaultException)
            {
                client.Abort();
                return ErrorType.InvalidClientId;
            }
            catch (Exception)
            {
                client.Abort();
                return ErrorType.ConnectionError;
            }
        }
    }

    internal class AdvancedOptionsDesignViewModel : ViewModelBase
    {
        private string serviceUrl;

        public AdvancedOptionsDesignViewModel(string serviceUrl)
        {
            this.serviceUrl = serviceUrl;
            OkCommand = new DelegateCommand(() => Close(true));
        }

        public string ServiceUrl { get => serviceUrl; set => Set(ref serviceUrl, value); }

        public ICommand OkCommand { get; }
    }

    internal class OptionsViewModel : ViewModelBase
    {
        private string serviceUrl, clientId, groupName;

        public OptionsViewModel(GarriVoOptions options)
        {
            serviceUrl = options.GeneralSettings?.ServiceUrl;
            clientId = options.SecureSettings?.ClientId;
            Systems = new ObservableCollection<GarriVoSystemChoice>(options.GeneralSettings?.Systems ?? Enumerable.Empty<GarriVoSystemChoice>());
            LoginCommand = new DelegateCommand(login);
            AdvancedCommand = new DelegateCommand(advanced);
            AddSystemCommand = new DelegateCommand(() => Systems.Add(new GarriVoSystemChoice()));
            OkCommand = new DelegateCommand(() => Close(true));
        }

        public string ServiceUrl { get => serviceUrl; set => Set(ref serviceUrl, value); }

        public string ClientId { get => clientId; set => Set(ref clientId, value); }

        public string GroupName { get => groupName; set => Set(ref groupName, value); }

        public ObservableCollection<GarriVoSystemChoice> Systems { get; }

        public ICommand LoginCommand { get; }

        public ICommand AdvancedCommand { get; }

        public ICommand AddSystemCommand { get; }

        public ICommand OkCommand { get; }

        /// <summary>The settings as edited.</summary>
        public GarriVoOptions Options => new GarriVoOptions(new GarriVoGeneralSettings { ServiceUrl = ServiceUrl, Systems = Systems.ToList() },
            new GarriVoSecureSettings { ClientId = ClientId });

        private void login()
        {
            var login = new LoginViewModel(ServiceUrl, ClientId);
            var window = new LoginWindow(login);
            login.CloseRequested += result => window.DialogResult = result;
            if (window.ShowDialog() == true)
            {
                ClientId = login.ClientId;
                GroupName = login.GroupName;
            }
        }

        private void advanced()
        {
            var advanced = new AdvancedOptionsDesignViewModel(ServiceUrl);
            if (new AdvancedOptionsWindow(advanced).ShowDialog() == true)
                ServiceUrl = advanced.ServiceUrl;
        }
    }
}
