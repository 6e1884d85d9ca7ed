using System;
using System.IO;

namespace Bridarix.Utils
{
  /// <summary>
  /// Temporary folders that are deleted when their scope ends.
  /// </summary>
  public static partial class TempPathHelper
  {
    /// <summary>
    /// Creates a new folder under <paramref name="baseFolder"/> (the system temp folder when null);
    /// disposing the result deletes it with its content.
    /// </summary>
    public static IDisposable GetTempFolderForScope(out string tempFolderPath, string baseFolder = null)
    {
      tempFolderPath = Path.Combine(baseFolder ?? Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(tempFolderPath);
      return new TempFolderScope(tempFolderPath);
    }

    /// <summary>
    /// A new file name (the file is not made) under <paramref name="baseFolder"/> (the system temp
    /// folder when null), with the extension when given; disposing the result deletes the file.
    /// </summary>
    public static IDisposable GetTempFileForScope(out string tempFilePath, string baseFolder = null, string extension = null)
    {
      tempFilePath = Path.Combine(baseFolder ?? Path.GetTempPath(), Guid.NewGuid().ToString("N") + (extension ?? ".tmp"));
      return new TempFileScope(tempFilePath);
    }

    /// <summary>
    /// The folder for the program's temporary files (the system temp folder).
    /// </summary>
    public static string GetTempPathC()
    {
      return Path.GetTempPath();
    }

    /// <summary>
    /// A new, empty file in GetTempPathC(), with the extension (dot included) when given. The file
    /// is made, as callers open it with FileMode.Open or truncate it.
    /// </summary>
    public static string GetTempFileNameC(string extension = null)
    {
      string path = Path.Combine(GetTempPathC(), Guid.NewGuid().ToString("N") + (extension ?? ".tmp"));
      File.Create(path).Dispose();
      return path;
    }

    private sealed class TempFileScope : IDisposable
    {
      private readonly string path;

      public TempFileScope(string path) => this.path = path;

      public void Dispose()
      {
        if (File.Exists(path))
          IOHelper.DeleteFileRetry(path);
      }
    }

    private sealed class TempFolderScope : IDisposable
    {
      private readonly string path;

      public TempFolderScope(string path) => this.path = path;

      public void Dispose()
      {
        if (Directory.Exists(path))
          Directory.Delete(path, true);
      }
    }
  }
}
