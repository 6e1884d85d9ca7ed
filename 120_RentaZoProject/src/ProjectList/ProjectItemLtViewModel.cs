/*
 * Turns project info returned by the project service into a bindable item, and sorts the project
 * by where its counterpart lives and by how its source was supplied. The constructor runs this
 * sorting once, setting Type, IsFoundOnLocalServer and SourceType through their property setters,
 * each of which raises PropertyChanged. The local server's address is cached in static fields that
 * every instance shares, so a failed lookup is retried at most once every 30 seconds across all
 * items.
 */
using AuthenticatedRentazoProjectService = RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Security;
using System;
using System.ComponentModel;
using System.Linq;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Controls;

namespace RentaZo.Project.ProjectList
{
	public class ProjectItemLtViewModel : INotifyPropertyChanged
	{
		public enum LTProjectSourceType
		{
			IndividualDocs,
			HandoffPackage,
			UnknownPackage
		}
		public enum LTProjectType
		{
			LTOnly,
			LocalCounterpart,
			OnlineCounterpart,
			ForeignCounterpart
		}
		
		string id;
		bool isFoundOnLocalServer;
		/// <summary>
		/// Shared by all instances. It stays null or empty until a lookup succeeds, and after that
		/// it is never queried again.
		/// </summary>
		static string localServerAddress;
		LTProjectSourceType sourceType;
		/// <summary>
		/// Records the last lookup attempt, whether it succeeded or not. It starts at
		/// DateTime.MinValue, so the first instance queries at once.
		/// </summary>
		static DateTime timeOfLastServerAddressQuery;
		LTProjectType type;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The project type is set before id, and no handler can be attached yet, so the
		/// notifications raised here reach no one.
		/// </summary>
		public ProjectItemLtViewModel(AuthenticatedRentazoProjectService.projectInfo ltProjectInfo)
		{
			setProjectType(ltProjectInfo);
			id = ltProjectInfo.guid;
		}

		public string Id
		{
			get { return id; }
			set
			{
				id = value;
				RaisePropertyChanged("Id");
			}
		}

		public bool IsFoundOnLocalServer
		{
			get { return isFoundOnLocalServer; }
			set
			{
				isFoundOnLocalServer = value;
				RaisePropertyChanged("IsFoundOnLocalServer");
			}
		}

		public LTProjectSourceType SourceType
		{
			get { return sourceType; }
			set
			{
				sourceType = value;
				RaisePropertyChanged("SourceType");
			}
		}

		public LTProjectType Type
		{
			get { return type; }
			set
			{
				type = value;
				RaisePropertyChanged("Type");
			}
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private void setProjectType(AuthenticatedRentazoProjectService.projectInfo ltProjectInfo)
		{
			Type = LTProjectType.LTOnly;
			var connectedServerInfos = ClientSessionManager.Instance.GetServerInfos();
			// For example, if the lookup throws at time T, the address stays empty, and any
			// instance created before T plus 30 seconds skips the query and keeps the empty
			// address.
			if (string.IsNullOrEmpty(localServerAddress) && DateTime.UtcNow > timeOfLastServerAddressQuery + TimeSpan.FromSeconds(30))
			{
				try
				{
					localServerAddress = RemotingObjectFactory.GetServerMainConfigManager("localhost").GetClientConnectAddressApplied();
				}
				catch { }
				timeOfLastServerAddressQuery = DateTime.UtcNow;
			}
			// The match is exact string equality between the project's server URL and the applied
			// client connect address.
			if (string.IsNullOrEmpty(localServerAddress) == false && ltProjectInfo.rentazoServerUrl == localServerAddress)
			{
				IsFoundOnLocalServer = true;
			}
			// The checks are ordered. A local connection with a registered project that has no
			// server URL and the same guid wins first. A URL matching a connected server, or the
			// local server, comes next. Any other non-empty URL gives ForeignCounterpart, and no
			// URL leaves LTOnly.
			if (ltProjectInfo.rentazoProjectConnectionType == AuthenticatedRentazoProjectService.rentazoProjectConnectionType.local
				&& ProjectRegisty.projectList.Any(p => p.CoreInfo.ServerURL == null && p.LTInfo != null && p.LTInfo.LTProjectGuid == new Guid(ltProjectInfo.guid)))
			{
				Type = LTProjectType.LocalCounterpart;
			}
			else if (connectedServerInfos.Any(s => s.Url == ltProjectInfo.rentazoServerUrl) == true || IsFoundOnLocalServer == true)
			{
				Type = LTProjectType.OnlineCounterpart;
			}
			else if (string.IsNullOrEmpty(ltProjectInfo.rentazoServerUrl) == false)
			{
				Type = LTProjectType.ForeignCounterpart;
			}
			// Any other source type leaves SourceType at its default, IndividualDocs, and raises
			// no change notification.
			switch (ltProjectInfo.projectSourceType)
			{
				case AuthenticatedRentazoProjectService.projectSourceType.handoffPackage:
					SourceType = LTProjectSourceType.HandoffPackage;
					break;
				case AuthenticatedRentazoProjectService.projectSourceType.individualDocs:
					SourceType = LTProjectSourceType.IndividualDocs;
					break;
				case AuthenticatedRentazoProjectService.projectSourceType.unknownPackage:
					SourceType = LTProjectSourceType.UnknownPackage;
					break;
			}
		}
	}
}
