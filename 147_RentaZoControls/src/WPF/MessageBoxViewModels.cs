/*
 * Builds the data behind a message box that lists resources by name and location. ResourceModel
 * entries are gathered into a ResourceCollectionModel sorted by name. ResourceCollectionViewModel
 * wraps each entry and picks the header, message, icon flag, color and visibility from the
 * collection type. It also offers a command that copies the list to the clipboard. Localized texts
 * are fetched from RentaZoResourceManager on every property read, so nothing is cached.
 */
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using System;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Controls.WPF
{
    public class CoudNotBeDeletedErrorViewModel
    {
        /// <summary>
        /// Kept by reference, so any later change to the caller's list shows up on the next read of
        /// FailedResourcesViewModel.
        /// </summary>
        readonly List<HeavyResourceRecordInfo> listOfFailedResources;
        /// <summary>
        /// Each read builds new models and a new view model, so a binding gets a fresh object every
        /// time. Every entry is given issue None, because the records supply only a name and a
        /// location.
        /// </summary>
        public ResourceCollectionViewModel FailedResourcesViewModel
        {
            get
            {
                List<ResourceModel> resourceModelsInModel = new List<ResourceModel>();
                foreach (HeavyResourceRecordInfo item in listOfFailedResources)
                {
                    resourceModelsInModel.Add(new ResourceModel(item.Name, item.Location, HeavyResourceOperationErrorType.None));
                }

                return new ResourceCollectionViewModel(new ResourceCollectionModel(ResourceCollectionType.DeleteFailed, resourceModelsInModel));
            }
        }

        public CoudNotBeDeletedErrorViewModel(List<HeavyResourceRecordInfo> listOfFailedResources)
        {
            this.listOfFailedResources = listOfFailedResources;
        }
    }
    public class ResourceCollectionModel
    {
        public ResourceCollectionType ResourceCollectionType;
        public List<ResourceModel> ResourceList;

        public ResourceCollectionModel(ResourceCollectionType type, List<ResourceModel> resourceList)
        {
            ResourceCollectionType = type;
            ResourceList = resourceList;
            // Sorts the passed list itself in place, using a culture-aware comparison of Name. A
            // null Name can throw inside the comparison.
            ResourceList.Sort((x, y) => x.Name.CompareTo(y.Name));
        }
    }
    public class ResourceCollectionViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Failure types need the icon and warning types do not. Any type value outside the five
        /// listed throws, and the same holds for the other type-driven properties below.
        /// </summary>
        public bool ErrorIconNeeded
        {
            get
            {
                switch (model.ResourceCollectionType)
                {
                    case ResourceCollectionType.Deletable:
                    case ResourceCollectionType.AssignedToProject:
                        return false;
                    case ResourceCollectionType.NonDeletable:
                    case ResourceCollectionType.DeleteFailed:
                    case ResourceCollectionType.ExportFailed:
                        return true;
                    default:
                        throw new Exception("Unhandled resource collection type!");
                }
            }
        }

        /// <summary>
        /// Deletable and AssignedToProject get the warning header; the three failure types get the
        /// error header.
        /// </summary>
        public string MessageHeader
        {
            get
            {
                switch (model.ResourceCollectionType)
                {
                    case ResourceCollectionType.Deletable:
                    case ResourceCollectionType.AssignedToProject:
                        return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.Warning");
                    case ResourceCollectionType.NonDeletable:
                    case ResourceCollectionType.DeleteFailed:
                    case ResourceCollectionType.ExportFailed:
                        return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.Error");
                    default:
                        throw new Exception("Unhandled resource collection type!");
                }
            }
        }

        public string ExplanatoryMessage
        {
            get
            {
                switch (model.ResourceCollectionType)
                {
                    case ResourceCollectionType.AssignedToProject:
                        return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.AssignedToProject");
                    case ResourceCollectionType.Deletable:
                        return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.Deletable");
                    case ResourceCollectionType.NonDeletable:
                        return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.NonDeletable");
                    case ResourceCollectionType.DeleteFailed:
                        return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.DeleteFailed");
                    case ResourceCollectionType.ExportFailed:
                        // Unlike the other cases, this text is fixed in English rather than looked
                        // up.
                        return "The following resources cannot be exported:";
                    default:
                        throw new Exception("Unhandled resource collection type!");
                }
            }
        }

        /// <summary>
        /// Visible only for NonDeletable and ExportFailed. DeleteFailed collections stay collapsed;
        /// their entries built by CoudNotBeDeletedErrorViewModel all carry issue None.
        /// </summary>
        public Visibility ResourcesWithIssues
        {
            get
            {
                switch (model.ResourceCollectionType)
                {
                    case ResourceCollectionType.Deletable:
                    case ResourceCollectionType.AssignedToProject:
                    case ResourceCollectionType.DeleteFailed:
                        return Visibility.Collapsed;
                    case ResourceCollectionType.NonDeletable:
                    case ResourceCollectionType.ExportFailed:
                        return Visibility.Visible;
                    default:
                        throw new Exception("Unhandled resource collection type!");
                }
            }
        }

        /// <summary>
        /// Returned as a string for XAML to convert. It is Black for the warning types and
        /// DeleteFailed, and the hex color for the two types where ResourcesWithIssues is visible.
        /// </summary>
        public string Color
        {
            get
            {
                switch (model.ResourceCollectionType)
                {
                    case ResourceCollectionType.Deletable:
                    case ResourceCollectionType.AssignedToProject:
                    case ResourceCollectionType.DeleteFailed:
                        return "Black";
                    case ResourceCollectionType.NonDeletable:
                    case ResourceCollectionType.ExportFailed:
                        return "#EF3F3F";
                    default:
                        throw new Exception("Unhandled resource collection type!");
                }
            }
        }

        /// <summary>
        /// These label texts never raise change notifications, so a culture switch shows only when
        /// a binding reads them again.
        /// </summary>
        public string NameText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.NameText");
            }
        }

        public string LocationText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.LocationText");
            }
        }

        public string IssueText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.IssueText");
            }
        }

        public string CopyToClipboardTooltip
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("HeavyResources.ResourceCollectionViewModel.CopyToClipboardTooltip");
            }
        }

        /// <summary>
        /// Starts as an empty list, so a read before the constructor assigns it still finds a list.
        /// </summary>
        List<ResourceViewModel> resourceList = new List<ResourceViewModel>();
        public List<ResourceViewModel> ResourceList
        {
            get { return resourceList; }
            // The setter always raises PropertyChanged, even when the same list is set again. The
            // call from the constructor runs before any handler can be attached.
            set { resourceList = value; OnPropertyChanged("ResourceList"); }
        }

        public RelayCommand CopyToClipboardCommand { get; private set; }
        private ResourceCollectionModel model;

        /// <summary>
        /// Wraps each model entry in order, so the view list keeps the name sort done by
        /// ResourceCollectionModel. The copy command can always execute.
        /// </summary>
        public ResourceCollectionViewModel(ResourceCollectionModel model)
        {
            this.model = model;
            List<ResourceViewModel> resourcesInViewModel = new List<ResourceViewModel>();
            foreach (ResourceModel resource in model.ResourceList)
            {
                resourcesInViewModel.Add(new ResourceViewModel(resource));
            }
            ResourceList = resourcesInViewModel;
            CopyToClipboardCommand = new RelayCommand(executeCopyToClipboardCommand, () => { return true; });
        }

        /// <summary>
        /// Joins each entry's ToString with a newline between entries and none after the last.
        /// Three items a, b and c give "a", newline, "b", newline, "c".
        /// </summary>
        private void executeCopyToClipboardCommand()
        {
            var strbuilder = new System.Text.StringBuilder();
            var i = 0;
            foreach (var item in ResourceList)
            {
                i++;
                strbuilder.Append(item.ToString());
                // The counter reaches Count only on the last item, which is why no separator
                // follows it.
                if (i < ResourceList.Count)
                {
                    strbuilder.Append(Environment.NewLine);
                }
            }
            Clipboard.SetText(strbuilder.ToString());
        }

        #region Implementation of INotifyPropertyChanged
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call skips raising the event when no handler is subscribed.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }

    /// <summary>
    /// Plain data for one resource row: its name, its location and the error type recorded for it.
    /// </summary>
    public class ResourceModel
    {
        public string Name;
        public string Location;
        public HeavyResourceOperationErrorType Issue;
        public ResourceModel(string name, string location, HeavyResourceOperationErrorType issue)
        {
            Name = name;
            Location = location;
            Issue = issue;
        }
    }
}
