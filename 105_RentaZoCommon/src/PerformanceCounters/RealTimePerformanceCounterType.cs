/*
 * Names the real-time counters with fixed values 0 to 18, covering user counts, loaded and corrupt
 * resources, long operations, memory and disk sizes, and the slowest batch lookups.
 */
namespace RentaZo.Common.PerformanceCounters
{
    public enum RealTimePerformanceCounterType
    {
        LoggedOnRentaZoUsers = 0,

        LoggedOnMiroNexUsers = 1,

        CurrentlyLoadedTMs = 2,

        CurrentlyLoadedTBs = 3,

        CorruptTMs = 4,

        CorruptTBs = 5,

        LongTMOperations = 6,

        LongTBOperations = 7,

        LongCorpusOperations = 8,

        LoadedCorpusIndexes = 9,

        LoadedOnlineDocuments = 10,

        WorkingSetSize = 11,

        CorpusIndexing = 12,

        TotalDataSizeOnDisk = 13,

        TotalLogFileSizeOnDisk = 14,

        TotalDataSizeInDB = 15,

        TotalDBLogFileSize = 16,

        SlowestBatchTMLookups = 17,

        SlowestBatchCorpusLookups = 18
    }
}
