using System;
using System.IO;

namespace Bridarix.Utils
{
  public static partial class TempPathHelper
  {
    /// <summary>
    /// A new, unused folder path under GetTempPathC(); the folder is not made (callers create it).
    /// </summary>
    public static string GetTempFolder()
    {
      return Path.Combine(GetTempPathC(), Guid.NewGuid().ToString("N"));
    }
  }
}
