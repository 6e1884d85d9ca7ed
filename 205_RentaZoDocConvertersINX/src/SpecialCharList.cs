  /*
   * Holds the rules for special Unicode characters in INX text. Each CharAction pairs a character
   * value with a name and one of three actions: ignore, inline tag or segment break.
   * GetReplacementForChar gives the markup to emit for a character, and GetCharvalueForXmlTag
   * turns that markup back into the character. The list is saved to and loaded from the converter
   * configuration XML, where only name and action are stored. Loading rebuilds each entry from the
   * default list by name, so only characters in GetDefaultCharActions can be restored.
   */
  using System;
using System.Collections.Generic;
using System.Xml;

using RentaZo.Common;


namespace RentaZo.DocConverters.INX
{
	[Serializable]
	public class SpecialCharList
	{
		private List<CharAction> chars;

		/// <summary>
		/// Same code point as the ParagraphSeparator default entry (0x2029 = 8233).
		/// </summary>
		public const char ParagraphBreak = (char)0x2029;   //we need it globally!

		//just for save/load
		private const string Tag_CharActions = "CharActions";

		public SpecialCharList()
		{
			chars = GetDefaultCharActions();
		}
		public void LoadFromList( List<CharAction> chars )
		{
			// Copies each entry so this list and the caller's list do not share CharAction
			// objects, whose Action is settable.
			this.chars = CopyCharActions( chars );
		}
		public List<CharAction> CloneCharActions()
		{
			return CopyCharActions( chars );
		}
		private static List<CharAction> CopyCharActions( List<CharAction> source )
		{
			List<CharAction> res = new List<CharAction>();
			foreach ( CharAction ca in source )
				res.Add( new CharAction( ca.Name, ca.Action, ca.UniVal ) );
			return res;
		}
		/// <summary>
		/// Linear scan in which the first matching entry wins. Null means the character has no
		/// entry, which differs from the empty string returned for ignore. With the defaults,
		/// U+2028 gives "&lt;LineSeparator/&gt;" and U+2029 gives a SegBreakSpecialChar tag with
		/// val="8233", because UniVal is an int written in decimal.
		/// </summary>
		public String GetReplacementForChar( char c )
		{
			foreach ( CharAction act in chars )
			{
				if ( act.UniVal == c )
				{
					switch ( act.Action )
					{
						case SpclCharActions.ignore:
							return "";
						case SpclCharActions.itag:
							return "<"+act.Name+"/>";
						case SpclCharActions.segbreak:
							return "<SegBreakSpecialChar val=\""+act.UniVal+"\"/>";
					}
				}			
			}
			return null;
		}
		/// <summary>
		/// Inverse of GetReplacementForChar. A SegBreakSpecialChar tag yields the character whose
		/// decimal code is in val, so 8233 gives back U+2029. Any other tag name is looked up in
		/// the default list, not in an instance's list, and null is returned when it is not there.
		/// </summary>
		public static String GetCharvalueForXmlTag( XmlTextReader xml )
		{
			if ( xml.Name == "SegBreakSpecialChar" )
			{
				xml.MoveToAttribute( "val" );
				return ((char)int.Parse( xml.Value )).ToString();
			}

			List<CharAction> cas = GetDefaultCharActions();
			foreach ( CharAction act in cas )
			{
				if ( act.Name == xml.Name )
					return ((char)act.UniVal).ToString();
			}
			return null;
		}

		public static String GetActionString( SpecialCharList.SpclCharActions a)
		{
			switch ( a )
			{
				case SpclCharActions.ignore:
					return RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.Ignore" );
				case SpclCharActions.itag:
					return RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.ITag" );
				case SpclCharActions.segbreak:
					return RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.Segbreak" );
				default:
					throw new Exception( "Unhandled SpclCharAction!" );
			}
		}
		/// <summary>
		/// Inverse of GetActionString: compares against the ignore, itag and segbreak resource
		/// strings in that order, and throws for any other text.
		/// </summary>
		public static SpclCharActions GetStringAction( String s )
		{
			String ign = RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.Ignore" );
			String iti = RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.ITag" );
			String seg = RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.Segbreak" );

			if ( s == ign )
				return SpclCharActions.ignore;
			if ( s == iti )
				return SpclCharActions.itag;
			if ( s == seg )
				return SpclCharActions.segbreak;

			throw new Exception( "Unknows localiyed string!" );

		}
		/// <summary>
		/// List order matches the enum order, so an index into this list equals the numeric
		/// SpclCharActions value.
		/// </summary>
		public static List<String> GetPossibleActionStrings()
		{
			 List<String> res = new List<string>();
			res.Add( RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.Ignore" ) );
			res.Add( RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.ITag" ) );
			res.Add( RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler.Segbreak" ) );

			return res;
		}
		/// <summary>
		/// Builds fresh objects on each call, so CharAction.Load can change one without affecting
		/// later calls.
		/// </summary>
		public static List<CharAction> GetDefaultCharActions()
		{
			List<CharAction> cas = new List<CharAction>();
			cas.Add( new CharAction( "LineSeparator", SpclCharActions.itag, 8232 ) );
			cas.Add( new CharAction( "ParagraphSeparator", SpclCharActions.segbreak, 8233 ) );

			return cas;
		}

	    public enum SpclCharActions{ignore, itag, segbreak}

		#region Save/Load

		/// <summary>
		/// WriteFullEndElement writes a separate closing tag even when there are no entries, and
		/// Load's loop stops on that node.
		/// </summary>
		internal void Save( XmlTextWriter config )
		{
			config.WriteStartElement( Tag_CharActions );

			foreach ( CharAction ca in chars )
				ca.Save( config );

			config.WriteFullEndElement();
		}

		internal static SpecialCharList Load( XmlTextReader config, InxConverterConfiguration.InxConfigurationVersions detectedversion)
		{

			// Returns null when the section is absent; the Read then steps from the start tag to
			// the first child.
			if ( !config.ReadToFollowing( Tag_CharActions ) )
				return null;
			config.Read();

			SpecialCharList result = new SpecialCharList();
			result.chars.Clear();

			// Each CharAction.Load call consumes one child, and any invalid child makes the whole
			// load return null. The final Read steps past the closing tag.
			while ( config.Name != Tag_CharActions )
			{
				CharAction ca = CharAction.Load( config, detectedversion );
				if ( ca == null )
					return null;
				result.chars.Add( ca );
			}

			config.Read();
			return result;
		}
		#endregion
	}

	[Serializable]
	public class CharAction
	{
		private string charname;
		private SpecialCharList.SpclCharActions action;
		private int unival;

		private const string Tag_CharAction = "CharAction";
		private const string Att_CharName = "charname";
		private const string Att_Action = "action";

		public CharAction() : this("", SpecialCharList.SpclCharActions.ignore, 0)
		{
		}
		public CharAction( String name, SpecialCharList.SpclCharActions action, int unival )
		{
			charname = name;
			this.action = action;
			this.unival = unival;
		}
		public string Name
		{
			get { return charname; }
		}
		public string LocalizedName
		{
			get 
			{ 
				return RentaZoResourceManager.Instance.GetString( "INXConverter.SpecialCharHandler."+charname ); 
			}
		}
		public int UniVal
		{
			get { return unival; }
		}
		public SpecialCharList.SpclCharActions Action
		{
			get { return action; }
			set { action = value; }
		}
		/// <summary>
		/// Stores only name and action; Load takes the character value from the default entry with
		/// the same name.
		/// </summary>
		internal void Save( XmlTextWriter config )
		{
			config.WriteStartElement( Tag_CharAction );

			config.WriteAttributeString( Att_CharName, charname );
			config.WriteAttributeString( Att_Action, action.ToString() );

			config.WriteEndElement();
		}

		/// <summary>
		/// Returns null if the node is not a CharAction element, if an attribute is missing, if the
		/// action text is not one of the three enum names that Save writes, or if the name matches
		/// no default entry. On success it returns that default entry with the saved action
		/// applied.
		/// </summary>
		internal static CharAction Load( XmlTextReader config, InxConverterConfiguration.InxConfigurationVersions detectedversion )
		{
			if ( config.Name != Tag_CharAction )
				return null;

			if ( !config.MoveToAttribute( Att_CharName ) )
				return null;
			string name = config.Value;

			if ( !config.MoveToAttribute( Att_Action ) )
				return null;
			SpecialCharList.SpclCharActions action = SpecialCharList.SpclCharActions.ignore;
			switch ( config.Value )
			{
				case "ignore":
					action = SpecialCharList.SpclCharActions.ignore; 
					break;
				case "itag":
					action = SpecialCharList.SpclCharActions.itag;  
					break;
				case "segbreak":
					action = SpecialCharList.SpclCharActions.segbreak;
					break;
				default: return null;
			}
			// Moves from the attribute to the next node, which SpecialCharList.Load checks next.
			config.Read();

			List<CharAction> defaultchars = SpecialCharList.GetDefaultCharActions();

			foreach ( CharAction ca in defaultchars )
			{
				if ( ca.charname == name )
				{
					ca.action = action;
					return ca;
				}
			}

			return null;
		}
	}
}
