using System;
using System.Reflection;

namespace RentaZo.DocConverterFramework.Sdk
{
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
  public class EmbeddedObjectProviderAttribute : System.Attribute
  {
    /// <summary>
    /// The full name of the converter class which can provider embedded objects (implements
    /// IEmbeddedObjectProvider). If empty then the first type which implements the above interface
    /// is taken.
    /// </summary>
    private string converterClassName;
    public string ConverterClassName
    {
      get { return converterClassName; }
      set { converterClassName = value; }
    }
  }
}
