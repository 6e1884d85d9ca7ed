/*
 * WPF content of the selector dialog. It localizes its texts, then creates the dialog view model
 * with a back-reference to itself and makes that model its DataContext. The view model reaches the
 * WinForms parent through this control, for IsServerProject and for closing with OK or Cancel.
 * MTPlugins hands the row view models back to the form.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using RentaZo.Controls;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.PreTranslateMTPluginSelector
{
    /// <summary>
    /// Interaction logic for PreTranslateMTPluginSelectorControl.xaml
    /// </summary>
    public partial class PreTranslateMTPluginSelectorControl : System.Windows.Controls.UserControl
    {
        PreTranslateMTPluginSelectorForm parentForm;

        private PreTranslateMTPluginSelectorViewModel ViewModel
        {
            get { return this.DataContext as PreTranslateMTPluginSelectorViewModel; }
        }

        public PreTranslateMTPluginSelectorControl(PreTranslateMTPluginSelectorForm parentForm, int currentScopeCharCount, List<MTPluginSelectorItemViewModel> mtPluginItems)
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // These three elements get their text through getLocalizedText after the bulk WPF
            // localization pass.
            setLocalizedTextForMissingItem();

            this.parentForm = parentForm;
            // The ViewModel property reads DataContext, so it returns null until this assignment
            // has run.
            this.DataContext = new PreTranslateMTPluginSelectorViewModel(this, currentScopeCharCount, mtPluginItems);
        }

        private void setLocalizedTextForMissingItem()
        {
            this.llDeselectAIQE.Content = this.getLocalizedText("llDeselectAIQE", this.llDeselectAIQE.Content as string);
            this.tbSelect.Text = this.getLocalizedText("tbSelect", this.tbSelect.Text);
            this.tbExplanation.Text = this.getLocalizedText("tbExplanation", this.tbExplanation.Text);
        }


        /// <summary>
        /// Builds a key such as "PreTranslateMTPluginSelectorControl.tbSelect.Text". If the
        /// resource manager returns the key unchanged, the text is treated as missing and the
        /// current text is kept.
        /// </summary>
        private string getLocalizedText(string item, string currentText)
        {
            string textId;
            if (item != string.Empty)
                textId = "PreTranslateMTPluginSelectorControl." + item + ".Text";
            else textId = "PreTranslateMTPluginSelectorControl.Text";

            string text = RentaZoResourceManager.Instance.GetString(textId);
            if (text.Equals(textId))
                text = currentText;
            return text;
        }

        public bool IsServerProject
        {
            get { return this.parentForm.IsServerProject; }
        }

        public List<MTPluginSelectorItemViewModel> MTPlugins
        {
            // Returns a new list that holds the same row view model objects, so callers see the
            // user's edits.
            get { return this.ViewModel.MTPluginItems.ToList(); }
        }

        public void AcceptForm()
        {
            // DialogResult is set before Close so the caller reads OK after the dialog returns.
            this.parentForm.DialogResult = DialogResult.OK;
            this.parentForm.Close();
        }

        public void CancelForm()
        {
            this.parentForm.DialogResult = DialogResult.Cancel;
            this.parentForm.Close();
        }
    }
}
