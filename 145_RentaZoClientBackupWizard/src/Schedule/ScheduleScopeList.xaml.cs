/*
 * User control that lists, as text lines, what a scheduled backup covers. Setting the
 * ScheduledBackupItem dependency property fires a callback that rebuilds the list. For each
 * resource kind it adds the localized name alone when everything of that kind is backed up, adds
 * the name with a count in brackets when some items are selected, and adds nothing otherwise.
 * Options are appended last when they are included. The constructor applies localization to the
 * control's texts except in the designer.
 */
using RentaZo.Common;
using RentaZo.Controls;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    /// <summary>
    /// Interaction logic for ScheduleScopeList.xaml
    /// </summary>
    partial class ScheduleScopeList : UserControl
    {

        /// <summary>
        /// Registered with a change callback, so each change of value, whether through binding or
        /// the setter, rebuilds the displayed list.
        /// </summary>
        internal static readonly DependencyProperty ScheduledBackupItemProperty =
        DependencyProperty.Register("ScheduledBackupItem", typeof(ScheduledBackupItem), typeof(ScheduleScopeList),
        new PropertyMetadata(ScheduledBackupItemChanged));

        public ScheduleScopeList()
        {
            this.InitializeComponent();
            if (WPFDesignHelper.IsDesigning())
            {
                // no runtime localization in designtime
                return;
            }
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        private static void ScheduledBackupItemChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ScheduleScopeList control = d as ScheduleScopeList;
            // Writing back the value that just arrived does not fire this callback again, because
            // WPF skips the callback when the new value equals the current one.
            control.ScheduledBackupItem = e.NewValue as ScheduledBackupItem;
            control.UpdateItems();
        }

        internal ScheduledBackupItem ScheduledBackupItem
        {
            get
            {
                return (ScheduledBackupItem)GetValue(ScheduledBackupItemProperty);
            }
            set
            {
                SetValue(ScheduledBackupItemProperty, value);
            }
        }

        private void UpdateItems()
        {
            itemsControl.ItemsSource = null;
            // A new list is built on each update; clearing first detaches the previous list before
            // the new one is assigned.
            itemsControl.ItemsSource = GetScopeItems();
        }

        /// <summary>
        /// Requires a non-null ScheduledBackupItem whose settings and all six selection sets are
        /// non-null, otherwise a NullReferenceException is thrown. Lines come in this order:
        /// projects, translation memories, term bases, corpora (LiveDocs key), muses, light
        /// resources, then options.
        /// </summary>
        private List<String> GetScopeItems()
        {
            List<String> list = new List<string>();

            int selectedTranslationMemoriesCount = this.ScheduledBackupItem.ScheduleBackupSettings.SelectedTranslationMemories.Count;
            int selectedTermbasesCount = this.ScheduledBackupItem.ScheduleBackupSettings.SelectedTermBases.Count;
            int selectedLightResourcesCount = this.ScheduledBackupItem.ScheduleBackupSettings.SelectedLightResources.Count;
            int selectedMusesCount = this.ScheduledBackupItem.ScheduleBackupSettings.SelectedMuses.Count;
            int selectedCorporaCount = this.ScheduledBackupItem.ScheduleBackupSettings.SelectedCorpora.Count;
            int selectedProjectsCount = this.ScheduledBackupItem.ScheduleBackupSettings.SelectedProjects.Count;

            this.AddScope(list, RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.LocalProjects", null), selectedProjectsCount, this.ScheduledBackupItem.ScheduleBackupSettings.BackupAllProjects);
            this.AddScope(list, RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.TranslationMemories", null), selectedTranslationMemoriesCount, this.ScheduledBackupItem.ScheduleBackupSettings.BackupAllTranslationMemories);
            this.AddScope(list, RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.TermBases", null), selectedTermbasesCount, this.ScheduledBackupItem.ScheduleBackupSettings.BackupAllTermBases);
            this.AddScope(list, RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.LiveDocs", null), selectedCorporaCount, this.ScheduledBackupItem.ScheduleBackupSettings.BackupAllCorpora);
            this.AddScope(list, RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.Muses", null), selectedMusesCount, this.ScheduledBackupItem.ScheduleBackupSettings.BackupAllMuses);
            this.AddScope(list, RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.LightResources", null), selectedLightResourcesCount, this.ScheduledBackupItem.ScheduleBackupSettings.BackupAllLightResources);
            if (this.ScheduledBackupItem.ScheduleBackupSettings.BackUpRentaZoOptions)
            {
                list.Add(RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Scope.Options", null));
            }

            return list;
        }

        /// <summary>
        /// Backup-all wins over the count. With backupAll true the plain name is added even if
        /// count is 0. With false and count 3 the line reads "name [3]". With false and count 0
        /// nothing is added.
        /// </summary>
        private void AddScope(List<String> list, String scopeName, int count, bool backupAll)
        {
            if (backupAll)
            {
                list.Add(scopeName);
                return;
            }

            if (count > 0)
            {
                list.Add($"{scopeName} [{count}]");
            }
        }

    }
}
