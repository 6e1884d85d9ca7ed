/*
 * Code-behind for a grid that edits dictation command texts row by row. It swaps cell content
 * between each template column's editing and normal templates by hand, and tracks the affected row
 * in rowUnderEdit. The buttons, the Return key and the grid's own edit events all lead into
 * startEditing, confirmRow or cancelEditing. A confirmed edit writes the text box value back to
 * its binding and then saves every language's commands through the HeyRentaZoService command
 * manager, using the view model in DataContext.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.Dictation.Ui
{
    public partial class DictationCommandsControl : UserControl
    {
        /// <summary>
        /// Row whose cells currently show editing content, or null when none does; confirmRow and
        /// cancelEditing return early on null, so a second edit-ending event does nothing.
        /// </summary>
        private DataGridRow rowUnderEdit;

        public DictationCommandsControl()
        {
            // InitializeComponent must run first so the element tree that ControlLocalizer walks
            // already exists.
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
        private void btnStartEditing_Click(object sender, RoutedEventArgs e)
		{
            // BeginEdit on the current cell raises PreparingCellForEdit, which swaps the whole
            // current row into editing content.
            this.dgCommandEditor.BeginEdit();
		}
		private void btnEndEditing_Click(object sender, RoutedEventArgs e)
		{
            this.dgCommandEditor.CommitEdit();
		}
        private void dgCommandEditor_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            this.startEditing();
        }
        private void dgCommandEditor_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // An edit counts as cancelled either when the grid reports Cancel or when keyboard
            // focus has left the edited cell, for example by clicking elsewhere. Only an edit
            // ended with focus still in the cell is confirmed and saved.
            if ((e.EditAction == DataGridEditAction.Cancel) || !((e.EditingElement.Parent as DataGridCell).IsKeyboardFocusWithin))
            {
                this.cancelEditing();
            }
            else
            {
                this.confirmRow();
            }
        }
		private void confirmRow()
		{
            if (this.rowUnderEdit == null)
            {
                return;
            }
            // Passing true pushes the typed text into the bound command before the editing content
            // is discarded.
            this.showCellsNormalTemplate(this.rowUnderEdit, true);
            this.rowUnderEdit = null;
            // Saving happens on every confirmed row, not only through the view model's SaveChanges
            // command.
            this.saveSettings();
        }
        private void startEditing()
        {
            // Maps the grid's current item back to its row container, so the row being edited is
            // whichever item is current.
            DataGridRow currentRow = (DataGridRow)this.dgCommandEditor.ItemContainerGenerator.ContainerFromItem(this.dgCommandEditor.CurrentItem);
            this.showCellsEditingTemplate(currentRow);
            this.rowUnderEdit = currentRow;
        }
        private void showCellsEditingTemplate(DataGridRow row)
        {
            foreach (DataGridColumn dgcolumn in this.dgCommandEditor.Columns)
            {
                DataGridCell cell = getDataGridCell(row, dgcolumn);
                if (cell != null)
                {
                    // Every column must be a DataGridTemplateColumn, or this cast throws
                    // InvalidCastException.
                    DataGridTemplateColumn templateColumn =(DataGridTemplateColumn)dgcolumn;
                    if (templateColumn.CellEditingTemplate != null)
                    {
                        // LoadContent creates a fresh element tree from the template, and it
                        // replaces the cell content directly, outside the grid's own editing
                        // mechanism.
                        DependencyObject content = templateColumn.CellEditingTemplate.LoadContent();
                        cell.Content = content;

                        TextBox tb = content.FindChild<TextBox>("tbCommandTextUnderEdit");
                        // Focus and selection are queued at Background priority, so they run after
                        // the dispatcher has processed the newly assigned content at higher
                        // priorities.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            tb.Focus();
                            tb.SelectAll();
                        }));
                    }
                }
            }
        }
        private DataGridCell getDataGridCell(DataGridRow row, DataGridColumn column)
        {
            // GetCellContent returns the element inside the cell, so the walk starts at its parent
            // and climbs the visual tree until an element whose type name is DataGridCell is
            // reached.
            DependencyObject dependencyObject = VisualTreeHelper.GetParent(column.GetCellContent(row));
            if (dependencyObject == null)
            {
                return null;
            }
            for (; dependencyObject.GetType().Name != "DataGridCell"; dependencyObject = VisualTreeHelper.GetParent(dependencyObject))
            { }
            return (DataGridCell)dependencyObject;
        }
        private void cancelEditing()
        {
            if (this.rowUnderEdit == null)
            {
                return;
            }
            this.showCellsNormalTemplate(this.rowUnderEdit);
            this.rowUnderEdit = null;
        }
        private void showCellsNormalTemplate(DataGridRow row, bool canCommit = false)
        {
            foreach (DataGridColumn dgcolumn in this.dgCommandEditor.Columns)
            {
                DataGridCell cell = getDataGridCell(row, dgcolumn);
                if (cell == null)
                {
                    // A missing cell stops the loop, leaving any later columns of the row
                    // unchanged.
                    return;
                }

                DataGridTemplateColumn templateColumn = (DataGridTemplateColumn)dgcolumn;
                // The column displayed first is skipped, and the others are restored only if their
                // content holds the named editing text box.
                if (templateColumn.DisplayIndex!=0)
                {
                    DependencyObject content = cell.Content as DependencyObject;
                    TextBox tb = content.FindChild<TextBox>("tbCommandTextUnderEdit");
                    if (tb != null)
                    {
                        if (canCommit)
                        {
                            // UpdateSource writes the edited text to the bound property.
                            // UpdateTarget instead reloads the text from the source, discarding
                            // what was typed.
                            tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                        }
                        else
                        {
                            tb.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                        }
                        cell.Content = templateColumn.CellTemplate.LoadContent();
                        this.rowUnderEdit = null;
                    }
                }
            }
        }
        private void saveSettings()
        {
            // DataContext must be a DictationCommandsViewModel; otherwise a message box is shown
            // and nothing is saved.
            DictationCommandsViewModel dictationCommandsVM = this.DataContext as DictationCommandsViewModel;
            if (dictationCommandsVM==null)
            {
                MessageBox.Show("Could not save settings.");
                return;
            }
            IHeyRentaZoService heyRentaZoService = DependencyCollector.GetDependency<IHeyRentaZoService>("HeyRentaZoService");
            // ConvertData includes the lists of all languages, so this call stores every language,
            // not only the one being edited.
            heyRentaZoService.CommandManager.SaveCommands(dictationCommandsVM.ConvertData());
        }
        private void tbCommandTextUnderEdit_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the edit, and marking it handled keeps the key from reaching the
            // grid's own handling.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.dgCommandEditor.CommitEdit();
                e.Handled = true;
            }
        }
    }
}
