namespace RentaZo.Backup.Tool.ArchiveLib.Arguments
{
    /// <summary>
    /// The options an unarchive operation ran with, as the unarchive events report them.
    /// </summary>
    public interface IExtractOptions
    {
    }
}
