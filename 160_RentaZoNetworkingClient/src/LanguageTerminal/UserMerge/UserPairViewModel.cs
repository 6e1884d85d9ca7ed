/*
 * View model for one row that pairs two user records, exposing both for binding, three
 * field-equality flags and two commands. The flags are recomputed on every read rather than
 * cached. Both commands pass this instance back to the owning UserMergeViewModel, which carries
 * out the merge or the disconnect.
 */
using System.Windows;

using GalaSoft.MvvmLight.Command;

using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public class UserPairViewModel : ViewModelBase
    {
        #region Properties

        private UserMergeViewModel userMergeViewModel;

        private UserDetailsViewModel mqUser;
        public UserDetailsViewModel MqUser
        {
            get { return mqUser; }
            set { Set(() => MqUser, ref mqUser, value); }
        }

        private UserDetailsViewModel ltUser;
        public UserDetailsViewModel LtUser
        {
            get { return ltUser; }
            set { Set(() => LtUser, ref ltUser, value); }
        }

        /// <summary>
        /// False whenever either user is missing or either name is null or empty, so two blank
        /// names never count as a match. The comparison is ordinal and case-sensitive, so "Ann"
        /// against "ann" gives false; the two flags below follow the same rules.
        /// </summary>
        public bool AreFullNamesEqual
        {
            get { return (MqUser != null && LtUser != null && !string.IsNullOrEmpty(MqUser.FullName) && !string.IsNullOrEmpty(LtUser.FullName) && MqUser.FullName.Equals(LtUser.FullName)); }
        }

        public bool AreEmailsEqual
        {
            get { return (MqUser != null && LtUser != null &&  !string.IsNullOrEmpty(MqUser.Email) && !string.IsNullOrEmpty(LtUser.Email) && MqUser.Email.Equals(LtUser.Email)); }
        }

        public bool AreUsernamesEqual
        {
            get
            {
                return (MqUser != null && LtUser != null && !string.IsNullOrEmpty(MqUser.UsernameWithoutSuffix) && !string.IsNullOrEmpty(ltUser.UsernameWithoutSuffix) &&
                        MqUser.UsernameWithoutSuffix.Equals(LtUser.UsernameWithoutSuffix));
            }
        }

		public string MergeButtonToolTip
		{
			get
			{
				return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.UserPair.MergeButton.ToolTip");
			}
		}

		public string DisconnectButtonToolTip
		{
			get
			{
				return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.UserPair.DisconnectButton.ToolTip");
			}
		}

		public RelayCommand MergeCommand { get; private set; }

		public RelayCommand DisconnectCommand { get; private set; }
		
		/// <summary>
		/// The owner is stored so the commands can call back into it. Each RelayCommand is built
		/// without a CanExecute predicate, so both stay enabled at all times.
		/// </summary>
		public UserPairViewModel(UserMergeViewModel muViewModel, UserDetailsViewModel mqUser, UserDetailsViewModel ltUser)
		{
			userMergeViewModel = muViewModel;
			MqUser = mqUser;
			LtUser = ltUser;

			MergeCommand = new RelayCommand(exeMerge);
			DisconnectCommand = new RelayCommand(exeDisconnect);
		}

		#endregion

		#region Private methods

		private void exeMerge()
		{
			userMergeViewModel.MergeSingleCandidate(this);
		}

		private void exeDisconnect()
		{
			userMergeViewModel.Disconnect(this);
		}

        #endregion
    }
}
