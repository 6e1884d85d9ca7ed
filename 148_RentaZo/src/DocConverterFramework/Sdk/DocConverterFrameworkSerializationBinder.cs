/*
 * Maps serialized type and assembly names between the RentaZo.DocConverterFramework and
 * RentaZo.DocConverterFramework.Sdk namespaces during binary serialization. When reading,
 * BindToType first redirects three specific type names to other types or assemblies, then tries
 * the name as given. Only if that lookup fails does it retry with the Sdk namespace substituted.
 * When writing, BindToName rewrites Sdk names back to the framework namespace.
 */
using System;
using System.Linq;
using System.Reflection;
using RentaZo.Common;
using System.Xml.Schema;

namespace RentaZo.DocConverterFramework.Sdk
{
  public class DocConverterFrameworkSerializationBinder : System.Runtime.Serialization.SerializationBinder
  {
    private const string DocConverterFrameworkNamespace = "RentaZo.DocConverterFramework";
    private const string DocConverterFrameworkSdkNamespace = "RentaZo.DocConverterFramework.Sdk";

    public override Type BindToType(string assemblyName, string typeName)
    {
      if (typeName == "RentaZo.DocConverterFramework.XmlUtils.EntityGroups.XmlEntityGroups")
      {
        assemblyName = "RentaZo.DocConverters.XML";
        typeName = "RentaZo.DocConverters.XML.XmlEntityGroupes";
      }
      else
      if (typeName == "RentaZo.DocConverters.WorldServer.Common.WorldServerFileInformation")
      {
        assemblyName = DocConverterFrameworkNamespace;
      }
      else
      if (typeName == "RentaZo.DocConverterFramework.TranslationState")
      {
        typeName = "RentaZo.DocConverters.XLIFF.TranslationStatusWrapper+TranslationState";
        assemblyName = "RentaZo.DocConverters.XLIFF";
      }

      // Type.GetType returns null when the type is not found, and that null is what triggers the
      // fallback below.
      Type returnValue = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

      if (returnValue == null)
      {
        // For example, RentaZo.DocConverterFramework.X becomes RentaZo.DocConverterFramework.Sdk.X
        // in both the type and assembly names.
        typeName = typeName.Replace(DocConverterFrameworkNamespace, DocConverterFrameworkSdkNamespace);
        assemblyName = assemblyName.Replace(DocConverterFrameworkNamespace, DocConverterFrameworkSdkNamespace);
        returnValue = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
      }
      return returnValue;
    }

    public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
    {
      // This also matches Sdk types, since the framework namespace is a prefix of the Sdk one. The
      // Replace calls then strip the .Sdk segment, and other matching names pass through
      // unchanged.
      if (serializedType.FullName.Contains(DocConverterFrameworkNamespace))
      {
        assemblyName = serializedType.Assembly.FullName.Replace(DocConverterFrameworkSdkNamespace, DocConverterFrameworkNamespace);
        typeName = serializedType.FullName.Replace(DocConverterFrameworkSdkNamespace, DocConverterFrameworkNamespace);
      }
      else
      {
        base.BindToName(serializedType, out assemblyName, out typeName);
      }
    }
  }
}
