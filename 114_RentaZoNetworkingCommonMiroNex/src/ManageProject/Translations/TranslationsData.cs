/*
 * Gathers what a project's translations view needs: its documents, people and assigned roles,
 * whether the project is launched, and the filters available. All values are set once through the
 * constructor, and the arrays are kept by reference.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class TranslationsData {

		[DataMember]
		public DocumentInfo[] Documents { get; private set; }

		[DataMember]
		public PeopleAndAssignedRoleData PeopleAndAssignedRoleData { get; private set; }

		[DataMember]
		public bool IsProjectLaunched { get; private set; }

		[DataMember]
		public FilterInfo[] FilterInfos { get; private set; }

		public TranslationsData(DocumentInfo[] documents, PeopleAndAssignedRoleData peopleAndAssignedRoleData, bool isProjectLaunched, FilterInfo[] filterInfos) {
			this.Documents = documents;
			this.PeopleAndAssignedRoleData = peopleAndAssignedRoleData;
			this.IsProjectLaunched = isProjectLaunched;
			this.FilterInfos = filterInfos;
		}
	}
}
