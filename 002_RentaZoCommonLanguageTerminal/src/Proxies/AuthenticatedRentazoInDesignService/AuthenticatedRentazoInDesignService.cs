namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService
{
  using System;
  using System.CodeDom.Compiler;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Xml.Serialization;

  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "getTaskStatuses", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class getTaskStatuses
  {

    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string[] arg0;

    public getTaskStatuses()
    {
    }

    public getTaskStatuses(string[] arg0)
    {
      this.arg0 = arg0;
    }
  }


  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "getTaskStatusesResponse", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class getTaskStatusesResponse
  {

    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public taskStatus[] @return;

    public getTaskStatusesResponse()
    {
    }

    public getTaskStatusesResponse(taskStatus[] @return)
    {
      this.@return = @return;
    }
  }

  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  [XmlInclude(typeof(inDesignImportTaskCreationInfo))]
  [XmlInclude(typeof(inDesignExportTaskCreationInfo))]
  public class inDesignTaskCreationInfo
  {

    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
    public string description { get; set; }

    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
    public uploadedFile fileToProcess { get; set; }
  }

  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  public class inDesignImportTaskCreationInfo : inDesignTaskCreationInfo
  {

    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
    public string filterConfig { get; set; }

    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
    public string segRules { get; set; }

    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
    public string srcLang { get; set; }

    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
    public string targetLang { get; set; }
  }

  [DebuggerStepThrough]
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  public class AuthenticatedRentazoInDesignServiceClient : System.ServiceModel.ClientBase<RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.AuthenticatedRentazoInDesignService>, RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.AuthenticatedRentazoInDesignService
  {
    private RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService.AuthenticatedRentazoInDesignService> channelFactoryProvider;

    private static readonly string endpointConfigName = "AuthenticatedRentazoInDesignServicePort";
    public static AuthenticatedRentazoInDesignServiceClient CreateServiceClient()
    {
      return new AuthenticatedRentazoInDesignServiceClient()
      {
        channelFactoryProvider = new RentaZo.Common.LanguageTerminal.CustomProxy.LTChannelFactoryProvider<AuthenticatedRentazoInDesignService>(AuthenticatedRentazoInDesignServiceClient.endpointConfigName, true, null, null, LTServiceEndpoints.CLIENT_INDESIGN, null)
      };
    }
    protected override AuthenticatedRentazoInDesignService CreateChannel()
    {
      if (this.channelFactoryProvider == null)
      {
        throw new System.InvalidOperationException("ChannelFactoryProvider is not set. Bad ctor is used to instantiate the proxy.");
      }
      return this.channelFactoryProvider.ChannelFactory.CreateChannel(); ;
    }

    public AuthenticatedRentazoInDesignServiceClient()
    {
    }

    public AuthenticatedRentazoInDesignServiceClient(string endpointConfigurationName) :
        base(endpointConfigurationName)
    {
    }

    public AuthenticatedRentazoInDesignServiceClient(string endpointConfigurationName, string remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
    {
    }

    public AuthenticatedRentazoInDesignServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
        base(endpointConfigurationName, remoteAddress)
    {
    }

    public AuthenticatedRentazoInDesignServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
        base(binding, remoteAddress)
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    createIndesignExportTaskResponse AuthenticatedRentazoInDesignService.createIndesignExportTask(createIndesignExportTask request)
    {
      return base.Channel.createIndesignExportTask(request);
    }

    public taskStatus createIndesignExportTask(inDesignExportTaskCreationInfo arg0)
    {
      createIndesignExportTask inValue = new createIndesignExportTask();
      inValue.arg0 = arg0;
      createIndesignExportTaskResponse retVal = ((AuthenticatedRentazoInDesignService)(this)).createIndesignExportTask(inValue);
      return retVal.@return;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    getTaskStatusResponse AuthenticatedRentazoInDesignService.getTaskStatus(getTaskStatus request)
    {
      return base.Channel.getTaskStatus(request);
    }

    public taskStatus getTaskStatus(string arg0)
    {
      getTaskStatus inValue = new getTaskStatus();
      inValue.arg0 = arg0;
      getTaskStatusResponse retVal = ((AuthenticatedRentazoInDesignService)(this)).getTaskStatus(inValue);
      return retVal.@return;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    purgeTaskResponse AuthenticatedRentazoInDesignService.purgeTask(purgeTask request)
    {
      return base.Channel.purgeTask(request);
    }

    public void purgeTask(string arg0)
    {
      purgeTask inValue = new purgeTask();
      inValue.arg0 = arg0;
      ((AuthenticatedRentazoInDesignService)(this)).purgeTask(inValue);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    cancelTaskResponse AuthenticatedRentazoInDesignService.cancelTask(cancelTask request)
    {
      return base.Channel.cancelTask(request);
    }

    public void cancelTask(string arg0)
    {
      cancelTask inValue = new cancelTask();
      inValue.arg0 = arg0;
      ((AuthenticatedRentazoInDesignService)(this)).cancelTask(inValue);
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    createIndesignImportTaskResponse AuthenticatedRentazoInDesignService.createIndesignImportTask(createIndesignImportTask request)
    {
      return base.Channel.createIndesignImportTask(request);
    }

    public taskStatus createIndesignImportTask(inDesignImportTaskCreationInfo arg0)
    {
      createIndesignImportTask inValue = new createIndesignImportTask();
      inValue.arg0 = arg0;
      createIndesignImportTaskResponse retVal = ((AuthenticatedRentazoInDesignService)(this)).createIndesignImportTask(inValue);
      return retVal.@return;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    getTaskStatusesResponse AuthenticatedRentazoInDesignService.getTaskStatuses(getTaskStatuses request)
    {
      return base.Channel.getTaskStatuses(request);
    }

    public taskStatus[] getTaskStatuses(string[] arg0)
    {
      getTaskStatuses inValue = new getTaskStatuses();
      inValue.arg0 = arg0;
      getTaskStatusesResponse retVal = ((AuthenticatedRentazoInDesignService)(this)).getTaskStatuses(inValue);
      return retVal.@return;
    }
  }
}
