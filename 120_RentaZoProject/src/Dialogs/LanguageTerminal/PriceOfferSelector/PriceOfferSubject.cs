/*
 * Holds one subject entry: an ID, a display name and a flag marking it as new. Each property
 * setter goes through the MvvmLight Set helper, which raises a change notification when the value
 * changes. Only the constructor reads the resource manager, and it fills the two extra text
 * properties solely for new subjects.
 */
using GalaSoft.MvvmLight;
using RentaZo.Common;
using System;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Represents a subject.
    /// </summary>
    public class PriceOfferSubject : ViewModelBase
    {
        #region private members

        /// <summary>
        /// Backing fields for the observable properties below; none has an initializer, so the two
        /// text fields stay null unless the subject is new.
        /// </summary>
        private Guid id;
        private string name;
        private bool isNew;
        private string newItem1Text;
        private string newSubjectText;

        #endregion

        #region public observable properties 

        public Guid Id
        {
            get { return id; }
            set { Set(() => Id, ref id, value); }
        }

        public string Name
        {
            get { return name; }
            set { Set(() => Name, ref name, value); }
        }

        public bool IsNew
        {
            get { return isNew; }
            set { Set(() => IsNew, ref isNew, value); }
        }

        public string NewItem1Text
        {
            get { return newItem1Text; }
            set { Set(() => NewItem1Text, ref newItem1Text, value); }
        }

        public string NewSubjectText
        {
            get { return newSubjectText; }
            set { Set(() => NewSubjectText, ref newSubjectText, value); }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Initializes an instance of a PriceOfferSubject model.
        /// </summary>
        /// <param name="id">Subject's ID.</param>
        /// <param name="name">Subject's indicative name.</param>
        /// <param name="isNew">Wether it is a new subject or not.</param>
        public PriceOfferSubject(Guid id, string name, bool isNew)
        {
            // Assigning through the properties rather than the fields sends change notifications
            // here too.
            Id = id;
            Name = name;
            IsNew = isNew;

            // The two localized captions are loaded only when isNew is true; for an existing
            // subject NewItem1Text and NewSubjectText remain null.
            if (IsNew)
            {
                NewItem1Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.NewItem1");
                NewSubjectText = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.NewSubject");
            }
        }
        #endregion
    }
}
