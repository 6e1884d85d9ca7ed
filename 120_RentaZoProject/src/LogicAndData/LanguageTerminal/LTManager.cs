using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LanguageTerminal.CustomProxy;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Project.Services;
using System.Threading;
using System.Threading.Tasks;


namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    /// <summary>
    /// Responsible for initializing dependencies for the usage of rentaZo Language Terminal.
    /// </summary>
    class LTManager
    {
        /// <summary>
        /// Configures the proxies based on the setting.
        /// </summary>
        internal static void ConfigureProxies()
        {
            // Switches both the proxy factory and the content service together, so calls and
            // uploads always target the same kind of service.
            if (ClientDevConfig.Instance.UseTestLanguageTerminalService)
            {
                ProxyFactoryProvider.ReInitialize(ProxyFactoryProvider.ProxyTypes.Test);
                LTContentServiceConfig.Instance.ContentServiceType = ContentServiceType.FileSystem;
            }
            else
            {
                ProxyFactoryProvider.ReInitialize(ProxyFactoryProvider.ProxyTypes.Real);
                LTContentServiceConfig.Instance.ContentServiceType = ContentServiceType.WebService;
            }
        }

        /// <summary>
        /// Initializes everything we need for running and using Language Terminal Desktop.
        /// </summary>
        internal static void Initialize()
        {
            // These run before ConfigureProxies and the delayed role update, which may rely on the
            // JWT manager, URL resolver and exception handling set up here.
            ExceptionHandlerHelper.AddExceptionTransformation(new ClientLTExceptionTransformation());
            JWTManager.Init(new ClientJWTManager());
            LTUrlRepository.Instance.Initialize(new ClientUrlResolver());
            LTCallMessageInspector.AcceptLanguage = UserApplicationData.Instance.CurrentUILanguage;
            ConfigureProxies();


            // Wait a bit, since the client will lock until login is finished,
            // or sends a HelloRequest removing the lock which this call will
            // then receive.
            Task.Factory.StartNew(() =>
            {
                // The delay is fire-and-forget; a failure in UpdateUserRole is not observed by
                // Initialize.
                Thread.Sleep(4000);
                Controls.LanguageTerminal.Preferences.LanguageTerminalPreferencesHelper.UpdateUserRole(); 
            });
        }
    }
}
