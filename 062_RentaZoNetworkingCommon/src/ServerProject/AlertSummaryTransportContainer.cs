/*
 * Declares a public class with no members, carrying no data.
 */
namespace RentaZo.Networking.Common.ServerProject
{
   public class AlertSummaryTransportContainer
   {
   }
}
