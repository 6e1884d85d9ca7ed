namespace RentaZo.Project
{
    /// <summary>Opens the local copy of an online project from its project file.</summary>
    public delegate void OpenExistingLocalCopyDelegate(string existingLocalCopyProjectFilePath);
}
