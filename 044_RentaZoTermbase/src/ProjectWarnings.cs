namespace RentaZo.Termbase
{
    /// <summary>
    /// Warnings gathered while a project opens its termbases, shown together once. No file of the program adds any,
    /// so there is nothing to show.
    /// </summary>
    public class ProjectWarnings
    {
        public static readonly ProjectWarnings ProjectOpeningWarnings = new ProjectWarnings();

        public void ShowAllMessages()
        {
        }
    }
}
