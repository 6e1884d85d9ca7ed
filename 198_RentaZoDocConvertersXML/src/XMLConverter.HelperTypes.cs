using System;
using System.Linq;
using System.Text;
using System.Xml;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.Model;

namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// Summary description for Converter.
	/// </summary>
	public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
	{

		#region Helper classes

		private partial class XMLBuffer
		{
			public void RemoveBufferUnitRange(int from, int count)
			{
				this.buffer.RemoveRange(from, count);
			}

			/// <summary>
			/// Units sitting exactly at "from" get deltaIFmatches first, and the second test then
			/// sees the new value. With from=5, delta=2, deltaIFmatches=1, a unit at 5 moves to 6
			/// and, now being past 5, moves again to 8.
			/// </summary>
			public void ShiftXMLpreviewIndeces(int from, int delta, int deltaIFmatches)
			{
				foreach(BufferUnit bu in buffer)
				{
					if (bu.prevfileIdx == from)
					{
						bu.prevfileIdx += deltaIFmatches;
					}
					if (bu.prevfileIdx > from)
					{
						bu.prevfileIdx += delta;
					}
				}
			}

			public long GetCount()
			{
				return this.buffer.Count;
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				for (int i=0; i<buffer.Count; i++)
				{
					string str = null;
					// GetValue gets a fresh null each time, so the path it hands back is thrown
					// away here and only the value is shown.
					sb.Append(" [" + ((BufferUnit)buffer[i]).idx + ":" + ((BufferUnit)buffer[i]).GetValue(ref str) + "]");
				}
				return sb.ToString();
			}

			public string StringVal
			{
				get { return ToString(); }
			}

			internal void AddDecoratedXPath(string xpath)
			{
				// Walks backwards from the newest unit and stops at the first translatable unit
				// that already has this path. Translatable units added after that one get the path
				// only if they have none yet. Non-translatable units are never touched.
				for (int i = buffer.Count - 1; i >= 0; i--)
				{
					if ((buffer[i] as BufferUnit).GetTranslatability())
					{
						BufferUnit bu = buffer[i] as BufferUnit;
						if (bu.DecoratedXPath == xpath)
						{
							return;
						}
						if (bu.DecoratedXPath == null)
						{
							bu.DecoratedXPath = xpath;
						}
					}
				}
			}

			internal EmptyTagExtraInfo EmptyTagExtraInfo 
			{
				// Reads and writes go to the newest unit. With an empty buffer the getter gives
				// null and the setter does nothing.
				get 
				{ 
					if (buffer.Count > 0) 
						return ((BufferUnit)buffer[buffer.Count - 1]).EmptyTagExtraInfo; 
					return null;
				}
				set
				{
					if (buffer.Count > 0)
						((BufferUnit)buffer[buffer.Count - 1]).EmptyTagExtraInfo = value;
				}
			}
		}

		private class BufferUnit
		{
			private readonly string Value;
			public long idx;
			private readonly bool translatable;
			private string xpath;
			public EmptyTagExtraInfo EmptyTagExtraInfo;

			internal string DecoratedXPath
			{
				get { return xpath; }
				set
				{
					xpath = value;
				}
			}
			/// <summary>
			/// -1 means no preview position was given. Values below a shift origin are left alone
			/// by ShiftXMLpreviewIndeces.
			/// </summary>
			public int prevfileIdx = -1;
			
			public BufferUnit(string Value, long idx, bool translatable, int prevfileIdx)
			{
				this.Value = Value;
				this.idx = idx;
				this.translatable = translatable;
				this.prevfileIdx = prevfileIdx;
			}
			/// <summary>
			/// Hands out the stored path only when the caller has not taken one yet, so across a
			/// run of units the first path found wins.
			/// </summary>
			public string GetValue(ref string actXPath)
			{
				if (xpath != null && actXPath==null)
				{
					actXPath = xpath;
				}
				return Value;
			}

			public bool GetTranslatability()
			{
				return this.translatable;
			}

		}
		#endregion

		#region Delegates
		private delegate void SimpleDelegate();
		public delegate void TagReadEventHandler();
		#endregion

		#region States
		private enum XmlConverterStates
		{
			sbase,
			stag,
			sinsidetagtag,
			scdatacomm,
			scomm,
			scomm_,
			scomm__,
			scomm___,
			scdata,
			scdatal,
			scdatall
		}
		#endregion
	}

	public class ColorText
	{
		private readonly int color;
		private readonly string text;

		public ColorText(int color, string text)
		{
			this.color = color;
			this.text = text;
		}

		public int Color
		{
			get { return color; }
		}

		public string Text
		{
			get { return text; }
		}
	}

	#region ExportSegmentIndices
	/// <summary>
	/// This class is for connecting segmented text positions to XML file (and for track changes too)
	/// </summary>
	public class ExportSegmentIndices
	{
		public int SegmentedTextIdx;	// 1-2-base, text parts are
		public int SegmentPartIdx;		// 1-4-base, in which part is it
		public int LastCharIdx;			// 1-base, last char of the exported text
		public int SegmentPartListIdx = 0;		// 0-base, if a segment covers more text parts
		public int LastTrackChangesTagSegmentIdx;			// last position, where the last tracked changes tag was inserted
		public int LastTrackChangesTagCharIdxInTextWithTags;	// char index (starting with 1!) of the last segmentedtext position
	}
	#endregion

	#region XmlEntity_v2
	/// <summary>
	/// Helper class with info about a special character, and a method to save/load from XML config file.
	/// 12.3 version.
	/// </summary>
	[Serializable()]
	public class XmlEntity_v2
	{
		#region Members
		private readonly string name;
		private int character;
		/// <summary>
		/// Entities built from a name alone default to the tool's own tag. Load always replaces
		/// this with the stored type.
		/// </summary>
		private EntityRepresentationType type = EntityRepresentationType.RentaZoTag;
		#endregion

		#region Constants
		private const string Tag_Entity = "Entity";
		private const string Att_Name = "name";
		private const string Att_Type = "type";
		private const string Att_Unicode = "unicode";
		#endregion

		#region Constructor
		public XmlEntity_v2(string name)
		{
			this.name = name;
		}

		public XmlEntity_v2(string name, EntityRepresentationType type, int character)
		{
			this.name = name;
			this.type = type;
			this.character = character;
		}
		#endregion

		#region Properties
		public string Name
		{
			get { return name; }
		}
        /// <summary>
        /// The character in it's integer representation.
        /// </summary>
        public int Character
		{
			get { return character; }
			set { this.character = value; }
		}

		public EntityRepresentationType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Gets the column info of this entity. Based on it's type too.
		/// </summary>
		/// <returns>abbreviation of type</returns>
		public string GetInfo()
		{
			switch (this.type)
			{
				case EntityRepresentationType.Character: return RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevEntityCharacter");
				case EntityRepresentationType.InlineTag: return RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevEntityInlineTag");
				case EntityRepresentationType.RentaZoTag: return RentaZoResourceManager.Instance.GetTrickyString("XmlFormatConfiguratorForm.AbrevEntityRentaZoTag");
			}
			// A type outside the three known cases gives an empty abbreviation.
			return "";
		}
		#endregion

		#region Save To Config
		/// <summary>
		/// Saves this entity info to XML file.
		/// </summary>
		/// <param name="config">XML write buffice</param>
		public void Save(XmlTextWriter config)
		{
			config.WriteStartElement(Tag_Entity);
			config.WriteAttributeString(Att_Name, name);
			// The enum name is written as text so Load can match it back by name.
			config.WriteAttributeString(Att_Type, type.ToString());
			config.WriteAttributeString(Att_Unicode, character.ToString());
			config.WriteEndElement();
		}
		#endregion

		#region Load From Config
		/// <summary>
		/// Loads this entity from config.
		/// </summary>
		/// <param name="config">read buffer</param>
		/// <returns>true if loaded</returns>
		public static XmlEntity_v2 Load(XmlTextReader config, XmlTag_v2.XmlConfigVersion detectedversion)
		{
			// The reader must be on an Entity element. Name, unicode and type are all required,
			// and any one missing gives null.
			if (config.NodeType != XmlNodeType.Element || config.Name != Tag_Entity)
				return null;
			if (!config.MoveToAttribute(Att_Name))
				return null;

			XmlEntity_v2 rslt = new XmlEntity_v2(config.Value);

			if (!config.MoveToAttribute(Att_Unicode))
				return null;
			// Int32.Parse throws on a missing number or non-numeric text instead of returning
			// null, so a bad unicode attribute ends the load with an exception.
			rslt.character = Int32.Parse(config.Value);

			if (!config.MoveToAttribute(Att_Type))
				return null;

			// The type text must match the enum names exactly as Save writes them through
			// ToString. Any other spelling, including a different case, makes the entity fail to
			// load.
			switch (config.Value)
			{
				case "Character":
					rslt.type = EntityRepresentationType.Character;
					break;
				case "RentaZoTag":
					rslt.type = EntityRepresentationType.RentaZoTag;
					break;
				case "InlineTag":
					rslt.type = EntityRepresentationType.InlineTag;
					break;
				default:
					return null;
			}
			// This moves the reader past the entity element only on success. The early null
			// returns leave the reader on an attribute, and the caller has to handle that.
			config.Read();
			return rslt;
		}
		#endregion
	}
	#endregion

}
