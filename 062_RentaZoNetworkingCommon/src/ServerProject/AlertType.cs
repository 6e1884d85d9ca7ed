namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// The alert type codes (AlertInfo.AlertType), the values the alert details classes write.
   /// </summary>
   public static class AlertType
   {
      public const byte AutomationDocuments = AutomationDocumentAlertDetails.AlertTypeByte;
      public const byte AutomationTMs = AutomationTMAlertDetails.AlertTypeByte;
      public const byte DocumentImportProblem = 2;
      public const byte DocumentReadyForExport = 3;
      public const byte FirstAcceptFailed = 4;
      public const byte ProjectNotCheckedOut = 5;
      public const byte DeadlineMissed = 6;
      public const byte SlowProgress = 7;
      public const byte LTOnlinePmFunctionalityDeactivated = 10;
      public const byte NewCustomerPortalProject = 12;
      public const byte ExportDeliveredCustomerPortalFiles = ExportDeliveredCustomerPortalFilesDetails.AlertTypeByte;
      public const byte DeliverToCustomerPortalPackageHasBeenMadeAvailable = DeliverToCustomerPortalDetails.AlertTypeByte;
   }
}
