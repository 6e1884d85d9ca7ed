/*
 * Shows a list of document or division paths, and lets the user copy one or all of them, either as
 * full paths or as relative paths, to the clipboard. The user can also jump back to the selected
 * entry through the GoToDocuments callback, which the caller supplies. The list's ItemsSource is
 * watched so that the first entry is selected whenever the source changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Bridarix.Utils;
using RentaZo.Controls.ProjectTemplate;
using Point = System.Windows.Point;

namespace RentaZo.Controls.ProjectTemplate {
    /// <summary>
    /// Interaction logic for ShowPathsWindow.xaml
    /// </summary>
    public partial class ShowPathsWindow : Window {
        public struct PathInfo {
            public Guid DocumentOrDivisionId { get; set; }
            public string FullPath { get; set; }
            public string RelativePath { get; set; }
        }

        /// <summary>
        /// Throws if the list is null. PathData is set before InitializeComponent so that it is
        /// available when the XAML is built.
        /// </summary>
        public ShowPathsWindow(List<PathInfo> pathData) {
            if (pathData == null) {
                // NULL bindings cause sporadic errors
                throw new ArgumentNullException();
            }
            this.PathData = pathData;

            InitializeComponent();
            // In the designer, the method returns before localization and before the ItemsSource
            // watch is attached.
            if (WPFDesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            var itemsSourceDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ItemsControl.ItemsSourceProperty, typeof(System.Windows.Controls.ListView));
            // AddValueChanged keeps a strong reference to lvPaths and the handler. The Closed
            // handler detaches it so the window can be released.
            itemsSourceDescriptor.AddValueChanged(lvPaths, onPathsChanged);
            this.Closed += (s, args) => itemsSourceDescriptor.RemoveValueChanged(lvPaths, onPathsChanged);
        }

        public Action<List<Guid>> GoToDocuments { get; set; }
        public List<PathInfo> PathData { get; set;}

        private void btnCopyCurrentWithFullPath_Click(object sender, RoutedEventArgs e) {
            if (PathData != null && lvPaths.SelectedItem != null) {
                // PathInfo is a struct, so the cast unboxes a copy of the selected item. Each copy
                // action closes btnCopyPath afterwards.
                var pathInfo = (PathInfo)lvPaths.SelectedItem;
                System.Windows.Clipboard.SetText(pathInfo.FullPath);
                btnCopyPath.IsOpen = false;
            }
        }

        private void btnCopyCurrentWithRelativePath_Click(object sender, RoutedEventArgs e) {
            if (PathData != null && lvPaths.SelectedItem != null) {
                var pathInfo = (PathInfo)lvPaths.SelectedItem;
                System.Windows.Clipboard.SetText(pathInfo.RelativePath);
                btnCopyPath.IsOpen = false;
            }
        }

        private void btnCopyAllWithFullPaths_Click(object sender, RoutedEventArgs e) {
            if (PathData != null) {
                // Joins the paths in list order with the platform newline. For example, two
                // entries give "C:\a\x.doc" + NewLine + "C:\a\y.doc".
                System.Windows.Clipboard.SetText(string.Join(Environment.NewLine, PathData.Select(p => p.FullPath)));
                btnCopyPath.IsOpen = false;
            }
        }

        private void btnCopyAllWithRelativePaths_Click(object sender, RoutedEventArgs e) {
            if (PathData != null) {
                System.Windows.Clipboard.SetText(string.Join(Environment.NewLine, PathData.Select(p => p.RelativePath)));
                btnCopyPath.IsOpen = false;
            }
        }

        private void btnSelectInTranslationsPane_Click(object sender, RoutedEventArgs e) {
            // Closes the window first and then invokes the callback with null instead of a list of
            // IDs.
            this.Close();
            GoToDocuments?.Invoke(null);
        }

        private void onGoToDocument(object sender, MouseButtonEventArgs e) {
            var selectedPath = (PathInfo)lvPaths.SelectedItem;
            Guid guidToSelect = selectedPath.DocumentOrDivisionId;
            // Wraps the single selected ID in a one-element list, closes the window, and then
            // hands the list to the callback.
            List<Guid> listToSelect = new List<Guid> { guidToSelect };
            this.Close();
            GoToDocuments?.Invoke(listToSelect);
        }

        private void onPathsChanged(object sender, EventArgs e) {
            if (lvPaths?.Items != null) { // Just to avoid annoying exception during form init
                // Selects the first row whenever ItemsSource changes.
                lvPaths.SelectedIndex = 0;
            }
        }

    }
}
