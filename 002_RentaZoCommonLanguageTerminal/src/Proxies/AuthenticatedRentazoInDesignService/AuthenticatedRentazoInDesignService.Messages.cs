namespace RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoInDesignService
{
  using System;
  using System.CodeDom.Compiler;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Xml.Serialization;

  // The request, reply and fault messages and data types of AuthenticatedRentazoInDesignService
  // (AuthenticatedRentazoInDesignService.ServiceContract.cs) that AuthenticatedRentazoInDesignService.cs does not hold (the other
  // half of this service reference, in no part), in the form of getTaskStatuses beside them: members as
  // AuthenticatedRentazoInDesignServiceClient sets and reads them.

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "createIndesignExportTask", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class createIndesignExportTask
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public inDesignExportTaskCreationInfo arg0;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "createIndesignExportTaskResponse", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class createIndesignExportTaskResponse
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public taskStatus @return;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "createIndesignImportTask", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class createIndesignImportTask
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public inDesignImportTaskCreationInfo arg0;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "createIndesignImportTaskResponse", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class createIndesignImportTaskResponse
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public taskStatus @return;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "getTaskStatus", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class getTaskStatus
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string arg0;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "getTaskStatusResponse", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class getTaskStatusResponse
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public taskStatus @return;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "purgeTask", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class purgeTask
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string arg0;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "purgeTaskResponse", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class purgeTaskResponse
  {
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "cancelTask", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class cancelTask
  {
    [MessageBodyMember(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", Order = 0)]
    [XmlElement("arg0", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string arg0;
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("System.ServiceModel", "4.0.0.0")]
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [DebuggerStepThrough]
  [MessageContract(WrapperName = "cancelTaskResponse", WrapperNamespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/", IsWrapped = true)]
  public class cancelTaskResponse
  {
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  public class inDesignExportTaskCreationInfo : inDesignTaskCreationInfo
  {
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  public class uploadedFile
  {
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  public class taskStatus
  {
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  public class InDesignProcessingException
  {
  }

  /// <summary>Written from its callers (no part holds it).</summary>
  [GeneratedCode("svcutil", "4.0.30319.33440")]
  [Serializable]
  [DebuggerStepThrough]
  [DesignerCategory("code")]
  [XmlType(Namespace = "http://v2.client.services.rentazo.ws.ev.bridarix.valmevel.hu/")]
  public class DeprecatedOperationException
  {
  }
}
