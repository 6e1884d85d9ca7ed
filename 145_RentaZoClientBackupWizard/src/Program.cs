namespace RentaZo.ClientBackup.Wizard
{
    // The wizard's start (not in the first commit): runs its main window for the package or page its argument names.
    internal static class Program
    {
        [System.STAThread]
        private static void Main(string[] args) => new App(args).Run(new MainWindow());
    }
}
