/*
 * String constants naming applications. Most values equal their constant names, but Unknown and
 * ResAPIClient do not.
 */
namespace RentaZo.Common
{
  public static class AppNames
  {
    public const string Unknown = "";
    public const string qTerm = "qTerm";
    public const string miroNex = "miroNex";
    public const string rentaZo = "rentaZo";
    public const string WSAPI = "WSAPI";
    public const string MorphoWidgetAPI = "MorphoWidgetAPI";
    public const string CustomerPortal = "CustomerPortal";
    public const string rentaZoServer = "rentaZoServer";
    public const string ResAPIClient = "RentaZoServerAPI Client";
  }
}
