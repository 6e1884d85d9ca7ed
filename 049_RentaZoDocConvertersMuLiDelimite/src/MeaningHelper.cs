/*
 * Predicates over numeric column meaning codes: 2 and 3 pass every test, 7 passes all but the
 * all-columns test, 5 passes only the per-column and export tests, 1 passes only the in-place and
 * export tests, 0 passes none, and any other nonzero code passes only the export test.
 */
namespace RentaZo.DocConverters.MuLiDelimited
{
    public static class MeaningHelper
    {
        public static bool IsForColumnApplicable(ushort meaning)
        {
            return meaning == 2
                || meaning == 3
                || meaning == 5
                || meaning == 7;
        }

        /// <summary>
        /// Returns whether or not a column meaning is applicable to any preferred language
        /// </summary>
        public static bool IsAllColumnsApplicable(ushort meaning)
        {
            return meaning == 2
                || meaning == 3;
        }

        public static bool IsApplicableForInPlaceTranslations(ushort meaning)
        {
            return meaning == 2
                || meaning == 3
                || meaning == 1
                || meaning == 7;
        }

        public static bool IsNeededForExport(ushort meaning)
        {
            return meaning != 0;
        }
    }
}
