/*
 * Decides whether a Word document has the table layout that the importer expects.
 * CheckIfDocumentIsValid runs its checks in order and stops at the first failure: the four custom
 * properties must exist, the version property must parse, at least one table must be present, and
 * every table must pass the structure check against a column count derived from the
 * optional-column flags. A successful version check leaves the parsed version in CreatorMQVersion
 * for the caller to read.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using RentaZo.Activator.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.DOCX.TableDocx
{
    internal class TableDocxValidator
    {
        private readonly IDocument document;
        public RentaZoVersion CreatorMQVersion { get; private set; }

        /// <summary>
        /// Column count used by CheckIfTableStructureIsValid; CheckIfDocumentIsValid overwrites it
        /// before any table is checked.
        /// </summary>
        int numberOfColumns = 3;

        public TableDocxValidator(IDocument document)
        {
            this.document = document;
            this.CreatorMQVersion = null;
            AsposeLicenseInit.AssureWordsLicenseSet();
        }

        /// <summary>
        /// make main validation steps here
        /// </summary>
        /// <returns></returns>
        public bool CheckIfDocumentIsValid()
        {
            // The properties must exist before the version and flags are read, because those reads
            // index the property collection directly.
            if (!CheckIfDocumentHasPropertiesSet())
            {
                return false;
            }
            if (!CheckIfGivenRentaZoVersionIsValid())
            {
                return false;
            }

            // Example: with the two-target and comment flags set and the status flag cleared, each
            // data row must have 3 + 2 = 5 cells.
            numberOfColumns = CalculateNumberOfColumns();

            var tables = document.GetChildNodes(NodeType.Table).Cast<Table>().ToList();

            // A document without any table is invalid.
            if (tables == null || tables.Count == 0)
            {
                return false;
            }

            foreach (Table table in tables)
            {
                if (!CheckIfTableStructureIsValid(table))
                {
                    return false;
                }
            }

            return true;
        }

        internal bool CheckIfDocumentHasPropertiesSet()
        {
            List<string> propNames = new List<string>()
            {
                "rentaZoVersion",
                "HasTwoTargetColumn",
                "HasCommentColumn",
                "HasStatusColumn"
            };
            foreach(var propName in propNames)
            {
                if (!document.CustomDocumentProperties.Contains(propName))
                {
                    return false;
                }
            }

            return true;
        }

        internal bool CheckIfGivenRentaZoVersionIsValid()
        {
            string value = document.CustomDocumentProperties["rentaZoVersion"].Value.ToString();

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // CreatorMQVersion stays null unless this parse succeeds, and a null result makes the
            // document invalid.
            this.CreatorMQVersion = RentaZoVersion.TryParse(value);

            if (this.CreatorMQVersion == null)
            {
                return false;
            }

            return true;
        }

        internal int CalculateNumberOfColumns()
        {
            List<string> optionalColumnFlags = new List<string>()
            {
                "HasTwoTargetColumn",
                "HasCommentColumn",
                "HasStatusColumn"
            };

            return 3 + optionalColumnFlags.Count(column => document.CustomDocumentProperties[column].ToBool());
        }

        internal bool CheckIfTableStructureIsValid(Table table)
        {
            // The title has to equal this exact string, and at least two rows are needed for the
            // leading header rows.
            if (table.Title != "TableDocxTableTitle" || table.Rows.Count < 2)
            {
                return false;
            }

            // The description must parse as a GUID, because the importer uses it as the document's
            // birth id.
            if (table.Description == null || table.Description == string.Empty || !Guid.TryParse(table.Description, out _))
            {
                return false;
            }

            // The first row must be a single merged cell with exactly three paragraphs.
            if (table.FirstRow.Cells.Count != 1 || table.FirstRow.FirstCell.Paragraphs.Count != 3)
            {
                return false;
            }

            // Every row after the first, the second leading row included, must have exactly the
            // computed number of cells.
            foreach (Aspose.Words.Tables.Row row in table.Rows.Cast<Node>().Skip(1))
            {

                if (row.Cells.Count != this.numberOfColumns)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
