namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Represents the method called when progress changed.
    /// </summary>
    /// <param name="maxProgress">Max progress</param>
    /// <param name="progress">Current progress</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "This is not int.")]
    public delegate void ProgressChangedEventHandler(int maxProgress, int progress);
}
