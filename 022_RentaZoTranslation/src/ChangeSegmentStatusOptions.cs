/*
 * Holds the choices for a segment status change: whether all rows are in scope, six status flags
 * and a numeric new translation state. CreateDefault gives the starting values, and
 * OptionsFilePath names the preferences file for these options in the user's application data
 * folder.
 */
using System;
using System.IO;

namespace RentaZo.Translation
{
	public class ChangeSegmentStatusOptions
	{
		private bool allRowsInScope;
		private bool confirmed;
		private bool reviewer1Confirmed;
		private bool proofread;
		private bool edited;
		private bool preTranslated;
		private ushort newTranslationState;
		
		public ChangeSegmentStatusOptions()
		{
		}

		public bool AllRowsInScope
		{
			get
			{
				return this.allRowsInScope;
			}
			set
			{
				this.allRowsInScope = value;
			}
		}

		public bool Confirmed
		{
			get
			{
				return this.confirmed;
			}
			set
			{
				this.confirmed = value;
			}
		}

		public bool Proofread
		{
			get
			{
				return this.proofread;
			}
			set
			{
				this.proofread = value;
			}
		}
		
		public bool Reviewer1Confirmed
		{
			get
			{
				return this.reviewer1Confirmed;
			}
			set
			{
				this.reviewer1Confirmed = value;
			}
		}

		public bool Edited
		{
			get
			{
				return this.edited;
			}
			set
			{
				this.edited = value;
			}
		}

		public bool PreTranslated
		{
			get
			{
				return this.preTranslated;
			}
			set
			{
				this.preTranslated = value;
			}
		}

		public ushort NewTranslationState
		{
			get
			{
				return this.newTranslationState;
			}
			set
			{
				this.newTranslationState = value;
			}
		}

		/// <summary>
		/// Only allRowsInScope is set to true; every status flag keeps its default of false, and
		/// newTranslationState is set to 0, its field default.
		/// </summary>
		public static ChangeSegmentStatusOptions CreateDefault()
		{
			ChangeSegmentStatusOptions ret = new ChangeSegmentStatusOptions();
			ret.allRowsInScope = true;
			ret.newTranslationState = 0;

			return ret;
		}

		/// <summary>
		/// Resolves to ApplicationData\ClientAppDirName\Preferences-segmentstatus.xml and is
		/// recomputed on each read, so it follows the current user's folder.
		/// </summary>
		public static string OptionsFilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(Common.AppDefines.ClientAppDirName, "Preferences-segmentstatus.xml"));
			}
		}
	}
}
