using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.WebSearch
{
	/// <summary>
	/// The list of web search resources on the default resources page (no part holds it; written from its caller,
	/// 120's DefaultResourcesControl, which loads them for every language pair, "source#target" as
	/// WebSearchResourceHandler.GetAllLangPairStrings names them). With a project open, the caller hands over the
	/// project's web search registry and languages: when the page is left, the project takes the defaults now chosen
	/// for its language pairs. Built in 022 (RentaZo.Translation), by path.
	/// </summary>
	[Bridarix.Utils.GUI.RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class WebSearchResourceControl : BasicResourceControl
	{
		private ProjectResourceRegistry projectResources;
		private List<string> projectObjectIds = new List<string>();

		public WebSearchResourceControl() : this(ResourceControlDisplayMode.fullGui) { }

		public WebSearchResourceControl(ResourceControlDisplayMode displayMode) : base("WebSearch")
		{
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
		}

		/// <summary>The open project's web search registry, its source and target languages.</summary>
		public void SetProjectDefaultsBehavior(ProjectResourceRegistry projectWebSearchResources, string sourceLangCode, IEnumerable<string> targetLangCodes)
		{
			projectResources = projectWebSearchResources;
			projectObjectIds = (targetLangCodes ?? Enumerable.Empty<string>()).Select(t => string.Format("{0}#{1}", sourceLangCode, t)).ToList();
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
