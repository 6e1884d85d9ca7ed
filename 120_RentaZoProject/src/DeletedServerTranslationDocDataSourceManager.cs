/*
 * Builds the rows of the deleted-documents grid from serverProjectDetailedInfo.DeletedDocuments.
 * In all-languages mode, documents sharing a name merge into one record; in any other mode, only
 * documents whose target language equals the grid's current one are kept. The records live in
 * dataSource, and createRowsCore rebuilds the grid rows in that exact order, so a row index is
 * also a dataSource index, which GetDisplayedRecord depends on. Sorting re-sorts dataSource and
 * rebuilds every row, and cell edits are refused.
 */
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its workflow/assignment records are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;

namespace RentaZo.Project
{
    public class DeletedServerTranslationDocDataSourceManager : TranslationDocDataSourceManagerBase
    {
        /// <summary>
        /// Stays null until CreateRows runs, so GetDisplayedRecord and Sort require CreateRows
        /// first.
        /// </summary>
        private SortableBindingList<DeletedServerTranslationDocDisplayedRecord> dataSource;
        private ClientServerProjectDetailedInfo serverProjectDetailedInfo;

        public DeletedServerTranslationDocDataSourceManager(ClientServerProjectDetailedInfo serverProjectDetailedInfo)
        {
            this.serverProjectDetailedInfo = serverProjectDetailedInfo;
        }

        public override void CreateRows()
        {
            ProgressCalculationMode progressCalculationMode = UserApplicationData.Instance.ProgressCalculationMode;
            dataSource = new SortableBindingList<DeletedServerTranslationDocDisplayedRecord>();

            // Grouping uses the default string comparer, so names must match exactly, case
            // included: "Guide.docx" in German and French becomes one record holding two infos.
            if (dataGridView.LanguageMode == LanguageMode.AllLangs)
            {
                // Iterate through documents and group them by name.
                Dictionary<string, List<ServerProjectTranslationDocInfo>> translationDocGroups = new Dictionary<string, List<ServerProjectTranslationDocInfo>>();
                foreach (ServerProjectTranslationDocInfo sptdi in serverProjectDetailedInfo.DeletedDocuments)
                {
                    if (translationDocGroups.ContainsKey(sptdi.Name))
                    {
                        translationDocGroups[sptdi.Name].Add(sptdi);
                    }
                    else
                    {
                        translationDocGroups.Add(sptdi.Name, new List<ServerProjectTranslationDocInfo> { sptdi });
                    }
                }

                // For each group create record.
                foreach (KeyValuePair<string, List<ServerProjectTranslationDocInfo>> translationDocGroup in translationDocGroups)
                {
                    // Dictionary order does not matter because the list is sorted right after.
                    dataSource.Add(createDisplayedRecord(translationDocGroup.Value));
                }
            }
            else
            {
                foreach (ServerProjectTranslationDocInfo sptdi in serverProjectDetailedInfo.DeletedDocuments)
                {
                    if (sptdi.TargetLangCode ==
                        dataGridView.CurrentTargetLang)
                    { 
                        DeletedServerTranslationDocDisplayedRecord sdr = createDisplayedRecord(sptdi);
                        dataSource.Add(sdr);
                    }
                }
            }

            // New rows always start sorted by Name ascending, whatever order was chosen before.
            dataSource.CustomSort(new DeletedServerTranslationDocDisplayedRecordComparer(
                "Name", SortOrder.Ascending));

            createRowsCore();
        }

        /// <summary>
        /// An out-of-range index returns null, which the formatter's null check turns into no
        /// tooltip.
        /// </summary>
        public override object GetDisplayedRecord(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= dataSource.Count)
            {
                return null;
            }
            else
            {
                return dataSource[rowIndex];
            }
        }

        /// <summary>
        /// Rows are added one by one rather than bound, so sorting means reordering dataSource and
        /// recreating every row.
        /// </summary>
        public override void Sort(string dataPropertyName, SortOrder sortOrder)
        {
            dataSource.CustomSort(new DeletedServerTranslationDocDisplayedRecordComparer(dataPropertyName, sortOrder));
            createRowsCore();
        }

        /// <summary>
        /// Values cannot be changed.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool HandleCellValueChanged(int rowIndex, int columnIndex, object value)
        {
            // Returning false reports that the data source needs no update, so the deleted list
            // cannot be edited.
            return false;
        }

        private DeletedServerTranslationDocDisplayedRecord createDisplayedRecord(ServerProjectTranslationDocInfo sptdi)
        {
            return new DeletedServerTranslationDocDisplayedRecord(sptdi);
        }

        private DeletedServerTranslationDocDisplayedRecord createDisplayedRecord(List<ServerProjectTranslationDocInfo> sptdis)
        {
            return new DeletedServerTranslationDocDisplayedRecord(sptdis);
        }

        /// <summary>
        /// The grid is cleared first, so repeated calls replace rows instead of appending them.
        /// </summary>
        private void createRowsCore()
        {
            dataGridView.Rows.Clear();
            TranslationDocDataGridViewRow row;
            foreach (DeletedServerTranslationDocDisplayedRecord sdr in dataSource)
            {
                row = (TranslationDocDataGridViewRow)dataGridView.RowTemplate.Clone();
                row.CreateCells(dataGridView);
                // values is indexed by column position, not DisplayIndex, so GetColumnValues must
                // return at least as many entries as there are columns, in the order
                // GetColumnInfos created them for the same language mode.
                List<object> values = sdr.GetColumnValues(dataGridView.LanguageMode);

                for (int j = 0; j < dataGridView.Columns.Count; j++)
                {
                    row.Cells[j].Value = values[j];
                }

                dataGridView.Rows.Add(row);
            }

        }
    }
}
