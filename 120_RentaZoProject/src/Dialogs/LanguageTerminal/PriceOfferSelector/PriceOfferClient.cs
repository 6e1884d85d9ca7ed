/*
 * Holds one client entry as a bindable view model with an id, a name and a new-client flag, each
 * raising change notifications through the MvvmLight Set helper. For new entries only, the
 * constructor also loads two localized texts from the shared resource manager.
 */
using System;
using System.Text;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    public class PriceOfferClient : ViewModelBase
    {
        private Guid id;
        public Guid Id
        {
            get { return id; }
            // Set stores the value and raises PropertyChanged for Id only when it differs from the
            // current one.
            set { Set(() => Id, ref id, value); }
        }

        private String name;
        public String Name
        {
            get { return name; }
            set { Set(() => Name, ref name, value); }
        }

        private Boolean isNew;
        public Boolean IsNew
        {
            get { return isNew; }
            set { Set(() => IsNew, ref isNew, value); }
        }

        /// <summary>
        /// Stays null unless the entry was built with isNew true, and setting IsNew later does not
        /// load it.
        /// </summary>
        private String newItem1Text;
        public String NewItem1Text
        {
            get { return newItem1Text; }
            set { Set(() => NewItem1Text, ref newItem1Text, value); }
        }

        private String newClientText;
        public String NewClientText
        {
            get { return newClientText; }
            set { Set(() => NewClientText, ref newClientText, value); }
        }

        public PriceOfferClient(Guid id, String name, Boolean isNew)
        {
            Id = id;
            Name = name;
            IsNew = isNew;

            // Reads the property just assigned, so the texts follow the constructor's isNew
            // argument.
            if (IsNew)
            {
                NewItem1Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.NewItem1");
                NewClientText = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.NewClient");
            }
        }
    }
}
