using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.INX.Import;

namespace RentaZo.DocConverters.INX
{
	/// <summary>
	/// Splits an INX document into its IED (the document with each imported story, a cflo element, replaced by a
	/// cflolabel carrying the story's Self without its type prefix, which INXCreator fills back in) and the XML of the
	/// imported stories that the XML filter reads. Written from its callers (the configuration and 140's settings UI):
	/// it also holds the document's master pages and layers with their visibility.
	/// Master spreads are mspr elements (pnam their name), spreads sprd elements whose pages name their masters in
	/// pmas, layers layr elements (pnam, lvis their visibility), text frames txtf elements naming their story in strp
	/// and their layer in ilyr. A story only placed on hidden master pages or layers stays in the IED as it is.
	/// </summary>
	public class IEDCreator
	{
		private readonly string fileName;
		private bool parsed;
		private List<MasterPage> masterPages = new List<MasterPage>();
		private List<Layer> layers = new List<Layer>();
		private List<DocumentPage> documentPages = new List<DocumentPage>();

		public IEDCreator()
		{
		}

		public IEDCreator(string fileName)
		{
			this.fileName = fileName;
		}

		public List<MasterPage> MasterPages => this.masterPages;

		public List<Layer> Layers => this.layers;

		/// <summary>
		/// Reads the document's master pages, pages and layers (once), then, when given the writers, writes the IED and
		/// the XML of the stories to import with the special characters as the list says.
		/// </summary>
		public void CreateIED(StreamWriter ied, StreamWriter xml, SpecialCharList specialChars = null)
		{
			if (!this.parsed)
			{
				this.Parse();
				this.parsed = true;
			}
			if (ied == null || xml == null)
				return;

			using (var stream = DocConverterFileSystem.Default.File.OpenRead(this.fileName))
			using (XmlTextReader orig = new XmlTextReader(stream))
			{
				orig.XmlResolver = null;
				orig.WhitespaceHandling = WhitespaceHandling.All;
				var stories = new StoryXmlWriter(xml, specialChars ?? new SpecialCharList());
				xml.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?><inx>");
				while (!orig.EOF)
				{
					InxCommon.WriteContentBeforeTagToStream(orig, ied, "cflo", "", true, true);
					if (orig.EOF)
						break;
					bool empty = orig.IsEmptyElement;
					if (!orig.MoveToAttribute("Self"))
						throw new AttributeMissingException();
					string self = orig.Value.Substring(orig.Value.IndexOf('_') + 1);
					orig.MoveToElement();
					if (!empty && this.IsImported(self))
					{
						ied.Write("<cflolabel Self=\"" + InxCommon.replaceXmlAttProhibitedChars(self) + "\"/>");
						stories.WriteStory(orig);
					}
					else
					{
						InxCommon.WriteOpenTagToStream(orig, ied, "cflo", orig.AttributeCount, empty);
						orig.Read();
						if (!empty)
						{
							InxCommon.WriteContentBeforeTagToStream(orig, ied, "", "cflo", false, true);
							orig.Read();
						}
					}
				}
				xml.Write("</inx>");
			}
		}

		/// <summary>
		/// A story is imported when a page or visible master page shows it on a visible layer, or when no text frame
		/// places it.
		/// </summary>
		private bool IsImported(string story)
		{
			bool placed = false;
			var pages = new List<(bool visible, System.Collections.ArrayList stories)>();
			foreach (DocumentPage page in this.documentPages)
				pages.Add((true, page.ReferencedStories));
			foreach (MasterPage master in this.masterPages)
				pages.Add((master.Visible, master.ReferencedStories));
			foreach (var page in pages)
				foreach (StoryReference reference in page.stories)
				{
					if (reference.SelfID != story)
						continue;
					placed = true;
					Layer layer = this.layers.Find(l => l.LayerID == reference.LayerID);
					if (page.visible && (layer == null || layer.Visible))
						return true;
				}
			return !placed;
		}

		private void Parse()
		{
			var sprdMasters = new SprdMsprMap(this.fileName);
			using (var stream = DocConverterFileSystem.Default.File.OpenRead(this.fileName))
			using (XmlTextReader orig = new XmlTextReader(stream))
			{
				orig.XmlResolver = null;
				IPage page = null;
				string pageElement = null;
				while (orig.Read())
				{
					if (orig.NodeType == XmlNodeType.EndElement && orig.Name == pageElement)
					{
						page = null;
						pageElement = null;
						continue;
					}
					if (orig.NodeType != XmlNodeType.Element)
						continue;
					bool empty = orig.IsEmptyElement;
					switch (orig.Name)
					{
						case "layr":
							this.layers.Add(new Layer(StringValue(orig, "pnam"), !orig.MoveToAttribute("lvis") || InxConverter.GetBoolValue(orig.Value),
								Reference(orig, "Self")));
							break;
						case "mspr":
							var master = new MasterPage(StringValue(orig, "pnam"), Reference(orig, "Self"));
							this.masterPages.Add(master);
							if (!empty) { page = master; pageElement = "mspr"; }
							break;
						case "sprd":
							var documentPage = new DocumentPage(sprdMasters.GetMasterPages(Reference(orig, "Self")));
							this.documentPages.Add(documentPage);
							if (!empty) { page = documentPage; pageElement = "sprd"; }
							break;
						case "txtf":
							if (page != null && orig.MoveToAttribute("strp"))
								page.addStoryReference(Reference(orig, "strp"), orig.MoveToAttribute("ilyr") ? Reference(orig, "ilyr") : null);
							break;
					}
				}
			}
			MasterPage.DetermineVisibility(this.masterPages, this.documentPages);
		}

		// An object reference without its type prefix ("rc_u9f" and "o_u9f" give "u9f").
		private static string Reference(XmlTextReader orig, string attribute)
		{
			if (!orig.MoveToAttribute(attribute))
				throw new AttributeMissingException();
			return orig.Value.Substring(orig.Value.IndexOf('_') + 1);
		}

		// A string value without its "c_" prefix; empty when the attribute is missing.
		private static string StringValue(XmlTextReader orig, string attribute)
		{
			if (!orig.MoveToAttribute(attribute))
				return "";
			return orig.Value.StartsWith("c_") ? orig.Value.Substring(2) : orig.Value;
		}
	}
}
