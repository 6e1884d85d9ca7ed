namespace RentaZo.Security.Model
{
    /// <summary>
    /// Permission levels on a server object, as ints for PermissionHelper.IsAuthorized (158's corpus documents:
    /// Edit is CorpusPCR.Permissions.Edit).
    /// </summary>
    public static class ObjectPermissionType
    {
        public const int Edit = (int)CorpusPCR.Permissions.Edit;
    }
}
