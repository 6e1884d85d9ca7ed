using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
	/// <summary>
	/// A language node of the tasks and costs list grouped by language (in no part of the first commit; written
	/// from its caller, TasksAndCostsViewModel, beside the vendor nodes): it totals its children's translator and
	/// reviewer sizes and prices in the default unit and currency.
	/// </summary>
	internal class TasksAndCostsLanguageParentViewModel : HierarchicalListViewItemViewModelBase
	{
		readonly string language;

		public TasksAndCostsLanguageParentViewModel(string name, string language) : base(name, NodeTypeEnum.Parent)
		{
			this.language = language;
		}

		public string Language => language;

		IEnumerable<TasksAndCostsLanguageChildViewModel> children => HasItems ? Items.Cast<TasksAndCostsLanguageChildViewModel>() : Enumerable.Empty<TasksAndCostsLanguageChildViewModel>();

		public int? TranslatorSize => children.Sum(c => c.Translator?.SizeInDefaultUnit);
		public decimal? TranslatorPrice => children.Sum(c => c.Translator?.PriceInDefaultCurrency);
		public int? Reviewer1Size => children.Sum(c => c.Reviewer1?.SizeInDefaultUnit);
		public decimal? Reviewer1Price => children.Sum(c => c.Reviewer1?.PriceInDefaultCurrency);
		public int? Reviewer2Size => children.Sum(c => c.Reviewer2?.SizeInDefaultUnit);
		public decimal? Reviewer2Price => children.Sum(c => c.Reviewer2?.PriceInDefaultCurrency);
	}

	/// <summary>
	/// One user in one role under a language node (see <see cref="TasksAndCostsLanguageParentViewModel"/>), with
	/// the assignment of that role.
	/// </summary>
	internal class TasksAndCostsLanguageChildViewModel : HierarchicalListViewItemViewModelBase
	{
		readonly TasksAndCostsUserRoles role;

		public TasksAndCostsLanguageChildViewModel(string name, TasksAndCostsUserRoles role) : base(name, NodeTypeEnum.Child)
		{
			this.role = role;
		}

		public TasksAndCostsUserRoles Role => role;

		public TasksAndCostsAssignmentViewModel Translator { get; set; }
		public TasksAndCostsAssignmentViewModel Reviewer1 { get; set; }
		public TasksAndCostsAssignmentViewModel Reviewer2 { get; set; }
	}
}
