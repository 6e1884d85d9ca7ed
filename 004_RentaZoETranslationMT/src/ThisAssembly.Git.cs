/// <summary>Provides compile-time Git information.</summary>
internal class ThisAssembly
{
  /// <summary>Provides compile-time Git information.</summary>
  public static class Git
  {
    /// <summary>"https://repo.example/devteam/product.git"</summary>
    public const string RepositoryUrl = "https://repo.example/devteam/product.git";

    /// <summary>"HEAD"</summary>
    public const string Branch = "HEAD";

    /// <summary>"e3804a44165"</summary>
    public const string Commit = "e3804a44165";

    /// <summary>"e3804a441656f38cd50f6efae6f3dc2d4650e61e"</summary>
    public const string Sha = "e3804a441656f38cd50f6efae6f3dc2d4650e61e";

    /// <summary>"2026-11-20T14:07:29Z"</summary>
    public const string CommitDate = "2026-11-20T14:07:29Z";

    /// <summary>"0"</summary>
    public const string Commits = "0";

    /// <summary>"12.7.22"</summary>
    public const string Tag = "12.7.22";

    /// <summary>"12.7.22"</summary>
    public const string BaseTag = "12.7.22";

    /// <summary>Provides compile-time Git base version information.</summary>
    public static class BaseVersion
    {
      /// <summary>"12"</summary>
      public const string Major = "12";

      /// <summary>"7"</summary>
      public const string Minor = "7";

      /// <summary>"22"</summary>
      public const string Patch = "22";

    }

    /// <summary>Provides compile-time Git semantic version information.</summary>
    public static class SemVer
    {
      /// <summary>"12"</summary>
      public const string Major = "12";

      /// <summary>"7"</summary>
      public const string Minor = "7";

      /// <summary>"22"</summary>
      public const string Patch = "22";

      /// <summary>""</summary>
      public const string Label = "";

      /// <summary>""</summary>
      public const string DashLabel = "";

      /// <summary>Indicates which source was used to create this version information; may be "Tag", "Summary", or "Default".</summary>
      public const string Source = "Tag";

    }

  }

}
