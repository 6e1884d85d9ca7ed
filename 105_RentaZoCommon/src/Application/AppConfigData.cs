/*
 * Reads two integer settings from the application's appSettings on every property access, without
 * caching. Each property returns the configured value only when it is present, parses as an
 * integer and is greater than zero; otherwise it returns its built-in default, 10 for BatchSize
 * and 100 for PreTranslateParallelismLevel.
 */
using System.Configuration;

namespace RentaZo.Common.Application
{
    public static class AppConfigData
    {
        private static int defaultBatchSize = 10;
        private static int defaultParallelismLevel = 100;

        public static int BatchSize
        {
            get
            {
                var str = ConfigurationManager.AppSettings["PreTranslate.BatchSize"];

                if (string.IsNullOrEmpty(str) == false)
                {
                    int batchSize;

                    if (int.TryParse(str, out batchSize))
                    {
                        // Missing, non-numeric, zero and negative values all fall back to the
                        // default: "25" gives 25, while "0" or "abc" gives 10.
                        if (batchSize > 0)
                            return batchSize;
                    }
                }

                return defaultBatchSize;
            }
        }

        public static int PreTranslateParallelismLevel
        {
            get
            {
                var str = ConfigurationManager.AppSettings["PreTranslate.MT.ParallelismLevel"];

                if (string.IsNullOrEmpty(str) == false)
                {
                    int plevel;
                    if (int.TryParse(str, out plevel))
                    {
                        if (plevel > 0)
                            return plevel;
                    }
                }

                return defaultParallelismLevel;
            }
        }
    }
}
