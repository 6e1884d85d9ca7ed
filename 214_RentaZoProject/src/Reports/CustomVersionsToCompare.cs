namespace RentaZo.Project.Reports
{
    /// <summary>
    /// Identifies two minor versions within one major version whose documents are compared.
    /// </summary>
    public class CustomVersionsToCompare
    {
        // The major version to compare
        public readonly int MajorVersion;

        //The first minor version to compare
        public readonly int FirstMinorVersion;

        //The second minor version to compare
        public readonly int SecondMinorVersion;

        public CustomVersionsToCompare(int majorVersion, int firstMinorVersion, int secondMinorVersion)
        {
            this.MajorVersion = majorVersion;
            this.FirstMinorVersion = firstMinorVersion;
            this.SecondMinorVersion = secondMinorVersion;
        }
    }
}
