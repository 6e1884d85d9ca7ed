/*
 * Abstract base holding the counting options shared by report actions: the tag word and char
 * weights, whether spaces count as characters, the word count mode, and a free comment. Derived
 * classes pass these up through the protected constructor, which forwards the scope to
 * AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public abstract class ReportSettingsBase : AutomatedActionSettingsBase {
		[DataMember] public readonly double TagWordWeight;
		[DataMember] public readonly double TagCharWeight;
		[DataMember] public readonly bool IncludeSpacesInCharCounts;
		[DataMember] public readonly WordCountMode WordCountMode;
		[DataMember] public readonly string Comment;

		protected ReportSettingsBase(AutomatedActionScope scope, double tagWordWeight, double tagCharWeight, bool includeSpacesInCharCounts, WordCountMode wordCountMode, string comment) : base(scope) {
			this.TagWordWeight = tagWordWeight;
			this.TagCharWeight = tagCharWeight;
			this.IncludeSpacesInCharCounts = includeSpacesInCharCounts;
			this.WordCountMode = wordCountMode;
			this.Comment = comment;
		}
	}
}
