namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    /// <summary>
    /// The severity bytes of an alert (AlertInfo.Severity): 0 information, 1 warning, 2 error, as
    /// AlertItemViewModelCollection and SeverityConverter read them. Written from its caller
    /// (AlertsView's filter); no part holds it.
    /// </summary>
    public static class AlertsSeverity
    {
        public const byte Information = 0;
        public const byte Warning = 1;
        public const byte Error = 2;
    }
}
