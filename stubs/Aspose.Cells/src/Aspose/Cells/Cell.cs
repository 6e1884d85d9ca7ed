// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Aspose.Cells
{
    public class Cell
    {
        private readonly Cells cells;
        private object value;
        internal Style style;
        internal List<FontSetting> runs;

        internal Cell(Cells cells, int row, int column)
        {
            this.cells = cells;
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }

        /// <summary>A string, a number or a boolean; setting it drops the character formatting.</summary>
        public object Value
        {
            get => value;
            set
            {
                this.value = value is IConvertible c && !(value is string) && !(value is bool) && !(value is DateTime) && !(value is char)
                    ? c.ToDouble(CultureInfo.InvariantCulture) : value;
                runs = null;
            }
        }

        public string StringValue
        {
            get
            {
                switch (value)
                {
                    case null: return "";
                    case bool b: return b ? "TRUE" : "FALSE";
                    case double d: return d.ToString(CultureInfo.InvariantCulture);
                    default: return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
        }

        public void PutValue(object value)
        {
            Value = value;
        }

        public void SetStyle(Style style)
        {
            this.style = style.Clone();
        }

        public void SetStyle(Style style, StyleFlag flag)
        {
            this.style = GetDisplayStyle().Merge(style, flag);
        }

        /// <summary>The cell's own style, else its row's, else the default one.</summary>
        public Style GetDisplayStyle()
        {
            return (style ?? cells.Rows.StyleOf(Row) ?? new Style()).Clone();
        }

        /// <summary>The runs of the cell's text that have their own font, or null when there are none.</summary>
        public FontSetting[] GetCharacters()
        {
            return runs?.ToArray();
        }

        /// <summary>Gives the characters from startIndex on their own font, which starts out unset.</summary>
        public FontSetting Characters(int startIndex, int length)
        {
            var run = new FontSetting(startIndex, length, new Font());
            (runs = runs ?? new List<FontSetting>()).Add(run);
            return run;
        }
    }
}
