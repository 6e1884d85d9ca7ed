/*
 * Captures a table's header, footer, body row and column counts, plus the names of its Row and
 * Column children, from an already parsed IdmlElement. CreateTable is the only way to obtain an
 * instance. It fills both name lists in document order.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    internal class Table
    {
        /// <summary>
        /// Set to 0 if the Table element does not have a headerrowcount
        /// </summary>
        internal int HeaderRowCount { get; private set; }
        /// <summary>
        /// Set to 0 if the Table element does not have a FooterRowCount
        /// </summary>
        internal int FooterRowCount { get; private set; }
        /// <summary>
        /// Cannot be 0, since this must exist, and one character string must be put here.
        /// </summary>
        internal int BodyRowCount { get; private set; }
        /// <summary>
        /// Cannot be smaller than 1
        /// </summary>
        internal int ColumnCount { get; private set; }


        internal List<String> RowNames { get; private set; }
        internal List<String> ColumnNames { get; private set; }

        /// <summary>
        /// Each count is taken only when its attribute exists and parses as Int32; otherwise it
        /// keeps the default 0, so ColumnCount="abc" leaves ColumnCount at 0 without error.
        /// </summary>
        internal static Table CreateTable(IdmlElement idmlElement)
        {
            Table table = new Table();
            int count;

            if (idmlElement.HasAttribute("HeaderRowCount") && Int32.TryParse(idmlElement.GetAttribute("HeaderRowCount"), out count))
                table.HeaderRowCount = count;

            if (idmlElement.HasAttribute("FooterRowCount") && Int32.TryParse(idmlElement.GetAttribute("FooterRowCount"), out count))
                table.FooterRowCount = count;

            if (idmlElement.HasAttribute("BodyRowCount") && Int32.TryParse(idmlElement.GetAttribute("BodyRowCount"), out count))
                table.BodyRowCount = count;

            if (idmlElement.HasAttribute("ColumnCount") && Int32.TryParse(idmlElement.GetAttribute("ColumnCount"), out count))
                table.ColumnCount = count;

            // Two separate passes over the children keep row names and column names each in
            // document order. Non-element children are skipped, and a Row or Column without Name
            // throws ApplicationException.
            foreach (IIdmlNode node in idmlElement.Childs)
            {
                if (node is IdmlElement)
                {
                    IdmlElement child = node as IdmlElement;

                    if (child.LocalName == "Row")
                    {
                        if (!child.HasAttribute("Name"))
                            throw new ApplicationException("Row name is missing");

                        table.RowNames.Add(child.GetAttribute("Name"));
                    }
                }
            }
            foreach (IIdmlNode node in idmlElement.Childs)
            {
                if (node is IdmlElement)
                {
                    IdmlElement child = node as IdmlElement;

                    if (child.LocalName == "Column")
                    {
                        if (!child.HasAttribute("Name"))
                            throw new ApplicationException("Column name is missing");

                        table.ColumnNames.Add(child.GetAttribute("Name"));
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// The lists are created here so CreateTable can add names directly; a table with no Row or
        /// Column children ends with empty lists rather than null.
        /// </summary>
        private Table()
        {
            this.RowNames = new List<string>();
            this.ColumnNames = new List<string>();
        }
    }
}
