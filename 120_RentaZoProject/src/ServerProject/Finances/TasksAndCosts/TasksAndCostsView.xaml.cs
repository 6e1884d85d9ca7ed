/*
 * A WPF user control for a tasks-and-costs table that keeps two standalone scroll bars in step
 * with the table's inner scroll viewer, and lets a user change per-hour times or open reports from
 * the rows. When it is first loaded, it binds the range of sbHorizontal and sbVertical to the
 * scroll bars in the content viewer's template, and binds their values back to offset properties
 * on that viewer. A cell click reads the cell's attached Role value to choose one of the row's
 * three activities. It then shows a modal time dialog and passes the result to the view model.
 */
using RentaZo.Common.Framework;
using System;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Networking.Common.LanguageTerminal;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using WPFCommonControls = RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using System.Windows.Data;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using System.Threading;
using RentaZo.Common.Resources;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
	/// <summary>
	/// Interaction logic for TasksAndCostsView.xaml
	/// </summary>
	public partial class TasksAndCostsView : UserControl
	{
		#region Dependency Properties

		/// <summary>
		/// Attached string, null by default; CellClicked compares it against "Translator",
		/// "Reviewer1" and "Reviewer2" to choose which activity of the row to edit.
		/// </summary>
		public static readonly DependencyProperty RoleProperty =
   DependencyProperty.Register("Role",
					typeof(String),
					typeof(TasksAndCostsView),
					new PropertyMetadata(null));

		/// <summary>
		/// Attached nullable value, null by default; this file only reads and writes it through the
		/// static accessors below.
		/// </summary>
		internal static readonly DependencyProperty TimeCalculationBaseProperty =
			DependencyProperty.Register("TimeCalculationBase",
					typeof(TasksAndCostsTimeCalculationBase?),
					typeof(TasksAndCostsView),
					new PropertyMetadata(null));

		/// <summary>
		/// Attached flag, false by default, exposed only through the static accessors below.
		/// </summary>
		internal static readonly DependencyProperty IsEstimationProperty =
			DependencyProperty.Register("IsEstimation",
					typeof(bool),
					typeof(TasksAndCostsView),
					new PropertyMetadata(false));

		#endregion

		public TasksAndCostsView()
		{
			// Set before InitializeComponent so that bindings in the markup format numbers and
			// dates with the current UI culture rather than WPF's default en-US language.
			Language = System.Windows.Markup.XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentUICulture.IetfLanguageTag);
			InitializeComponent();
			// Runs after InitializeComponent so the named elements already exist when localized
			// texts are applied to them.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// Synchronization waits for Loaded because the template parts and visual children it
			// looks up are only reliably available once the control is in the visual tree.
			this.Loaded += onLoaded;
		}

		private void onLoaded(object sender, RoutedEventArgs e)
		{
			synchronizeScrollViewers();
			// Unsubscribing keeps a later Loaded, for example after the control is removed and
			// added again, from attaching the bindings a second time.
			this.Loaded -= onLoaded;
		}

		/// <summary>
		/// Retrieves the native scrool bar.
		/// </summary>
		/// <param name="scrollViewer">The native scrool viewer witch contains it.</param>
		/// <returns>The native scrool bar.</returns>
		private ScrollBar getHorizontalScrollBar(ScrollViewer scrollViewer) =>
			scrollViewer.Template.FindName("PART_HorizontalScrollBar", scrollViewer) as ScrollBar;

		/// <summary>
		/// Retrieves the native scrool bar.
		/// </summary>
		/// <param name="scrollViewer">The native scrool viewer witch contains it.</param>
		/// <returns>The native scrool bar.</returns>
		private ScrollBar getVerticalScrollBar(ScrollViewer scrollViewer) =>
			scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;

		/// <summary>
		/// Sets up a data binding between the specified source and target objects, and
		/// their respective properties.
		/// </summary>
		/// <param name="source">The source object of the binding.</param>
		/// <param name="sourcePropertyName">The name of the property on the source object.</param>
		/// <param name="target">The target object of the binding.</param>
		/// <param name="targetProperty">The target property of the target object.</param>
		/// <param name="bindingMode">The mode of the binding.</param>
		private void setBinding(
		  object source,
		  string sourcePropertyName,
		  DependencyObject target,
		  DependencyProperty targetProperty,
		  BindingMode bindingMode = BindingMode.OneWay)
		{
			// An explicit Source makes the path resolve against the given object instead of the
			// target's DataContext; with the default OneWay mode, changes flow only from source to
			// target.
			var sourceBinding = new Binding(sourcePropertyName)
			{
				Mode = bindingMode,
				Source = source
			};
			BindingOperations.SetBinding(target, targetProperty, sourceBinding);
		}

		/// <summary>
		/// Synchronizes the two scroll viewers of the table (the one of the header and the one from the content).
		/// </summary>
		private void synchronizeScrollViewers()
		{
			// Forces the list's template to build now so that the search below can find the
			// ScrollViewer before the first layout pass.
			hlvDocLanList.ApplyTemplate();

			var contentScrollViewer = hlvDocLanList.FindVisualChild<ScrollViewer>();
			// Without an inner scroll viewer nothing is bound, and the standalone bars stay
			// unlinked.
			if (contentScrollViewer == null)
				return;

			// Builds the viewer's own template so the PART_ scroll bar names can be found in it.
			contentScrollViewer.ApplyTemplate();

			var contentScrollViewerHorizontalScrollBar = getHorizontalScrollBar(contentScrollViewer);
			var contentScrollViewerVerticalScrollBar = getVerticalScrollBar(contentScrollViewer);

			// Range values flow from the content bar to the standalone bar, so both thumbs match:
			// for example, Minimum 0, Maximum 500 and ViewportSize 200 give a thumb about 200/700
			// of the track.
			this.setBinding(contentScrollViewerHorizontalScrollBar, nameof(ScrollBar.Maximum), this.sbHorizontal, RangeBase.MaximumProperty);
			this.setBinding(contentScrollViewerHorizontalScrollBar, nameof(ScrollBar.Minimum), this.sbHorizontal, RangeBase.MinimumProperty);
			this.setBinding(contentScrollViewerHorizontalScrollBar, nameof(ScrollBar.ViewportSize), this.sbHorizontal, ScrollBar.ViewportSizeProperty);
			// This binding runs the other way. The standalone bar's Value drives an offset
			// property on the content viewer, because ScrollViewer's own HorizontalOffset is
			// read-only. Being OneWay, it does not copy the viewer's position back to the bar.
			this.setBinding(this.sbHorizontal, nameof(ScrollBar.Value), contentScrollViewer, ScrollViewerUtilities.HorizontalOffsetProperty);

			this.setBinding(contentScrollViewerVerticalScrollBar, nameof(ScrollBar.Maximum), this.sbVertical, RangeBase.MaximumProperty);
			this.setBinding(contentScrollViewerVerticalScrollBar, nameof(ScrollBar.Minimum), this.sbVertical, RangeBase.MinimumProperty);
			this.setBinding(contentScrollViewerVerticalScrollBar, nameof(ScrollBar.ViewportSize), this.sbVertical, ScrollBar.ViewportSizeProperty);
			this.setBinding(this.sbVertical, nameof(ScrollBar.Value), contentScrollViewer, ScrollViewerUtilities.VerticalOffsetProperty);

			// The group name must match exactly in every viewer that should scroll together with
			// this one.
			RentaZo.Controls.WPF.Common.ScrollSynchronizer.SetScrollGroup(contentScrollViewer, "TacHeaderContentScrollGroup");
		}

		private void CellClicked(object sender, MouseButtonEventArgs e)
		{
			// Edits are only possible while the view model reports the document view as active. A
			// DataContext of any other type also ends here.
			if ((DataContext as TasksAndCostsViewModel)?.IsDocumentViewActive != true)
				return;

			var cell = sender as ContentControl;
			if (cell == null)
				return;
			var rowObject = cell.DataContext as TasksAndCostsDocumentChildViewModel;
			if (rowObject == null)
				return;

			var role = GetRole(cell);
			// && binds tighter than ||, so each role is checked against its own activity. A
			// missing activity gives null, which is not true, so the method returns: role
			// "Reviewer1" with Reviewer1 null never reaches the switch.
			if (role == "Translator" && rowObject.Translator?.IsHourBased != true ||
				role == "Reviewer1" && rowObject.Reviewer1?.IsHourBased != true ||
				role == "Reviewer2" && rowObject.Reviewer2?.IsHourBased != true)
				return;            //Only allowed to modify the time if it is a per hour

			string userName = null;
			Guid userId = Guid.Empty;
			int? OriginalTime = null;
			UC3ProjectActivities modifiedUser = UC3ProjectActivities.Translator;

			switch (role)
			{
				case "Translator":
					userName = rowObject.Translator.Username;
					userId = rowObject.Translator.UserId;
					OriginalTime = rowObject.Translator.TimeOverride;
					modifiedUser = UC3ProjectActivities.Translator;
					break;

				case "Reviewer1":
					userName = rowObject.Reviewer1.Username;
					userId = rowObject.Reviewer1.UserId;
					OriginalTime = rowObject.Reviewer1.TimeOverride;
					modifiedUser = UC3ProjectActivities.Reviewer1;
					break;

				case "Reviewer2":
					userName = rowObject.Reviewer2.Username;
					userId = rowObject.Reviewer2.UserId;
					OriginalTime = rowObject.Reviewer2.TimeOverride;
					modifiedUser = UC3ProjectActivities.Reviewer2;
					break;
			}

			int? newTime = null;
			// A Windows Forms dialog, disposed by using. Any result other than OK ends the method
			// without touching the view model.
			using (ModifyTimeForm modify = new ModifyTimeForm(rowObject.Language, role, userName, rowObject.Parent.DocumentName, OriginalTime))
			{
				if (modify.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					newTime = modify.NewAmount;
				else
					return;
			}
			var model = (TasksAndCostsViewModel)DataContext;

			// Hands over the row, its document id, the chosen activity, that user's id and the
			// nullable new time. Storing the value is left to the view model.
			model.ModifyTimeEnteredByPM(rowObject, rowObject.DocumentId, modifiedUser, userId, newTime);
		}

		/// <summary>
		/// Static Get/Set pair in the attached-property pattern, so Role can be set on any element,
		/// such as the table's cells.
		/// </summary>
		[AttachedPropertyBrowsableForType(typeof(DependencyObject))]
		public static String GetRole(DependencyObject element)
		{
			return (string)element.GetValue(RoleProperty);
		}

		public static void SetRole(DependencyObject element, String value)
		{
			element.SetValue(RoleProperty, value);
		}

		[AttachedPropertyBrowsableForType(typeof(DependencyObject))]
		internal static TasksAndCostsTimeCalculationBase? GetTimeCalculationBase(DependencyObject element)
		{
			return (TasksAndCostsTimeCalculationBase?)element.GetValue(TimeCalculationBaseProperty);
		}

		internal static void SetTimeCalculationBase(DependencyObject element, TasksAndCostsTimeCalculationBase? value)
		{
			element.SetValue(TimeCalculationBaseProperty, value);
		}

		[AttachedPropertyBrowsableForType(typeof(DependencyObject))]
		internal static bool GetIsEstimation(DependencyObject element)
		{
			return (bool)element.GetValue(IsEstimationProperty);
		}

		internal static void SetIsEstimation(DependencyObject element, bool value)
		{
			element.SetValue(IsEstimationProperty, value);
		}

		private void showReports_Click(object sender, RoutedEventArgs e)
		{
			MenuItem mi = sender as MenuItem;
			// The clicked menu item's DataContext is expected to be a vendor row; any other type
			// ends the method.
			TasksAndCostsVendorChildViewModel rowData = mi.DataContext as TasksAndCostsVendorChildViewModel;
			if (rowData == null)
				return;

			// A row with no report info opens nothing.
			if (rowData.ReportInfoList == null || rowData.ReportInfoList.Count <= 0)
				return;

			TasksAndCostsViewModel rootData = this.DataContext as TasksAndCostsViewModel;
			if (rootData == null)
				return;

			ReportCollector reportCollector = new ReportCollector(rootData.ReportsManager, rowData.ReportInfoList, rootData.ProjectWeightConfig);
			// Collection runs before the two container properties are read and handed to the
			// viewer form.
			reportCollector.CollectReports();
			using (ReportCollectionViewerForm form = new ReportCollectionViewerForm(reportCollector.AnalysisReportContainers, reportCollector.PostTranAnalysisReportContainers))
			{
				// Modal; the form is disposed once it closes.
				form.ShowDialog();
			}
		}
	}
}
