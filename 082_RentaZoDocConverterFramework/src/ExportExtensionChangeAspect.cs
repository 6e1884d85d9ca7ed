using System;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older {
  /// <summary>
  /// Clone is a shallow copy, which is enough because the only state is one immutable string.
  /// </summary>
  public class ExportExtensionChangeAspect : ICloneable {
    public readonly string ExportExtension;

    public ExportExtensionChangeAspect(string exportExtension) {
      ExportExtension = exportExtension;
    }

    public object Clone() {
      return MemberwiseClone();
    }
  }
}
