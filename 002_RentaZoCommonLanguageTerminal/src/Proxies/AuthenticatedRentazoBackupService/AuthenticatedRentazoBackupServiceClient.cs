namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService
{
  using System;
  using System.CodeDom.Compiler;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.ServiceModel;

  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  public class AuthenticatedRentazoBackupServiceClient : System.ServiceModel.ClientBase<RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService.AuthenticatedRentazoBackupService>, RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService.AuthenticatedRentazoBackupService
  {
    private RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService.AuthenticatedRentazoBackupService> channelFactoryProvider;

    private static readonly string endpointConfigName = "AuthenticatedRentazoBackupServicePort";
    public static AuthenticatedRentazoBackupServiceClient CreateServiceClient()
    {
      return new AuthenticatedRentazoBackupServiceClient()
      {
        channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<AuthenticatedRentazoBackupService>(AuthenticatedRentazoBackupServiceClient.endpointConfigName, true, null, null, LTServiceEndpoints.CLIENT_BACKUP, null)
      };
    }
    protected override AuthenticatedRentazoBackupService CreateChannel()
    {
      if (this.channelFactoryProvider == null)
      {
        throw new System.InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
      }
      return this.channelFactoryProvider.ChannelFactory.CreateChannel(); ;
    }

    public AuthenticatedRentazoBackupServiceClient()
    {
    }

    public AuthenticatedRentazoBackupServiceClient(string endpointConfigurationName) :
        base(endpointConfigurationName)
    {
    }

    public AuthenticatedRentazoBackupServiceClient(string endpointConfigurationName, string remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
    {
    }

    public AuthenticatedRentazoBackupServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
    {
    }

    public AuthenticatedRentazoBackupServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
        base(binding, remoteAddress)
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    backupUploadedResponse AuthenticatedRentazoBackupService.backupUploaded(backupUploaded request)
    {
      return base.Channel.backupUploaded(request);
    }

    public void backupUploaded(projectBackup arg0)
    {
      backupUploaded inValue = new backupUploaded();
      inValue.arg0 = arg0;
      ((AuthenticatedRentazoBackupService)(this)).backupUploaded(inValue);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    removeBackupResponse AuthenticatedRentazoBackupService.removeBackup(removeBackup request)
    {
      return base.Channel.removeBackup(request);
    }

    public void removeBackup(int arg0)
    {
      removeBackup inValue = new removeBackup();
      inValue.arg0 = arg0;
      ((AuthenticatedRentazoBackupService)(this)).removeBackup(inValue);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    listBackupsResponse AuthenticatedRentazoBackupService.listBackups(listBackups request)
    {
      return base.Channel.listBackups(request);
    }

    public projectBackup[] listBackups()
    {
      listBackups inValue = new listBackups();
      listBackupsResponse retVal = ((AuthenticatedRentazoBackupService)(this)).listBackups(inValue);
      return retVal.@return;
    }
  }
}
