/*
 * View model behind the selector control. It provides OK, Cancel, Help and F1 commands, the
 * character count text and the list of per-language rows. Telemetry is recorded once on
 * construction and again on OK, just before the control is asked to close the form. Every close
 * goes through the control, which sets the parent form's DialogResult.
 */
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using RentaZo.Controls.WPF.Common;
using RentaZo.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System;
using RentaZo.Controls;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Project.Telemetry;

namespace RentaZo.Project.Dialogs.PreTranslateMTPluginSelector
{
    public partial class PreTranslateMTPluginSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved from the container on every access; each use goes through ?. so that a missing
        /// logger skips tracking.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger
        {
            get
            {
                return RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService(typeof(IRentazoTelemetryLogger)) as IRentazoTelemetryLogger;
            }
        }

        private RelayCommand okCommand;
        public ICommand OkCommand { get { return this.okCommand; } }

        private RelayCommand cancelCommand;
        public ICommand CancelCommand { get { return this.cancelCommand; } }

        private RelayCommand helpCommand;
        public ICommand HelpCommand { get { return this.helpCommand; } }

        private RelayCommand<KeyEventArgs> previewKeyDownCommand;
        public ICommand PreviewKeyDownCommand { get { return this.previewKeyDownCommand; } }

        private int currentScopeCharCount;
        private string charsWord;

        private PreTranslateMTPluginSelectorControl selectorControl;

        public PreTranslateMTPluginSelectorViewModel(PreTranslateMTPluginSelectorControl selectorControl, int currentScopeCharCount, List<MTPluginSelectorItemViewModel> mtPluginItems)
        {
            // Opening the dialog counts one pre-translation run.
            TelemetryLogger?.TrackEvent(new ExpertTimePerRunEvent(new Dictionary<ExpertTimePerRunProperties.PropertyToIncrement, int>() { { ExpertTimePerRunProperties.PropertyToIncrement.PreTranslationTimes, 1 } }));

            this.selectorControl = selectorControl;
            this.MTPluginItems = mtPluginItems;
            this.initializeCommands();
            this.currentScopeCharCount = currentScopeCharCount;
            this.charsWord = RentaZoResourceManager.Instance.GetString("PreTranslateMTPluginSelector.charsWord");
        }

        private void initializeCommands()
        {
            this.okCommand = new RelayCommand(this.handleOk);
            this.cancelCommand = new RelayCommand(this.handleCancel);
            this.helpCommand = new RelayCommand(this.handleHelp);
            this.previewKeyDownCommand = new RelayCommand<KeyEventArgs>(handlePreviewKeyDown);
        }

        #region Properties
        public string AvailableAIQECharsInString
        {
            // For example, 1200 and the localized word give "1200 " followed by that word.
            get { return currentScopeCharCount + " " + charsWord; }
            set { }
        }

        public bool ProjectIsLocal
        {
            get { return !this.selectorControl.IsServerProject; }
        }

        public List<MTPluginSelectorItemViewModel> MTPluginItems { get; }
        #endregion

        #region Command handlers

        private void handleOk()
        {
            CreateTelemetryMeasurements();
            this.selectorControl.AcceptForm();
        }

        private void handleCancel()
        {
            this.selectorControl.CancelForm();
        }

        private void handlePreviewKeyDown(KeyEventArgs e)
        {
            // F1 opens help only for local projects; marking the event handled stops it from going
            // further.
            if (e.Key == Key.F1 && this.ProjectIsLocal)
            {
                this.handleHelp();
                e.Handled = true;
            }
        }

        private void handleHelp()
        {
            HelpHelper.ShowHelp("Machine-translation.html");
        }
        #endregion

        /// <summary>
        /// Counts, across checked languages only, how often each plugin ID is selected. The leader
        /// is updated only when a count strictly exceeds the current maximum, so on a tie the ID
        /// that reached it first wins. Example: A (checked) has p1 and p2, B (checked) has p1, and
        /// C (unchecked) has p3. This gives p1=2 and p2=1, so p1 is the most used. With no checked
        /// languages, the result is an empty string and 0.
        /// </summary>
        private void CreateTelemetryMeasurements()
        {
            string mostUsedEngine = "";
            int maxCount = 0;
            Dictionary<string, int> engineCount = new Dictionary<string, int>();
            foreach (MTPluginSelectorItemViewModel mTPluginSelectorItemViewModel in MTPluginItems)
            {
                if (mTPluginSelectorItemViewModel.IsChecked)
                {
                    foreach (var pluginId in mTPluginSelectorItemViewModel.SelectedMTPlugins)
                    {
                        if (engineCount.ContainsKey(pluginId))
                        {
                            engineCount[pluginId]++;
                        }
                        else
                        {
                            engineCount.Add(pluginId, 1);
                        }

                        if (engineCount[pluginId] > maxCount)
                        {
                            maxCount = engineCount[pluginId];
                            mostUsedEngine = pluginId;
                        }
                    }
                }
            }

            // selectorControl.MTPlugins returns the same rows as MTPluginItems. MTEngineCount is
            // the number of checked languages whose selected plugins do not include
            // QuavaFenProvider, and the first entry below counts the same thing.
            TelemetryLogger?.TrackEvent(new PreTranslateMTPluginSelectorEvent()
            {
                IsServerProject = (!this.ProjectIsLocal).ToString(),
                MostUsedPlugin = mostUsedEngine,
                MTEngineCount = this.selectorControl.MTPlugins.Count(mtPlugin => mtPlugin.IsChecked && !mtPlugin.SelectedMTPlugins.Contains(CommonConstants.QuavaFenProvider))
            });

            // The last entry counts checked languages that have AIQE checked and QuavaFenProvider
            // selected.
            TelemetryLogger?.TrackEvent(new ExpertTimePerRunEvent(new Dictionary<ExpertTimePerRunProperties.PropertyToIncrement, int>()
            {
                { ExpertTimePerRunProperties.PropertyToIncrement.AutomaticTranslationMemoryUsed, this.selectorControl.MTPlugins.Count(mtPlugin => mtPlugin.IsChecked && !mtPlugin.SelectedMTPlugins.Contains(CommonConstants.QuavaFenProvider))},
                { ExpertTimePerRunProperties.PropertyToIncrement.AIQEUsed, this.selectorControl.MTPlugins.Count(mtPlugin => mtPlugin.IsChecked && mtPlugin.IsAIQEChecked && mtPlugin.SelectedMTPlugins.Contains(CommonConstants.QuavaFenProvider))}}));
        }
    }
}
