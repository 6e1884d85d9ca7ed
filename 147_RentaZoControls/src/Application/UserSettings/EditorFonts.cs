using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings;

/// <summary>
/// The editor's fonts for scripts other than Latin and CJK (EditboxOptions.OtherFonts): script name to font,
/// each font knowing its default family and the language codes it serves. Saved with the options as one
/// Font element (script, family) per script. Written from its callers.
/// </summary>
public class EditorFonts : IEnumerable<KeyValuePair<string, EditorFont>>, IXmlSerializable
{
	private readonly Dictionary<string, EditorFont> fonts = new Dictionary<string, EditorFont>();
	private Dictionary<string, string> tempFamilies;

	/// <summary>True when the family of the script changed.</summary>
	public bool SetFontFamily(string script, string ffamily)
	{
		if (!fonts.TryGetValue(script, out EditorFont font) || font.FFamily == ffamily)
			return false;
		font.FFamily = ffamily;
		return true;
	}

	public void SaveFontsTemp()
	{
		tempFamilies = new Dictionary<string, string>();
		foreach (KeyValuePair<string, EditorFont> pair in fonts)
			tempFamilies[pair.Key] = pair.Value.FFamily;
	}

	public void RestoreFontsTemp()
	{
		if (tempFamilies != null)
			foreach (KeyValuePair<string, string> pair in tempFamilies)
				SetFontFamily(pair.Key, pair.Value);
	}

	/// <summary>The family for the language's script, or null when no script here serves the language.</summary>
	public string LangCodeToFont(string langCode)
	{
		foreach (EditorFont font in fonts.Values)
			if (font.languages != null && System.Array.IndexOf(font.languages, langCode) >= 0)
				return font.FFamily;
		return null;
	}

	public void ResetDefaults()
	{
		foreach (EditorFont font in fonts.Values)
			font.FFamily = font.DefaultFFamily;
	}

	public IEnumerator<KeyValuePair<string, EditorFont>> GetEnumerator() => fonts.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	XmlSchema IXmlSerializable.GetSchema() => null;

	void IXmlSerializable.ReadXml(XmlReader reader)
	{
		bool empty = reader.IsEmptyElement;
		reader.ReadStartElement();
		if (empty)
			return;
		while (reader.MoveToContent() == XmlNodeType.Element)
		{
			SetFontFamily(reader.GetAttribute("Script") ?? string.Empty, reader.GetAttribute("Family"));
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	void IXmlSerializable.WriteXml(XmlWriter writer)
	{
		foreach (KeyValuePair<string, EditorFont> pair in fonts)
		{
			writer.WriteStartElement("Font");
			writer.WriteAttributeString("Script", pair.Key);
			writer.WriteAttributeString("Family", pair.Value.FFamily);
			writer.WriteEndElement();
		}
	}
}
