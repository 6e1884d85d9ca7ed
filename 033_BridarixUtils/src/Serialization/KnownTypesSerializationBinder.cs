using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Bridarix.Utils.Serialization
{
  /// <summary>
  /// Lets binary data bind only the types that the program's own data holds: the program's own
  /// types, enums, exceptions, and the framework's primitives, collections, text, culture and
  /// drawing values. Any other type that the data names is refused, so bytes from a file or a peer
  /// build no other objects. A known type is bound by the inner binder when there is one, so the
  /// same data reads as before.
  /// </summary>
  public sealed class KnownTypesSerializationBinder : SerializationBinder
  {
    public static readonly KnownTypesSerializationBinder Instance = new KnownTypesSerializationBinder(null);

    private static readonly string[] ProgramAssemblyPrefixes = { "RentaZo", "Bridarix", "NGTM", "CalroRa", "DraviRio", "IxviRix", "FindAndReplace" };
    private static readonly string[] FrameworkAssemblies = { "mscorlib", "System", "System.Core", "System.Drawing" };
    private static readonly string[] FrameworkNamespaces = { "System", "System.Collections", "System.Collections.Generic", "System.Collections.ObjectModel", "System.Collections.Specialized", "System.Globalization", "System.Text", "System.Drawing" };

    private readonly SerializationBinder inner;

    public KnownTypesSerializationBinder(SerializationBinder inner)
    {
      this.inner = inner;
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
      Type type = inner?.BindToType(assemblyName, typeName)
        ?? Type.GetType(typeName + ", " + assemblyName)
        ?? Type.GetType(typeName + ", " + new AssemblyName(assemblyName).Name);
      if (type == null || !IsKnown(type))
        throw new SerializationException("The data names the type " + typeName + ", " + assemblyName + ", which it may not hold.");
      return type;
    }

    public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
    {
      if (inner != null)
        inner.BindToName(serializedType, out assemblyName, out typeName);
      else
        base.BindToName(serializedType, out assemblyName, out typeName);
    }

    private static bool IsKnown(Type type)
    {
      if (type.HasElementType)
        return IsKnown(type.GetElementType());
      if (type.IsGenericType && !type.GetGenericArguments().All(IsKnown))
        return false;
      string assembly = type.Assembly.GetName().Name;
      if (ProgramAssemblyPrefixes.Any(p => assembly == p || assembly.StartsWith(p + ".", StringComparison.Ordinal)))
        return true;
      if (type.IsEnum || typeof(Exception).IsAssignableFrom(type))
        return true;
      // Delegates travel as a DelegateSerializationHolder, which would call any method named in the data.
      return FrameworkAssemblies.Contains(assembly) && FrameworkNamespaces.Contains(type.Namespace)
        && !typeof(Delegate).IsAssignableFrom(type) && type.FullName != "System.DelegateSerializationHolder";
    }
  }
}
