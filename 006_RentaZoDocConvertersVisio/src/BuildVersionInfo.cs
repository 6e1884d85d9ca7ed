namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// The version of this filter's assembly, written into the skeleton by DocumentProcessor.
    /// </summary>
    internal static class BuildVersionInfo
    {
        public static readonly string AssemblyVersion = typeof(BuildVersionInfo).Assembly.GetName().Version.ToString();
    }
}
