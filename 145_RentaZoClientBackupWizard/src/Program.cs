namespace RentaZo.ClientBackup.Wizard
{
    // The wizard's start (not in the first commit): runs its main window.
    internal static class Program
    {
        [System.STAThread]
        private static void Main() => new System.Windows.Application().Run(new MainWindow());
    }
}
