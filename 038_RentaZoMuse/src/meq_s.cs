namespace RentaZo.Muse
{
    /// <summary>
    /// The resource keys of the Muse engine's messages (in no part; written from its caller, MuseBinaryImporterFromZip,
    /// which looks the key up as MuseManager does with the same text).
    /// </summary>
    internal static class meq_s
    {
        public const string Muse_Import_InvalidPackage = "Muse.Import.InvalidPackage";
    }
}
