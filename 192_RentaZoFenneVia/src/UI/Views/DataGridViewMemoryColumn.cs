using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using RentaZo.FenneVia.Core.Model;

namespace RentaZo.FenneVia.UI.Views
{
    /// <summary>
    /// The memory list's name column (not in the first commit; written from the list): a cell's value is the row's
    /// <see cref="Memory"/>, shown and edited by its name; an edit gives the same memory under the new name.
    /// </summary>
    public class DataGridViewMemoryColumn : DataGridViewColumn
    {
        public DataGridViewMemoryColumn() : base(new DataGridViewMemoryCell())
        {
        }
    }

    public class DataGridViewMemoryCell : DataGridViewTextBoxCell
    {
        public override Type ValueType => typeof(Memory);

        public override Type FormattedValueType => typeof(string);

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return (value as Memory)?.Name ?? "";
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            var memory = Value as Memory;
            return new Memory
            {
                Id = memory?.Id ?? 0, Key = memory?.Key, Description = memory?.Description, ExternalId = memory?.ExternalId,
                CreationDate = memory?.CreationDate ?? default(DateTime), Name = formattedValue as string
            };
        }
    }
}
