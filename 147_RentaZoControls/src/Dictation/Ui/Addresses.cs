namespace RentaZo.Controls.Dictation.Ui
{
  /// <summary>
  /// Relative help entries open only once a base address is prefixed.
  /// </summary>
  internal static class Addresses
  {
    // Without https:// prefix, browser open doesn't work
    // Browse to Help topic is a relative URL
    public static readonly string BrowseHelpTopic = "Hey-rentazo";

    // Browse to Help file is relative URL
    public static readonly string BrowseHelpFile = "Hey-rentazo.html";

    public static readonly string LearnMoreAboutHeyRentazo = "https://voice.example";

    public static readonly string SendFeedback = "mailto:feedback@voice.example";

    public static readonly string DownloadFromAppStore = "https://voice.example/download";

  }
}
