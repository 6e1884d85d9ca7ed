using System;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Job;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common;
 
namespace RentaZo.Project
{
	/// <summary>
	/// Parameter object for Assemble By Number and Populate Untranslated With Non-Translatables.
	/// </summary>
	public class PopulateNumberOnlyParams
	{
		#region Public fields

		/// <summary>
		/// To process unconfirmed rows that already contain target text.
		/// </summary>
		public bool UnconfirmedRowsWithText;
		/// <summary>
		/// To use veldeviklatables.
		/// </summary>
		public bool UseVeldevik;
		/// <summary>
		/// To use numbers too.
		/// </summary>
		public bool UseNumbers = true;

		/// <summary>
		/// Use non-translatables with exact matchign?
		/// </summary>
		public bool UseNonTransExactMatching;

		/// <summary>
		/// Are segments with multiple numbers allowed in the target?
		/// </summary>
		public bool SegmentsWithMultipleNumbers = true;

		/// <summary>
		/// Are segments with non Alfa extra punctuation allowed in the target?
		/// </summary>
		public bool SegmentsWithNonAlfaExtra = true;

		#endregion

		#region Public properties

		/// <summary>
		/// New status of row (3000 or 4000).
		/// </summary>
		public ushort NewStatus
		{
			// Only ManuallyConfirmed and AssembledFromFragments are accepted; any other value
			// throws and leaves the old status.
			get
			{
				return newStatus;
			}
			set
			{
				switch (value)
				{
					case TranslationStates.ManuallyConfirmed:
					case TranslationStates.AssembledFromFragments:
						newStatus = value;
						break;
					default:
						throw new ArgumentException("Only ManuallyConfirmed and AssembledFromFragments translation states allowed.");
				}
			}
		}

		/// <summary>
		/// Should the populated rows be locked?
		/// </summary>
		public bool LockRows = true;

		#endregion

        /// <summary>
        /// Exact, case-sensitive match on LanguageCode; throws rather than returning null when no
        /// entry exists.
        /// </summary>
        public ImmersiveNumberSettings GetNumberSettingsForLang(string langCode)
        {
            if( langCode == null)
            {
                throw new ArgumentNullException("langCode");
            }

            ImmersiveNumberSettings stgs = NumberSettings.Find(
                delegate(ImmersiveNumberSettings x)
                {
                    return x.LanguageCode == langCode;
                });
            if (stgs == null)
            {
                throw new InvalidOperationException("Parameters do not contain number settings for " + langCode);
            }
            return stgs;
        }

        /// <summary>
        /// Replaces any entry with the same language code, so the list holds at most one entry per
        /// language.
        /// </summary>
        public void SetNumberSettingsForLang(ImmersiveNumberSettings stgs)
        {
            if (stgs == null)
            {
                throw new ArgumentNullException("stgs");
            }
            if (stgs.LanguageCode == null)
            {
                throw new ArgumentException("Number settings object must not have null for language code.");
            }

            ImmersiveNumberSettings removable = NumberSettings.Find(
                delegate(ImmersiveNumberSettings x)
                {
                    return x.LanguageCode == stgs.LanguageCode;
                });

            if (removable != null)
            {
                NumberSettings.Remove(removable);
            }

            NumberSettings.Add(stgs);
        }

        /// <summary>
        /// Number settings per language
        /// </summary>
        public List<ImmersiveNumberSettings> NumberSettings = new List<ImmersiveNumberSettings>();
        /// <summary>
        /// Null until set; GetDefaultNumberSettingsForSource then returns null.
        /// </summary>
        private ImmersiveNumberSettings sourceDefaultNumberSettings;


        public void SetDefaultNumberSettingsForSource(ImmersiveNumberSettings stgs)
        {
            if (stgs == null)
            {
                throw new ArgumentNullException("The settings cannot be null.");
            }
            sourceDefaultNumberSettings = stgs;
        }

        public ImmersiveNumberSettings GetDefaultNumberSettingsForSource()
        {
            return sourceDefaultNumberSettings;
        }

        #region Ctor
        public PopulateNumberOnlyParams()
	    {
		    
	    }
		#endregion
		#region Public methods

        /// <summary>
        /// Clones the Populate parameters
        /// </summary>
        /// <returns>The cloned object</returns>
		public PopulateNumberOnlyParams Clone()
		{
			// NumberSettings and the source defaults are not copied, so a clone starts with an
			// empty settings list.
			PopulateNumberOnlyParams ret = new PopulateNumberOnlyParams();
			ret.LockRows = LockRows;
			ret.NewStatus = newStatus;
			ret.SegmentsWithMultipleNumbers = SegmentsWithMultipleNumbers;
			ret.SegmentsWithNonAlfaExtra = SegmentsWithNonAlfaExtra;
			ret.UnconfirmedRowsWithText = UnconfirmedRowsWithText;
			ret.UseVeldevik = UseVeldevik;
			ret.UseNumbers = UseNumbers;
			ret.UseNonTransExactMatching = UseNonTransExactMatching;
			return ret;
		}
        #endregion


		#region Private fields

		/// <summary>
		/// Defaults to ManuallyConfirmed, so populated rows are confirmed unless the caller changes
		/// it.
		/// </summary>
		private ushort newStatus = TranslationStates.ManuallyConfirmed;

		#endregion
	}
}
