/*
 * Wraps a cell's text, with null turned into an empty string, together with a set of flags that
 * each carry one value. A check passes only when the flag exists and its stored value equals the
 * given one.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.CellBased
{
    public class CellContent
    {
        public enum CellContentFlags
        {
            ContainsForbiddenTerm,
            Forbidden,
            IsTranslated,
            // 044's XLSX termbase export: the cell is written in bold.
            Bold,
        }

        public string Content { get; private set; }

        Dictionary<CellContentFlags, object> flags = new Dictionary<CellContentFlags, object>();

        public CellContent(string content)
        {
            if (content == null)
                content = "";

            Content = content;
        }

        public void AddFlag(CellContentFlags flag, object value)
        {
            // Dictionary.Add throws ArgumentException if the same flag is added twice, so a flag's
            // value cannot be overwritten.
            flags.Add(flag, value);
        }

        public bool HasFlagValue(CellContentFlags flag, object value)
        {
            return flags.ContainsKey(flag) && object.Equals(value, flags[flag]);
        }
    }
}
