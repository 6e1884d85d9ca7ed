using RentaZo.Common.Project;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms.Integration;

namespace RentaZo.Project.Dialogs.PreTranslateTMAndCorporaSelector
{
    /// <summary>
    /// tm / corpora control
    /// </summary>
    public partial class PreTranslateTMAndCorporaSelectorControl : UserControl
    {
        /// <summary>
        /// parent form
        /// </summary>
        private PreTranslateTMAndCorporaSelectorForm parentForm;

        /// <summary>
        /// model
        /// </summary>
        private PreTranslateTMAndCorporaSelectorViewModel ViewModel => this.DataContext as PreTranslateTMAndCorporaSelectorViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreTranslateTMAndCorporaSelectorControl"/> class.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        /// <param name="projectGuid">The project unique identifier.</param>
        /// <param name="tmItems">The tm items.</param>
        /// <param name="corporaItems">The corpora items.</param>
        public PreTranslateTMAndCorporaSelectorControl(
            PreTranslateTMAndCorporaSelectorForm parentForm,
            Guid projectGuid,
            List<TMOrCorporaListItemViewModel> tmItems,
            List<TMOrCorporaListItemViewModel> corporaItems)
        {
            // Texts are localized after InitializeComponent so the elements exist. The DataContext
            // is set last, and ViewModel stays null until then.
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // The parent form supplies IsServerProject and is closed by AcceptForm and CancelForm,
            // so it must not be null.
            this.parentForm = parentForm;

            // build the model
            this.DataContext = new PreTranslateTMAndCorporaSelectorViewModel(this, projectGuid, tmItems, corporaItems);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is server project.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is server project; otherwise, <c>false</c>.
        /// </value>
        public bool IsServerProject => this.parentForm.IsServerProject;

        /// <summary>
        /// Gets the selected TM GUIDs.
        /// </summary>
        public TMLanguageFilter[] SelectedTMs => this.ViewModel.TMItems
                                     .OfType<TMOrCorporaViewModel>()
                                     .Where(item => item.IsChecked)
                                     .Select(item => new TMLanguageFilter(item.ResourceGuid, item.LangCode))
                                     .ToArray();

        /// <summary>
        /// Gets the selected corpora GUIDs.
        /// </summary>
        public CorpusFilter[] CorporaGuids => this.ViewModel.CorporaItems
                                           .OfType<TMOrCorporaViewModel>()
                                           .Where(item => item.IsChecked)
                                           .Select(item => new CorpusFilter(item.ResourceGuid, item.LangCode))
                                           .ToArray();

        /// <summary>
        /// Accepts the form.
        /// </summary>
        public void AcceptForm()
        {
            // DialogResult is set before Close so the ShowDialog caller sees OK. Close runs
            // OnClosed, which disposes the host of this control, so nothing may touch the WPF
            // content after this call.
            this.parentForm.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.parentForm.Close();
        }

        /// <summary>
        /// Cancels the form.
        /// </summary>
        public void CancelForm()
        {
            // Same order as AcceptForm: the result is set first and the control is torn down by
            // Close.
            this.parentForm.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.parentForm.Close();
        }
    }
}
