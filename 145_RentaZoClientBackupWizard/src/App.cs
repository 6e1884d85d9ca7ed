namespace RentaZo.ClientBackup.Wizard
{
    // The wizard's application (not in the first commit): what it was started for, which MainWindow reads on loading.
    internal class App : System.Windows.Application
    {
        // The argument the client backup command line passes from its "view logs" toast.
        private const string OpenLogsArgument = "open-logs";

        public App(string[] args)
        {
            OpenLogsPageFromToastNotification = args.Length > 0 && args[0] == OpenLogsArgument;
            if (args.Length > 0 && !OpenLogsPageFromToastNotification)
                InitialBackupPackagePath = args[0];
        }

        public string InitialBackupPackagePath { get; }

        public bool OpenLogsPageFromToastNotification { get; }
    }
}
