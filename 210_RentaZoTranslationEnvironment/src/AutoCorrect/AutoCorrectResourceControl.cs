using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
	/// <summary>
	/// The list of AutoCorrect resources on the default resources page (no part holds it; written from its caller,
	/// 120's DefaultResourcesControl, which loads them for every language). With a project open, the caller hands over
	/// the project's AutoCorrect registry and target languages and saves that registry once the page is left: when the
	/// page is left, the project takes the defaults now chosen for its target languages. Built in 022, by path.
	/// </summary>
	[Bridarix.Utils.GUI.RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class AutoCorrectResourceControl : BasicResourceControl
	{
		private ProjectResourceRegistry projectResources;
		private List<string> projectObjectIds = new List<string>();

		public AutoCorrectResourceControl() : this(ResourceControlDisplayMode.fullGui) { }

		public AutoCorrectResourceControl(ResourceControlDisplayMode displayMode) : base("AutoCorrect")
		{
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
		}

		/// <summary>The open project's AutoCorrect registry and its target languages (the registry's object ids).</summary>
		public void SetProjectDefaultsBehavior(ProjectResourceRegistry projectAutoCorrectResources, IEnumerable<string> targetLangCodes)
		{
			projectResources = projectAutoCorrectResources;
			projectObjectIds = targetLangCodes?.ToList() ?? new List<string>();
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();
			if (projectResources == null || projectRegistry == null) return;
			foreach (string objectId in projectObjectIds)
			{
				foreach (ResourceRef old in projectResources.GetResources(objectId).ToList())
					projectResources.RemoveFromProject(old.Url, old.Guid, objectId);
				projectResources.AddToProject(projectRegistry.GetResources(objectId).Select(r => r.Clone()).ToList(), objectId);
			}
		}
	}
}
