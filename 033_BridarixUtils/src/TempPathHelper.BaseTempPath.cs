using System;

namespace Bridarix.Utils
{
  public static partial class TempPathHelper
  {
    private static readonly string defaultTmp = Environment.GetEnvironmentVariable("TMP");
    private static readonly string defaultTemp = Environment.GetEnvironmentVariable("TEMP");
    private static readonly string defaultTmpDir = Environment.GetEnvironmentVariable("TMPDIR");

    /// <summary>
    /// Makes <paramref name="path"/> the process's temp folder (the one Path.GetTempPath and so GetTempPathC give).
    /// </summary>
    public static void SetBaseTempPath(string path)
    {
      setTempVariables(path, path, path);
    }

    /// <summary>
    /// Gives the process back the temp folder it started with.
    /// </summary>
    public static void SetDefaultTempPath()
    {
      setTempVariables(defaultTmp, defaultTemp, defaultTmpDir);
    }

    private static void setTempVariables(string tmp, string temp, string tmpDir)
    {
      Environment.SetEnvironmentVariable("TMP", tmp);
      Environment.SetEnvironmentVariable("TEMP", temp);
      Environment.SetEnvironmentVariable("TMPDIR", tmpDir);
    }
  }
}
