/*
 * Base control for wizard pages. Its constructor builds the control template in code: a DockPanel
 * with a WizardHeader docked at the top, bound to the page's own Title and Description, followed
 * by a ContentPresenter with an 8-unit margin that shows the page content. Every derived page
 * therefore gets the same header layout. The Wizard property gives pages access to the enclosing
 * ImportPackageWizard, for example as the owner of dialogs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.PackageImport.Wizard
{
    /// <summary>
    /// Represents a wizard page.
    /// </summary>
    internal class WizardPage : ContentControl
    {
        public WizardPage()
        {
            // Set as a local value, so it takes precedence over any template that a style might
            // supply.
            var template = new ControlTemplate(typeof(WizardPage));

            var panel = new FrameworkElementFactory(typeof(DockPanel));
            // The last child fills the remaining space, so the presenter must be appended after
            // the header.
            panel.SetValue(DockPanel.LastChildFillProperty, true);

            var wizardHeader = new FrameworkElementFactory(typeof(WizardHeader));
            wizardHeader.SetValue(DockPanel.DockProperty, Dock.Top);
            // TemplatedParent points the binding at the WizardPage itself rather than at its
            // DataContext.
            wizardHeader.SetBinding(WizardHeader.TitleProperty, new Binding("Title") { RelativeSource = RelativeSource.TemplatedParent });
            wizardHeader.SetBinding(WizardHeader.DescriptionProperty, new Binding("Description") { RelativeSource = RelativeSource.TemplatedParent });

            panel.AppendChild(wizardHeader);

            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.MarginProperty, new Thickness(8));

            panel.AppendChild(presenter);

            template.VisualTree = panel;

            this.Template = template;
        }

        /// <summary>
        /// Walks up the visual tree on each access rather than caching the result.
        /// </summary>
        protected ImportPackageWizard Wizard
        {
            get { return this.FindVisualParent<ImportPackageWizard>(); }
        }

        /// <summary>
        /// Gets or sets the title of the page.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string, so the header's binding never starts at null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(WizardPage), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the description of the page.
        /// </summary>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(WizardPage), new PropertyMetadata(string.Empty));
    }
}
