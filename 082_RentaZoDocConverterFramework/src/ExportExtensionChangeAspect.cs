using System;

namespace RentaZo.DocConverterFramework {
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
