namespace RentaZo.Project
{
    /// <summary>
    /// Held in a field of ProjectDocument that no code of the first commit reads or sets.
    /// </summary>
    internal class LocalProjectResourceManager
    {
    }
}
