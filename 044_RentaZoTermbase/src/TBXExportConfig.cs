using System;

namespace RentaZo.Termbase
{
 /// <summary>
 /// Configuration class for TBX export. Determines the logic of returning
 /// result TBX from the termbase.
 /// </summary>
 [Serializable]
 public struct TBXExportConfig
 {
  /// <summary>
  /// Determines the output file to which to write TBX contents
  /// </summary>
  public string OutputFilePath;

  /// <summary>
  /// Determines if the TBX has to contain picture symbols.
  /// </summary>
  public bool ExportPictures;

  /// <summary>
  /// Being a struct, the parameterless default leaves OutputFilePath null and ExportPictures false,
  /// so callers must pass a path through this constructor.
  /// </summary>
  public TBXExportConfig(String outputFilePath, bool exportPictures)
  {
   OutputFilePath = outputFilePath;
   ExportPictures = exportPictures;
  }
 }
}
