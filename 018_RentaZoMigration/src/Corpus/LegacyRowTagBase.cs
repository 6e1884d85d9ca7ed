/*
 * Fields shared by the legacy row tags; every CompactLoad here leaves them at their defaults.
 */
using System;

namespace RentaZo.Migration.Corpus
{
    internal class LegacyRowTagBase
    {
        public string UserName;
        public DateTime LastChanged = DateTime.MinValue;
    }
}
