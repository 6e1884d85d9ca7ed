/*
 * Holds one settable count of characters as a report result; the class has no other members,
 * validation or logic.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.Translation;
using RentaZo.Translation.Data.LockSegment;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project
{
    public class MTReportResult
    {
        public int NumberOfCharacters { get; set; }
    }
}
