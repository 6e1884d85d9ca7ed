using System;
using System.IO;

namespace Bridarix.Utils
{
  /// <summary>
  /// Temporary folders that are deleted when their scope ends.
  /// </summary>
  public static class TempPathHelper
  {
    /// <summary>
    /// Creates a new folder under <paramref name="baseFolder"/> (the system temp folder when null);
    /// disposing the result deletes it with its content.
    /// </summary>
    public static IDisposable GetTempFolderForScope(out string tempFolderPath, string baseFolder)
    {
      tempFolderPath = Path.Combine(baseFolder ?? Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(tempFolderPath);
      return new TempFolderScope(tempFolderPath);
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
