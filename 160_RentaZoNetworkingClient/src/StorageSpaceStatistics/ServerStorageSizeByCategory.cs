/*
 * Holds byte counts for eight storage categories and derives from each one a size in gibibytes, a
 * share of the total and display strings for both. Every derived value is computed on each read
 * from the settable counts, so nothing needs refreshing when a count changes. The total is the sum
 * of the eight counts, and each percentage is measured against it. When IsDataAvailable is false,
 * every text property shows a dash instead of a number.
 */
namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    public class ServerStorageSizeByCategory
    {
        /// <summary>
        /// Text shown in place of every number when no statistics exist.
        /// </summary>
        private const string NoDataAvailable = "-";

        /// <summary>
        /// Decides only the text properties; the numeric ones are still computed, and with all
        /// counts at zero the percentages come out as NaN.
        /// </summary>
        public bool IsDataAvailable { get; set; }

        public long LiveDocs { get; set; }

        public double LiveDocsGb => LiveDocs.ConvertToGbs();

        /// <summary>
        /// ToString on the double uses the current culture, so the decimal separator depends on the
        /// user's locale.
        /// </summary>
        public string LiveDocsGbText => IsDataAvailable ? LiveDocsGb.ToString() : NoDataAvailable;

        /// <summary>
        /// With LiveDocs at 1 GiB and a total of 4 GiB this gives 25.
        /// </summary>
        public double LiveDocsPercentage => LiveDocs.CalculatePercentage(TotalSize);

        public string LiveDocsPercentageText => IsDataAvailable ? LiveDocsPercentage.ToString() : NoDataAvailable;

        public long MainDatabase { get; set; }

        public double MainDatabaseGb => MainDatabase.ConvertToGbs();

        public string MainDatabaseGbText => IsDataAvailable ? MainDatabaseGb.ToString() : NoDataAvailable;

        public double MainDatabasePercentage => MainDatabase.CalculatePercentage(TotalSize);

        public string MainDatabasePercentageText => IsDataAvailable ? MainDatabasePercentage.ToString() : NoDataAvailable;

        public long Other { get; set; }

        public double OtherGb => Other.ConvertToGbs();

        public string OtherGbText => IsDataAvailable ? OtherGb.ToString() : NoDataAvailable;

        public double OtherPercentage => Other.CalculatePercentage(TotalSize);

        public string OtherPercentageText => IsDataAvailable ? OtherPercentage.ToString() : NoDataAvailable;

        public long ProjectFileStorage { get; set; }

        public double ProjectFileStorageGb => ProjectFileStorage.ConvertToGbs();

        public string ProjectFileStorageGbText => IsDataAvailable ? ProjectFileStorageGb.ToString() : NoDataAvailable;

        public double ProjectFileStoragePercentage => ProjectFileStorage.CalculatePercentage(TotalSize);

        public string ProjectFileStoragePercentageText => IsDataAvailable ? ProjectFileStoragePercentage.ToString() : NoDataAvailable;

        public long CustomerPortalFileStorage { get; set; }

        public double CustomerPortalFileStorageGb => CustomerPortalFileStorage.ConvertToGbs();

        public string CustomerPortalFileStorageGbText => IsDataAvailable ? CustomerPortalFileStorageGb.ToString() : NoDataAvailable;

        public double CustomerPortalFileStoragePercentage => CustomerPortalFileStorage.CalculatePercentage(TotalSize);

        public string CustomerPortalFileStoragePercentageText => IsDataAvailable ? CustomerPortalFileStoragePercentage.ToString() : NoDataAvailable;
        
        public long Projects { get; set; }

        public double ProjectsGb => Projects.ConvertToGbs();

        public string ProjectsGbText => IsDataAvailable ? ProjectsGb.ToString() : NoDataAvailable;

        public double ProjectsPercentage => Projects.CalculatePercentage(TotalSize);

        public string ProjectsPercentageText => IsDataAvailable ? ProjectsPercentage.ToString() : NoDataAvailable;

        public long Termbases { get; set; }

        public double TermBasesGb => Termbases.ConvertToGbs();

        public string TermBasesGbText => IsDataAvailable ? TermBasesGb.ToString() : NoDataAvailable;

        public double TermBasesPercentage => Termbases.CalculatePercentage(TotalSize);

        public string TermBasesPercentageText => IsDataAvailable ? TermBasesPercentage.ToString() : NoDataAvailable;

        /// <summary>
        /// Any category added here must also be added to this sum, or its percentage and the shares
        /// of the other categories would not add up to the total.
        /// </summary>
        public long TotalSize => LiveDocs + MainDatabase + Other + ProjectFileStorage + Projects + Termbases + TranslationMemories + CustomerPortalFileStorage;

        public double TotalSizeGb => TotalSize.ConvertToGbs();

        public string TotalSizeGbText => IsDataAvailable ? TotalSizeGb.ToString() : NoDataAvailable;

        /// <summary>
        /// This is 100 whenever the total is nonzero.
        /// </summary>
        public double TotalSizePercentage => TotalSize.CalculatePercentage(TotalSize);

        public string TotalSizePercentageText => IsDataAvailable ? TotalSizePercentage.ToString() : NoDataAvailable;

        /// <summary>
        /// Declared after the total but still part of its sum.
        /// </summary>
        public long TranslationMemories { get; set; }

        public double TranslationMemoriesGb => TranslationMemories.ConvertToGbs();

        public string TranslationMemoriesGbText => IsDataAvailable ? TranslationMemoriesGb.ToString() : NoDataAvailable;

        public double TranslationMemoriesPercentage => TranslationMemories.CalculatePercentage(TotalSize);

        public string TranslationMemoriesPercentageText => IsDataAvailable ? TranslationMemoriesPercentage.ToString() : NoDataAvailable;
    }
}
