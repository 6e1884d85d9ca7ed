using System;

namespace RentaZo.Project {
  /// <summary>
  /// Describes the operating system for the news feed's client report (in no part; written from NewsFeedManager's call).
  /// </summary>
  internal static class SystemInfoCollector {
    /// <summary>
    /// The platform, the product type (left empty), the build, the version and the name of the operating system.
    /// </summary>
    public static void GetOSDescriptors(out string manufacturer, out string productType, out string build, out string version, out string name) {
      OperatingSystem os = Environment.OSVersion;
      manufacturer = os.Platform.ToString();
      productType = string.Empty; // workstation or server: not known without the system's management service
      build = os.Version.Build.ToString();
      version = os.Version.ToString();
      name = os.VersionString;
    }
  }
}
