/// <summary>
/// An inline tag an XML filter configuration allows in a segment: its name, whether it stands
/// as a placeholder (no closing pair) and its attributes (XmlFilterConfiguration_v2.GetInlineTagsInfo
/// builds them). The old grid's rich text box matches typed tags against these. Written from its
/// callers (no part holds it); global namespace, as its callers name it.
/// </summary>
public class XmlITag
{
	public XmlITag(string name, bool placeholder, XmlIAttribute[] attributes)
	{
		this.Name = name;
		this.Placeholder = placeholder;
		this.Attributes = attributes ?? new XmlIAttribute[0];
	}

	public string Name { get; }

	public bool Placeholder { get; }

	public XmlIAttribute[] Attributes { get; }
}

/// <summary>
/// An attribute of an XmlITag: its name, whether a typed tag must have it, and whether its value
/// is translatable.
/// </summary>
public class XmlIAttribute
{
	public XmlIAttribute(string name, bool required, bool translatable)
	{
		this.Name = name;
		this.Required = required;
		this.Translatable = translatable;
	}

	public string Name { get; }

	public bool Required { get; }

	public bool Translatable { get; }
}
