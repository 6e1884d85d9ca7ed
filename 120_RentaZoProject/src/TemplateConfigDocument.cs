/*
 * Items for template resource lists. One shows a resource name, prefixed with its server URL when
 * that URL differs from the selected server. The other holds a filter configuration's path or
 * file-name rule, its filter config id and its embedded image and object import flags.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project;

internal class TemplateResourceInfoGuiInListbox
{
	private string displayName;

	public Guid Id { get; private set; }

	public string Name { get; private set; }

	public string Url { get; private set; }

	public string DisplayName => displayName;

	public TemplateResourceInfoGuiInListbox(Guid id, string name, string url, string selectedServerUrl)
	{
		Id = id;
		Name = name;
		Url = url;
		// A resource on server A while server B is selected shows as "[A] Name"; an empty URL, or
		// one equal to the selected server, shows the bare name.
		if (string.IsNullOrEmpty(url) || url == selectedServerUrl)
		{
			displayName = name;
		}
		else
		{
			displayName = $"[{Url}] {Name}";
		}
	}

	/// <summary>
	/// Placeholder entry with display text only; Id is Guid.Empty, and Name and Url stay unset.
	/// </summary>
	public TemplateResourceInfoGuiInListbox(string displayName)
	{
		Id = Guid.Empty;
		this.displayName = displayName;
	}

	public override string ToString()
	{
		return displayName;
	}
}
internal class TemplateFilterConfigResourceInfoGui
{
	public string PathOrFileNameRule { get; set; }

	public Guid FilterConfigId { get; set; }

	public bool ImportEmbeddedImages { get; set; }

	public bool ImportEmbeddedObjects { get; set; }

	public TemplateFilterConfigResourceInfoGui()
	{
	}

	/// <summary>
	/// Copies the rule, the filter config's ResourceId and both import flags from the template
	/// resource info.
	/// </summary>
	public TemplateFilterConfigResourceInfoGui(TemplateFilterConfigResourceInfo filterConfigResourceInfo, string serverUrl)
	{
		PathOrFileNameRule = filterConfigResourceInfo.PathOrFileNameRule;
		FilterConfigId = filterConfigResourceInfo.FilterConfig.ResourceId;
		ImportEmbeddedImages = filterConfigResourceInfo.ImportEmbeddedImages;
		ImportEmbeddedObjects = filterConfigResourceInfo.ImportEmbeddedObjects;
	}
}
