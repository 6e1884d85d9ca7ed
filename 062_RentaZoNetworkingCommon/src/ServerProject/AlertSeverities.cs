namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// Alert severities for the alerts on the server. This is better than an enum, because
   /// in Compact save you can save a byte directly, while with Enums you need cast operations.
   /// </summary>
   public class AlertSeverities
   {
      /// <summary>
      /// Informative, raised when some alert is solved
      /// </summary>
      public const byte Info = 0;

      /// <summary>
      /// Possible problem
      /// </summary>
      public const byte Warning = 1;

      /// <summary>
      /// Critical error that has to be handled
      /// </summary>
      public const byte Error = 2;
   }
}
