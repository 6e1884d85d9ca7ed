#pragma warning disable

/// <summary>This class is generated. It contains constants.</summary>
internal class ThisAssembly {
  /// <summary>This class is generated. It contains git variables.</summary>
  public static class Git {
    /// <summary>
    /// Constants are fixed at build time; nothing here reads them at run time, so changing them
    /// alters only what the assembly reports about itself.
    /// </summary>
    public const string RepositoryUrl = "https://git.example/dev/main.git";
    public const string Branch = "HEAD";
    public const string Commit = "e3804a44165";
    public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";
    public const string CommitDate = "2026-11-20T14:07:29Z";
    public const string Commits = "0";
    public const string Tag = "12.7.22";
    public const string BaseTag = "12.7.22";

    /// <summary>This class is generated. It contains git variables.</summary>
    public static class BaseVersion {
      /// <summary>
      /// Base and SemVer parts are strings, not numbers, so compare them numerically only after
      /// parsing.
      /// </summary>
      public const string Major = "12";
      public const string Minor = "7";
      public const string Patch = "22";
    }

    /// <summary>This class is generated. It contains git variables.</summary>
    public static class SemVer {
      public const string Major = "12";
      public const string Minor = "7";
      public const string Patch = "22";
      public const string Label = "";
      public const string DashLabel = "";
      public const string Source = "Tag";
    }
  }
}
