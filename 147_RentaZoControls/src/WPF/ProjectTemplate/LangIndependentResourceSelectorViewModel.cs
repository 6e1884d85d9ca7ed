/*
 * Holds the two sides of the selector as observable lists of row view models and moves a row
 * between them when it asks to be added or removed, keeping at most one project resource marked
 * primary. The constructor leaves out of the available list every resource whose Id is already in
 * the project. After every add, remove or primary change, the whole project list is rebuilt as new
 * info records and passed to the change callback. That callback is invoked without a null check,
 * so the content info must supply one.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    public class LangIndependentResourceSelectorViewModel : ViewModelBase, LangIndependentResourceViewModel.ILangIndependentResourceSelectorViewModel
    {
        private LangIndependentResourceSelectorContentInfo.OnProjectResourcesChangedDelegate onChanged;
        public ObservableCollection<LangIndependentResourceViewModel> Resources { get; private set; }
        public ObservableCollection<LangIndependentResourceViewModel> ProjectResources { get; private set; }

        public LangIndependentResourceSelectorViewModel(LangIndependentResourceSelectorContentInfo contentInfo)
        {
            this.onChanged = contentInfo.OnChanged;

            this.Resources = new ObservableCollection<LangIndependentResourceViewModel>();
            foreach (LangIndependentResourceInfo resource in contentInfo.AvailableResources)
            {
                if (!contentInfo.ProjectResources.Any(ptb => ptb.Id.Equals(resource.Id)))
                {
                    this.Resources.Add(new LangIndependentResourceViewModel(resource.Id, resource.Name, resource.Url, resource.ShowLocation, this));
                }
            }

            this.ProjectResources = new ObservableCollection<LangIndependentResourceViewModel>();
            foreach (LangIndependentResourceInfo resource in contentInfo.ProjectResources)
            {
                this.ProjectResources.Add(new LangIndependentResourceViewModel(resource.Id, resource.Name, resource.Url, resource.ShowLocation, resource.IsPrimary, this));
            }
        }

        public void AddResource(LangIndependentResourceViewModel model)
        {
            // The first resource added to an empty project becomes its primary one.
            if (this.ProjectResources.Count == 0)
            {
                model.IsPrimary = true;
            }

            this.Resources.Remove(model);
            this.RaisePropertyChanged("Resources");

            this.ProjectResources.Add(model);
            this.RaisePropertyChanged("ProjectResources");

            this.onChanged(this.ProjectResources.Select(pr => new LangIndependentResourceInfo(pr.Id, pr.Name, pr.IsPrimary, pr.Url)).ToList());
        }

        public void RemoveResource(LangIndependentResourceViewModel model)
        {
            // Removing the primary hands the role to the first other project resource in list
            // order: removing A from A*, B, C makes B primary. With only one resource, the project
            // is left empty and without a primary.
            if (model.IsPrimary)
            {
                model.IsPrimary = false;

                if (this.ProjectResources.Count > 1)
                {
                    this.ProjectResources.Where(r => r.Id != model.Id).First().IsPrimary = true;
                }
            }

            this.ProjectResources.Remove(model);
            this.RaisePropertyChanged("ProjectResources");

            this.Resources.Add(model);
            this.RaisePropertyChanged("Resources");

            this.onChanged(this.ProjectResources.Select(pr => new LangIndependentResourceInfo(pr.Id, pr.Name, pr.IsPrimary, pr.Url)).ToList());
        }

        public void SetPrimaryResource(LangIndependentResourceViewModel model)
        {
            // SingleOrDefault throws if two other resources are both primary, so this relies on
            // the at-most-one rule the other methods keep.
            LangIndependentResourceViewModel previousPrimary = this.ProjectResources.SingleOrDefault(pr => pr.IsPrimary && pr.Id != model.Id);

            if (previousPrimary != null)
            {
                previousPrimary.IsPrimary = false;
            }

            // Nothing here checks that the model is in the project; the row's command is gated by
            // CanSetAsPrimary instead.
            model.IsPrimary = true;

            this.onChanged(this.ProjectResources.Select(pr => new LangIndependentResourceInfo(pr.Id, pr.Name, pr.IsPrimary, pr.Url)).ToList());
        }
    }
}
