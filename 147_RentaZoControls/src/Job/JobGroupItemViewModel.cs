using System;
using RentaZo.Common.Job;
using RentaZo.Controls.WPF;

namespace RentaZo.Controls.Job
{
    /// <summary>A group row of the task tracker: the jobs of one project (in no part of the first commit).</summary>
    public class JobGroupItemViewModel : HierarchicalListViewItemViewModelBase
    {
        public JobGroupItemViewModel(string name, bool isResourceOperations)
        {
            NodeType = NodeTypeEnum.FolderNode;
            Name = name;
            IsResourceOperations = isResourceOperations;
        }

        public bool IsResourceOperations { get; private set; }
    }
}
