/*
 * Wraps one project's admin info block as a row of the project-management grid, with each public
 * property producing the text or icon for one column. The column index constants, GetColumnName
 * and GetColumnIndex tie those properties to grid positions by property name. AdaptGridViewColumns
 * must run after the grid has its columns: it sizes and labels them by index, turns sorting over
 * to the caller and hooks a cell-formatting handler that builds per-cell tooltips from the bound
 * record. dgv_ColorLines sets bold font and colours per row for a pre-paint event, and
 * ProjectDisplayedRecordComparer orders records for one sort column and direction, falling back to
 * name order on ties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;

using Bridarix.Utils;

namespace RentaZo.Project.ManageProjects
{
	/// <summary>
	/// Properties compute each value from the wrapped block on every read rather than caching it.
	/// </summary>
	public class ProjectDislayedRecord
	{
		/// <summary>
		/// Column positions in the grid: AdaptGridViewColumns indexes dgv.Columns by these values
		/// and the tooltip handler tests e.ColumnIndex against them, so they must match the order
		/// in which the grid's columns are created.
		/// </summary>
		public const int StatusColumnIdx = 0;
		public const int NameColumnIdx = 1;
		public const int SegmentNumberColumnIdx = 2;
		public const int ProgressColumnIdx = 3;
		public const int LocationColumnIdx = 4;
		public const int PathUrlColumnIdx = 5;
		public const int CreationDateColumnIdx = 6;
		public const int DeadlineColumnIdx = 7;
		public const int LastAccessedColumnIdx = 8;
		public const int LanguagesColumnIdx = 9;
		public const int DescriptionColumnIdx = 10;
		
		/// <summary>
		/// Set only in the constructor; GetInfo hands it to the tooltip, colouring and sorting code
		/// to reach fields that no column property exposes.
		/// </summary>
		protected ProjectAdminInfoBlock info;
		protected ProjectDisplayedLTRecord infoLT = null; // local/online handoff counterpart project (only with true handoff state)

		/// <summary>
		/// Looked up once when the type is initialised, so the text keeps the culture that was
		/// active at that moment for the rest of the process.
		/// </summary>
		static readonly string lastAccessTimeNeverString =
			RentaZoResourceManager.Instance.GetString("ManageProjectsControl.SpecialValues.LastAccessTimeNever");

		/// <summary>
		/// myInfo must be non-null because every property dereferences it; leaving myInfoLT null
		/// makes LocationImage fall through to the icons chosen by project type.
		/// </summary>
		public ProjectDislayedRecord( ProjectAdminInfoBlock myInfo, ProjectDisplayedLTRecord myInfoLT = null)
		{
			info = myInfo;
			infoLT = myInfoLT;
		}

		public Image StatusImage
		{
			get
			{
				// Remote projects take their flag from the server status code 0, 1 or 2, and any
				// other code throws from the getter.
				if( info.CoreInfo.Type == ProjectType.Remote )
				{
					switch( info.RemoteProjectInfo.ProjectStatus )
					{
					case 0: return ImageProviderProxy.GetImage( ImageName.FlagFinishedRed );
					case 1: return ImageProviderProxy.GetImage( ImageName.FlagFinishedGreen );
					case 2: return ImageProviderProxy.GetImage( ImageName.FlagFinishedBlue );
					default: throw new ArgumentOutOfRangeException(); // can't happen
					}
				}
				else
				{
					// Local percentages decide the flag, with completed proofreading winning over
					// completed confirmation: confirmed 100 and proofread 80 gives green, both at
					// 100 gives blue, and confirmed below 100 gives red. A value of -1 never
					// counts as complete.
					if ( info.ProofreadPercent == 100 )
						return ImageProviderProxy.GetImage( ImageName.FlagFinishedBlue );
					else if ( info.ConfirmedPercent == 100 )
						return ImageProviderProxy.GetImage( ImageName.FlagFinishedGreen );
					else
						return ImageProviderProxy.GetImage( ImageName.FlagFinishedRed );
				}
			}
		}

		public string Name
		{
			get
			{
				return info.CoreInfo.Name;
			}
		}

		public int SegmentNumber
		{
			get
			{
				return info.TotalNumberOfSegments;
			}
		}

		public string Progress
		{
			get
			{
				// A -1 in either percentage means progress is unknown and gives n/a; otherwise the
				// cast drops any fraction, so 99.7 confirmed and 40.2 proofread shows as 99%/40%.
				if ( info.ConfirmedPercent == -1 ||  info.ProofreadPercent == -1 ) 
					return "n/a";
				else
					return string.Format( "{0}%/{1}%",
						              ( int )info.ConfirmedPercent, ( int )info.ProofreadPercent );
			}
		}

		public Image LocationImage
		{
			get
			{
				// A handoff counterpart overrides the project type completely: its kind picks one
				// of three LT icons, and any other kind gets the no-counterpart icon.
				if (infoLT != null)
				{
					switch (infoLT.Type)
					{
						case ProjectDisplayedLTRecord.LTProjectType.ForeignCounterpart:
							return ImageProviderProxy.GetImage(ImageName.ProjectLTRemoteRemote);
						case ProjectDisplayedLTRecord.LTProjectType.LocalCounterpart:
							return ImageProviderProxy.GetImage(ImageName.ProjectLTLocalLocal);
						case ProjectDisplayedLTRecord.LTProjectType.OnlineCounterpart:
							return ImageProviderProxy.GetImage(ImageName.ProjectLTRemoteLocal);
						default:
							return ImageProviderProxy.GetImage(ImageName.ProjectLTNoCounterpart);
					}
				}

				// Without a counterpart the icon follows the project type, and any type not tested
				// here gets the LT raw icon.
				if( info.CoreInfo.Type == ProjectType.Local )
					return ImageProviderProxy.GetImage( ImageName.ProjectLocal );
				else if( info.CoreInfo.Type == ProjectType.Remote )
				{					
					// A closed remote project shows the closed icon whatever its flags; otherwise
					// content-connected and template-based pick one of four icons, with both set
					// giving the combined one.
					if( info.RemoteProjectInfo.TimeClosed != null )
						return ImageProviderProxy.GetImage( ImageName.ProjectRemoteClosed );

					if( info.RemoteProjectInfo.IsContentConnected && info.TemplateBased )
						return ImageProviderProxy.GetImage( ImageName.ProjectRemoteTemplateCC );
					else if( info.RemoteProjectInfo.IsContentConnected )
							return ImageProviderProxy.GetImage( ImageName.ProjectRemoteCC );
					else if( info.TemplateBased )
						return ImageProviderProxy.GetImage( ImageName.ProjectRemoteTemplate );
					else
						return ImageProviderProxy.GetImage( ImageName.ProjectRemote );
				}
				else if( info.CoreInfo.Type == ProjectType.ServerHandoff )
					return ImageProviderProxy.GetImage( ImageName.ServerHandoffProject );
				else if( info.CoreInfo.Type == ProjectType.Handoff )
				{
					// A missing LocalCopyInfo is treated the same as a server-document project.
					if( info.LocalCopyInfo == null || info.LocalCopyInfo.ServerDocumentProject )
						return ImageProviderProxy.GetImage( ImageName.LocalCopyLiveDocs );
					else
						return ImageProviderProxy.GetImage( ImageName.LocalCopyDesktopDocs );
				}
				else if( info.CoreInfo.Type == ProjectType.Raw )
				{
					return ImageProviderProxy.GetImage( ImageName.ProjectRaw );
				}
				else
					return ImageProviderProxy.GetImage( ImageName.ProjectLTRaw );
			}
		}

		public string PathURL
		{
			get
			{
				String res = null;

				// Remote projects show their server URL and all others their folder path; a null
				// from either becomes an empty string, so the comparer can call CompareTo on it
				// and the tooltip handler can cast it without null checks.
				if( info.CoreInfo.Type == ProjectType.Remote )
					res = info.CoreInfo.ServerURL;
				else
					res = info.ProjectFolderFullPath;	

				if(res == null) res = "";

				return res;
			}
		}

		public string CreationDate
		{
			get
			{
				// Short date in the current culture; the tooltip handler shows the full date and
				// time.
				return info.CoreInfo.CreationDate.ToShortDateString();
			}
		}

		public string Deadline
		{
			get
			{
				// A deadline shows only when it is set and at least one whole day away from the
				// local date used for a null server deadline, so a deadline three hours from that
				// date still shows the no-deadline text.
				if( !info.Deadline.IsMinTimeStamp )
				{
					DateTime dlLocal = info.Deadline.AsLocalDateTime();
					if ( Math.Abs( dlLocal.Subtract(ServerProjectTranslationDocInfo2.LocalDeadlineForNullServerDeadline).TotalDays) >= 1 )
						return info.Deadline.AsLocalDateTime().ToShortDateString();
				}

				return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.SpecialValues.NoDeadline");
			}
		}

		public string LastAccessed
		{
			get
			{
				// A minimum timestamp shows the cached never text instead of a date.
				if( info.LastAccess.IsMinTimeStamp )
					return lastAccessTimeNeverString;
				else
					return info.LastAccess.AsLocalDateTime().ToShortDateString();
			}
		}

		/// <summary>
		/// Same rule as LastAccessed but with date and time; the tooltip handler uses it for the
		/// last-access column.
		/// </summary>
		public string LastAccessedWithTime()
		{
			if( info.LastAccess.IsMinTimeStamp )
				return lastAccessTimeNeverString;
			else
				return info.LastAccess.AsLocalDateTime().ToString();
		}

		public string Languages
		{
			get
			{
				// Builds "source; target1, target2": a semicolon comes before the first target and
				// a comma before each later one, and with no targets only the source name appears.
				StringBuilder langs = new StringBuilder();

				//already only from gui, shouldn't throw.
				langs.Append( new Language( info.CoreInfo.SourceLangCode ).DisplayName );

				bool firstTargetLangCode = true;
				foreach ( string tlc in info.CoreInfo.TargetLangCodes )
				{
					if ( firstTargetLangCode )
					{
						langs.Append( "; " );
						firstTargetLangCode = false;
					}
					else
						langs.Append( ", " );

					// Targets use GetLongName while the source uses DisplayName, so the two parts
					// of the text can come from different name forms.
					langs.Append( Language.GetLongName( tlc ) );
				}

				return langs.ToString();
			}
		}

		public string Description
		{
			get
			{
				// Null becomes empty so that the comparer can call ToLower on any description.
				if (info.CoreInfo.Description == null)
					return "";

				return info.CoreInfo.Description;
			}
		}

		/// <summary>
		/// Used by the tooltip handler, the row colouring and the comparer to read fields that no
		/// column property exposes.
		/// </summary>
		public ProjectAdminInfoBlock GetInfo()
		{
			return info;
		}

		public ProjectDisplayedLTRecord GetInfoLT()
		{
			return infoLT;
		}

		// Static helpers

		public static string GetColumnName(int columnIndex)
		{
			// Maps a column index to the name of the property shown in that column, spelled
			// exactly as the property of this class; any other index returns null.
			switch (columnIndex)
			{
				case StatusColumnIdx: return "StatusImage";
				case NameColumnIdx: return "Name";
				case SegmentNumberColumnIdx: return "SegmentNumber";
				case ProgressColumnIdx: return "Progress";
				case LocationColumnIdx: return "LocationImage";
				case PathUrlColumnIdx: return "PathURL";
				case CreationDateColumnIdx: return "CreationDate";
				case DeadlineColumnIdx: return "Deadline";
				case LastAccessedColumnIdx: return "LastAccessed";
				case LanguagesColumnIdx: return "Languages";
                case DescriptionColumnIdx: return "Description";
			}

			return null;
		}

		public static int GetColumnIndex(string columnName)
		{
			// Inverse of GetColumnName; an unknown or null name returns -1, which the comparer
			// also uses to mean no sort column.
			switch (columnName)
			{
				case "StatusImage": return StatusColumnIdx;
				case "Name": return NameColumnIdx;
				case "SegmentNumber": return SegmentNumberColumnIdx;
				case "Progress": return ProgressColumnIdx;
				case "LocationImage": return LocationColumnIdx;
				case "PathURL": return PathUrlColumnIdx;
				case "CreationDate": return CreationDateColumnIdx;
				case "Deadline": return DeadlineColumnIdx;
				case "LastAccessed": return LastAccessedColumnIdx;
				case "Languages": return LanguagesColumnIdx;
				case "Description": return DescriptionColumnIdx;
			}

			return -1;
		}

		public static void AdaptGridViewColumns( DataGridView dgv )
		{
			// Both icon columns get a fixed, non-resizable 26 pixels; the fill columns share the
			// remaining width in proportion to FillWeight, so Name at 90 is three times as wide as
			// Creation date at 30.
			int lastColWidth = 26;	// same width like for icons in other gridview
			// The grid must already hold all eleven columns in the order of the index constants,
			// or these indexers throw.
			dgv.Columns[StatusColumnIdx].Width = lastColWidth;
			dgv.Columns[StatusColumnIdx].Resizable = DataGridViewTriState.False; 
			dgv.Columns[StatusColumnIdx].HeaderText = "";
			dgv.Columns[StatusColumnIdx].ToolTipText = RentaZoResourceManager.Instance.GetString( "ManageProjectsControl.HeaderToolTip.Status" );

			dgv.Columns[NameColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[NameColumnIdx].FillWeight = 90;
			dgv.Columns[NameColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.Name");

			dgv.Columns[SegmentNumberColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[SegmentNumberColumnIdx].FillWeight = 20;
			// The header shows only #, and the localized full name goes to the header tooltip.
			dgv.Columns[SegmentNumberColumnIdx].HeaderText = "#";
			dgv.Columns[SegmentNumberColumnIdx].ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.SegmentNumber");

			dgv.Columns[ProgressColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[ProgressColumnIdx].FillWeight = 40;
			dgv.Columns[ProgressColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.Progress");

			dgv.Columns[LocationColumnIdx].Width = lastColWidth;
			dgv.Columns[LocationColumnIdx].Resizable = DataGridViewTriState.False; 
			dgv.Columns[LocationColumnIdx].HeaderText = "";

			dgv.Columns[PathUrlColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[PathUrlColumnIdx].FillWeight = 55;
			dgv.Columns[PathUrlColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.PathURL");

			dgv.Columns[CreationDateColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[CreationDateColumnIdx].FillWeight = 30;
			dgv.Columns[CreationDateColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.CreationDate");

			dgv.Columns[DeadlineColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[DeadlineColumnIdx].FillWeight = 30;
			dgv.Columns[DeadlineColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.Deadline");

			dgv.Columns[LastAccessedColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[LastAccessedColumnIdx].FillWeight = 30;
			dgv.Columns[LastAccessedColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.LastAccessTime");

			dgv.Columns[LanguagesColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgv.Columns[LanguagesColumnIdx].FillWeight = 60;
			dgv.Columns[LanguagesColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.Languages");

            dgv.Columns[DescriptionColumnIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgv.Columns[DescriptionColumnIdx].FillWeight = 135;
			dgv.Columns[DescriptionColumnIdx].HeaderText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.HeaderText.Description");
            dgv.Columns[DescriptionColumnIdx].Visible = false;
		
			// Programmatic mode stops the grid from sorting on header clicks by itself, so the
			// owning control has to sort, for example with ProjectDisplayedRecordComparer, and set
			// the sort glyph.
			for( int i = 0; i < dgv.ColumnCount; i++ )
				dgv.Columns[ i ].SortMode = DataGridViewColumnSortMode.Programmatic;		

			// Each call adds another subscription, so calling this twice on one grid runs the
			// tooltip handler twice for every formatted cell.
			dgv.CellFormatting += new DataGridViewCellFormattingEventHandler( dataGridView_Tooltips );
		}

		private static void dataGridView_Tooltips( object sender, DataGridViewCellFormattingEventArgs e )
		{
			DataGridView dgv = sender as DataGridView; //Guaranteed by type of eventhandler
			// Negative indexes and indexes beyond the current row or column count are ignored.
			if( e.RowIndex < 0 || dgv.RowCount <= e.RowIndex )
				return;
			if( e.ColumnIndex < 0 || dgv.ColumnCount <= e.ColumnIndex )
				return;

			// evil, but necessary (DevExpress weirdness!)
			DataGridViewRow dgvr = null;
			DataGridViewCell dgvc = null;
			// If reaching the row or cell throws, the handler returns without setting a tooltip.
			try {
				dgvr = dgv.Rows[ e.RowIndex ];
				dgvc = dgvr.Cells[ e.ColumnIndex ];
			} catch {
				return;
			}

			// The row must be bound to a ProjectDislayedRecord; its info block feeds the progress,
			// date and language tooltips.
			ProjectDislayedRecord pdr = dgvr.DataBoundItem as ProjectDislayedRecord;
			ProjectAdminInfoBlock info = pdr.GetInfo();

			// Status and location tooltips depend on which icon the cell holds. Value is typed
			// object, so == compares references, and a match relies on GetImage returning the same
			// Image instance for a name each time.
			if( e.ColumnIndex == 0 ) // StatusColumnIdx
			{
				if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.FlagFinishedBlue ) ) 
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Status10");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.FlagFinishedGreen ) ) 
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Status20");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.FlagFinishedRed ) ) 
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Status30");
				return;
			}

			if( e.ColumnIndex == NameColumnIdx )
				dgvc.ToolTipText = (String)dgvc.Value; // maybe redundant

			// 2 is Segment number
			if( e.ColumnIndex == SegmentNumberColumnIdx )
				dgvc.ToolTipText = string.Format( RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.SegmentNumber"), 
					dgvc.Value.ToString() );

			// 10 is the Description column
			if( e.ColumnIndex == DescriptionColumnIdx )
				dgvc.ToolTipText = (String)dgvc.Value; // maybe redundant

			// this is the Progress Idx
			if( e.ColumnIndex == ProgressColumnIdx )
			{
				String progressString = "n/a";
				// Unlike the cell text, the tooltip also includes the first reviewer's confirmed
				// percentage; the resource string gets confirmed, reviewer-1 confirmed and
				// proofread as arguments 0, 1 and 2.
				if ( info.ConfirmedPercent != -1 && info.ProofreadPercent != -1 )
				{
					progressString = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Progress");
					progressString = string.Format( progressString,
					                               (int) info.ConfirmedPercent,
					                               (int) info.Reviewer1ConfirmedPercent,
												   (int) info.ProofreadPercent );
				}
				dgvc.ToolTipText = progressString;
			}

			// 4 is Location Idx
			if( e.ColumnIndex == LocationColumnIdx )
			{
				// Covers the local, raw, server handoff, both local-copy, four remote and four LT
				// icons, and the raw icon gets the handoff text; the closed-remote and LT raw
				// icons match no branch here and get no tooltip from this handler.
				if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectLocal ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectRaw ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.HandoffProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ServerHandoffProject ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.ServerHandoffProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.LocalCopyLiveDocs ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalCopyLiveDocs");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.LocalCopyDesktopDocs ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalCopyDesktopDocs");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectRemote ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectRemoteCC ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteCCProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectRemoteTemplate ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteTemplateProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectRemoteTemplateCC ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteCCTemplateProject");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectLTRemoteRemote ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LTForeignCopy");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectLTLocalLocal ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LTLocalCopy");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectLTRemoteLocal ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LTOnlineCopy");
				else if ( dgvc.Value == ImageProviderProxy.GetImage( ImageName.ProjectLTNoCounterpart ) )
					dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LTOnly");
				return;
			}

			if( e.ColumnIndex == PathUrlColumnIdx ) //5 is location URL
				dgvc.ToolTipText = (String)dgvc.Value;

			// 6, 7 and 8 are times
			if ( e.ColumnIndex == CreationDateColumnIdx || 
				 e.ColumnIndex == LastAccessedColumnIdx || 
				 e.ColumnIndex == DeadlineColumnIdx)
			{
				if( e.ColumnIndex == CreationDateColumnIdx )
				{
					String creationTemplate = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Created");
					// Uses the full date and time from CreationDate.ToString, while the cell shows
					// only the date.
					dgvc.ToolTipText = string.Format( creationTemplate, info.CoreInfo.CreationDate.ToString() );
				}

				if( e.ColumnIndex == LastAccessedColumnIdx )
				{
					dgvc.ToolTipText = pdr.LastAccessedWithTime();
				}

				if( e.ColumnIndex == DeadlineColumnIdx )
				{
					// Same no-deadline test as the Deadline property: an unset deadline, or one
					// within a day of the null-deadline date, gives the not-available text.
					if( info.Deadline.IsMinTimeStamp || Math.Abs( info.Deadline.AsLocalDateTime().Subtract(ServerProjectTranslationDocInfo2.LocalDeadlineForNullServerDeadline).TotalDays) < 1 )
						dgvc.ToolTipText = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.DeadlineNA");
					else
					{
						String deadlineTemplate = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Deadline");
						dgvc.ToolTipText = string.Format( deadlineTemplate, info.Deadline.AsLocalDateTime().ToString() );
					}
				}
			}

			// 9 is languages
			if( e.ColumnIndex == LanguagesColumnIdx )
			{
				String langsTemplate = RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.Languages");
				String all = "";
				// Targets here use Language.ToString instead of GetLongName and are joined with
				// commas, with no separator after the last one; an empty array gives an empty
				// list. The resource string gets the source display name as argument 0 and the
				// list as argument 1.
				for( int i = 0; i != info.CoreInfo.TargetLangCodes.Length; i++ )
				{
					all += new Language( info.CoreInfo.TargetLangCodes[ i ] ).ToString();
					if( i != info.CoreInfo.TargetLangCodes.Length - 1)
						all += ", ";
				}
				langsTemplate = string.Format( langsTemplate,
					new Language( info.CoreInfo.SourceLangCode ).DisplayName,
					all );
				dgvc.ToolTipText = langsTemplate;
			}
		}

		/// <summary>
		/// Created on first use from the default font of the first grid that needs it, then reused
		/// for every bold row in every grid passed to dgv_ColorLines.
		/// </summary>
		static Font boldFont = null;

		public static void dgv_ColorLines( DataGridView dgv, DataGridViewRowPrePaintEventArgs e, string CurrentServerURL )
		{
			// Meant to be called from a row pre-paint handler; rows outside the current range are
			// ignored.
			if( e.RowIndex < 0 || dgv.Rows.Count <= e.RowIndex )
				return;

			// evil, but necessary (DevExpress weirdness!)
			DataGridViewRow dgvr = null;
			try { dgvr = dgv.Rows[ e.RowIndex ]; } catch { return; }

			ProjectDislayedRecord pdr = dgvr.DataBoundItem as ProjectDislayedRecord;
			// A project without remote info is bold when its ID equals the single attached project
			// ID and that ID is not Guid.Empty, so no attachment never bolds a project whose ID is
			// also empty; a remote project is bold when its ID is among the attached server
			// project IDs.
			if ( pdr.GetInfo().RemoteProjectInfo == null )
			{
				if ( ProjectRegisty.AttachedProjectID == pdr.GetInfo().CoreInfo.ID && !Guid.Empty.Equals (ProjectRegisty.AttachedProjectID))
				{
					if (boldFont == null) boldFont = new Font(dgv.DefaultCellStyle.Font, FontStyle.Bold);
					dgvr.DefaultCellStyle.Font = boldFont;
				}
			}
			else
			{
				if (ProjectRegisty.AttachedServerProjectIDs.Contains(pdr.GetInfo().CoreInfo.ID))
				{
					if (boldFont == null) boldFont = new Font(dgv.DefaultCellStyle.Font, FontStyle.Bold);
					dgvr.DefaultCellStyle.Font = boldFont;
				}
			}


			// A wrapped-up project's colour takes precedence over the colour for its type. Other
			// types keep the row's existing background.
			if ( pdr.GetInfo().CoreInfo.ProjectState == ProjectState.WrappedUp )
				dgvr.DefaultCellStyle.BackColor = System.Drawing.Color.LightGreen;
			else switch ( pdr.GetInfo().CoreInfo.Type )
			{
				// An open remote project is set to white and a closed one to light gray.
				case ProjectType.Remote: 
					if ( pdr.GetInfo().RemoteProjectInfo.TimeClosed.HasValue )
						dgvr.DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
					else
						dgvr.DefaultCellStyle.BackColor = System.Drawing.Color.White;
					break;

				case ProjectType.Handoff: 
					dgvr.DefaultCellStyle.BackColor = System.Drawing.Color.LightCyan;
					break;

				default: break; 
			}

			// Red text marks projects that report source synchronisation errors.
			if ( pdr.GetInfo().CoreInfo.HasSourceSynchErrors )
				dgvr.DefaultCellStyle.ForeColor = System.Drawing.Color.Red;

		}

	}

	/// <summary>
	/// Sorts records by the column and direction given at construction; the URL matters only for
	/// the location column, where remote projects on that server sort first.
	/// </summary>
	public class ProjectDisplayedRecordComparer<T> : IComparer<T> where T: ProjectDislayedRecord
	{
		private String currentUrl;
		private System.Windows.Forms.SortOrder sortOrder;
		/// <summary>
		/// -1 means no sort column was set.
		/// </summary>
		int sortColumnIdx = -1;

		public void GetSortParams(ref int ColumnIdx, ref SortOrder so)
		{
			// Callers pass their defaults in by ref, and these are overwritten only when a sort
			// column was set.
			if (sortColumnIdx != -1)
			{
				ColumnIdx = sortColumnIdx;
				so = sortOrder;
			}
		}

		public ProjectDisplayedRecordComparer( String Url, int ColumnIdx, System.Windows.Forms.SortOrder so )
		{
			currentUrl = Url;
			sortColumnIdx = ColumnIdx;
			sortOrder = so;
		}

		/// <summary>
		/// Location rank is the project type's enum value plus one, so a type with value 2 ranks 3.
		/// Rank 0 is kept for remote projects whose PathURL equals the current URL, which puts them
		/// before every other type; a null URL matches nothing because PathURL never returns null.
		/// </summary>
		private int GetLocationValue( T dr )
		{
			ProjectType ptype = dr.GetInfo().CoreInfo.Type;
			int res = (int)ptype+1;
			if ( ptype == ProjectType.Remote && dr.PathURL == this.currentUrl )
				res = 0;

			return res;
		}

		public int Compare( T rec1, T rec2 )
		{
			// This sign is for the sort order, "compare less" must mean
			// something like "sort earlier"
			int sortOrderChanger = 1;
			if ( sortOrder == System.Windows.Forms.SortOrder.Descending )
				sortOrderChanger = -1;

			// Stays 1 when rec1 has no name; otherwise String.CompareTo gives a culture-sensitive
			// name order, already signed for the direction.
			int res = 1;
			if ( rec1.Name != null )
				res = rec1.Name.CompareTo( rec2.Name ) * sortOrderChanger; // ties are always broken by name

			switch( sortColumnIdx )
			{
				// Compares the whole Languages text, so the source language name decides first and
				// target names only break ties.
				case ProjectDislayedRecord.LanguagesColumnIdx:
					int langCmp = rec1.Languages.CompareTo( rec2.Languages ); // good enough
					if ( langCmp == 0 ) return res;
					return sortOrderChanger * langCmp;
				case ProjectDislayedRecord.SegmentNumberColumnIdx:
					// With 120 against 45 segments in descending order this returns -1 * 1 = -1,
					// so 120 sorts first.
					int segCmp = rec1.SegmentNumber.CompareTo( rec2.SegmentNumber );
					if ( segCmp == 0) return res;
					return sortOrderChanger * segCmp;
				case ProjectDislayedRecord.ProgressColumnIdx:
					// Sorts by confirmed percentage first and by proofread only when those are
					// equal; the unknown value -1 sorts below 0 in ascending order.
					int progressCmp = rec1.GetInfo().ConfirmedPercent.CompareTo( rec2.GetInfo().ConfirmedPercent );
					if ( progressCmp == 0 )
						progressCmp = rec1.GetInfo().ProofreadPercent.CompareTo( rec2.GetInfo().ProofreadPercent );
					if ( progressCmp == 0) return res;
					return sortOrderChanger * progressCmp;
				case ProjectDislayedRecord.LastAccessedColumnIdx:
					Bridarix.Utils.TimeStamp t1 = rec1.GetInfo().LastAccess
						, t2 = rec2.GetInfo().LastAccess;

					// Sorting projects by last access uses the creation date for
					// remote projects.
					if ( rec1.GetInfo().CoreInfo.Type == ProjectType.Remote )
						t1 = new TimeStamp( rec1.GetInfo().CoreInfo.CreationDate );
					if ( rec2.GetInfo().CoreInfo.Type == ProjectType.Remote )
						t2 = new TimeStamp( rec2.GetInfo().CoreInfo.CreationDate );

					int cmp = t1.CompareTo( t2 );
					if ( cmp == 0 ) return res;
					return sortOrderChanger * cmp;
				case ProjectDislayedRecord.CreationDateColumnIdx:
					// Compares full date and time, so two projects created on the same day still
					// sort by time before name order is used.
					int comparison = rec1.GetInfo().CoreInfo.CreationDate.CompareTo(
						rec2.GetInfo().CoreInfo.CreationDate );
					if ( comparison == 0 ) return res;
					return sortOrderChanger * comparison;
				case ProjectDislayedRecord.DeadlineColumnIdx:
					// Compares the raw deadlines, so unset deadlines and those near the
					// null-deadline date sort by their values even though they all show as no
					// deadline.
					int deadlineCmp = rec1.GetInfo().Deadline.CompareTo( rec2.GetInfo().Deadline );
					if ( deadlineCmp == 0 ) return res;
					return sortOrderChanger * deadlineCmp;
				case ProjectDislayedRecord.DescriptionColumnIdx:
					// ToLower on both sides makes the comparison ignore case; descriptions that
					// differ only in case fall back to name order.
					if (rec1.Description.ToLower() == rec2.Description.ToLower())
						return res;
					else
						return sortOrderChanger * rec1.Description.ToLower().CompareTo(rec2.Description.ToLower());
				case ProjectDislayedRecord.StatusColumnIdx: // by project type
					// Sorts by the project type's enum value, not by the flag colour shown in the
					// cell.
					int type1 = (int)rec1.GetInfo().CoreInfo.Type;
					int type2 = (int)rec2.GetInfo().CoreInfo.Type;
					if ( type1 == type2 ) return res;
					return sortOrderChanger * type1.CompareTo( type2 );
				case ProjectDislayedRecord.NameColumnIdx:
					// Returns the name comparison directly, since there is no other key to break a
					// tie.
					return sortOrderChanger * rec1.Name.CompareTo( rec2.Name );
				case ProjectDislayedRecord.PathUrlColumnIdx:
					// PathURL is never null, so CompareTo always runs on a real string; equal
					// paths fall back to name order.
					if( rec1.PathURL == rec2.PathURL )
						return res;
					return sortOrderChanger * rec1.PathURL.CompareTo( rec2.PathURL );
				case ProjectDislayedRecord.LocationColumnIdx:
					int loc1 = GetLocationValue( rec1 );
					int loc2 = GetLocationValue( rec2 );
					int locCmp = loc1.CompareTo(loc2);
					if ( locCmp == 0 ) return res;
					return sortOrderChanger * locCmp;
			}

			return -2;
		}

		public bool Equals(T rec1, T rec2)
		{
			// Two records count as equal when they have the same location rank and the same name,
			// and string == compares names ordinally.
			if( GetLocationValue( rec1 ) == GetLocationValue( rec2 ) )
				if( rec1.Name == rec2.Name )
					return true;

			return false;
		}

		public int GetHashCode(T obj)
		{
			return obj.GetHashCode();
		}
	}
}
