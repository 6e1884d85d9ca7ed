/*
 * A named group of option label and value pairs. The constructor stores the given list itself, so
 * later changes to that list show through Options.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate.Legacy
{
	using System.Collections.Generic;

	public class TemplateOptionGroup
	{
		public string GroupName
		{
			get;
			private set;
		}

		public List<TemplateOptionAsHtml> Options
		{
			get;
			private set;
		}

		public TemplateOptionGroup(string groupName, List<TemplateOptionAsHtml> options)
		{
			this.GroupName = groupName;
			this.Options = options;
		}
	}
}
