/*
 * Holds the settings of a find-and-replace run shown in a listing tab: the replacement text, the
 * original match length, case and formatting flags, and integer-pair lists keyed by Guid. Beyond
 * ResolveErrorWarningDocument it adds only a fixed tab name and a typed accessor for its document
 * control.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.ApplicationFramework;

using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using System.Windows.Forms;
using RentaZo.Alignment;
using RentaZo.Application;
using FindReplaceListingControl = RentaZo.Project.TabDocuments.SegmentInfoListing.FindReplaceListingControl;

namespace RentaZo.Project.Legacy
{
	#region --- FindReplaceListingDocument ---

	public class FindReplaceListingDocument : ResolveErrorWarningDocument
	{
		public FindReplaceListingDocument()
		{
		}


		/// <summary>
		/// The tab name always comes from the resource manager, and the setter discards any
		/// assigned value.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString("FindReplaceListing.Tabname");
			}
			set
			{
			}
		}



		#region --- Attributes ---

		private string replaceExpression;
		private int replaceOriginalLegth;
		private bool replaceMatchCase;
		private bool replaceDontSpoilFormatting;
		/// <summary>
		/// Created once with the instance. The property exposes only a getter, so callers change
		/// the lists in place and cannot replace the dictionary.
		/// </summary>
		private Dictionary<Guid, List<KeyValuePair<int, int>>> replaceOffsets = new Dictionary<Guid, List<KeyValuePair<int, int>>>();

		#endregion // --- Attributes ---



		#region --- Public access ---

		public string ReplaceExpression
		{
			get { return replaceExpression; }
			set { replaceExpression = value; }
		}

		public int ReplaceOriginalLength
		{
			get { return replaceOriginalLegth; }
			set { replaceOriginalLegth = value; }
		}

		public bool ReplaceMatchCase
		{
			get { return replaceMatchCase; }
			set { replaceMatchCase = value; }
		}

		public bool ReplaceDontSpoilFormatting
		{
			get { return replaceDontSpoilFormatting; }
			set { replaceDontSpoilFormatting = value; }
		}

		public Dictionary<Guid, List<KeyValuePair<int, int>>> ReplaceOffsets
		{
			get { return replaceOffsets; }
		}



		/// <summary>
		/// An explicit cast; if documentControl holds another control type, reading this property
		/// throws InvalidCastException.
		/// </summary>
		protected FindReplaceListingControl DocumentControl
		{
			get { return (FindReplaceListingControl)documentControl; }
		}

		#endregion // --- Public access ---
	} //FindReplaceListingDocument

	#endregion // --- FindReplaceListingDocument ---
} //namespace RentaZo.Project
