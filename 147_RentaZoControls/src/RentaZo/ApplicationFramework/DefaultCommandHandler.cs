using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.WPF.BalloonTip;
using RentaZo.Controls.WPF.Configuration.ToggleCase;
using RentaZo.Controls.WPF.KeyboardShortcuts;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Editing;
using RentaZo.Controls.Application;
using Uniscribe;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.Controls.Application.UserSettings;
using InlineTagShowState = RentaZo.Controls.InlineTagShowState;
using Attr = Uniscribe.Attr;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Abstract base class for handling menu/toolbar commands on main windows.
	/// </summary>
	public abstract class DefaultCommandHandler : ControllerBase
	{
		private static DefaultCommandHandler instance = null;
		public static DefaultCommandHandler Instance
		{
			get { return instance; }
		}

		internal static void setGlobalCommandHandler( DefaultCommandHandler handler )
		{
			DefaultCommandHandler.instance = handler;
		}

		internal bool processCommand( string commandId, object param )
		{
			return ExecuteCommand( MainWindowManager.Instance.ActiveCommandControl, commandId, param );
		}

		public IActiveDocumentAccessor ActiveDocumentAccessor { get; set; }

		#region Code generated command handlers

		// For each command there is a handler method named "handleXxx" in a derived class that is called
		// when a command "Xxx" is executed on the control that implements the command. The handle method can
		// have one parameter that represents the parameter of the command (optional), the method can return
		// a bool (also optional), which represents the processed flag of the command.
		// These methods must be in the derived class that is specific to the application, commands that are
		// special to the application are added as further methods to the class (or classes derived from it).
		// Commands that are common to all apps are handled by this class. By default, the parameterless version
		// of the method is called. If the command execution method is defined with a parameter, the method with
		// the parameter must be called by using ExecuteCommand( MainWindowCommandControl, string, object )
		// and specifying the parameter.


		protected virtual bool handleCopy()
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
				return false;
			IEditBox ebui = ( editable ).FocusedActiveEditBox;
			if( ebui == null )
				return false;
			ebui.CopyToClipBoard( false );
			this.updateEditMenuStates();
			return true;
		}

		protected virtual bool handleCut()
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
				return false;
			IEditBox ebui = editable.FocusedActiveEditBox;
			if( ebui == null )
				return false;
			ebui.CopyToClipBoard( true );
			this.updateEditMenuStates();
			return true;
		}
		protected virtual bool handlePaste()
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
				return false;
			IEditBox ebui = editable.FocusedActiveEditBox;
			if( ebui == null )
				return false;
			ebui.PasteFromClipBoard( true );
			this.updateEditMenuStates();
			return true;
		}

		private void insertSymbol( IEditableControlEx editable, char ch )
		{
			IEditBox edit = editable.ActiveEditBox;
			if( edit.ReadOnly )
				return;
			edit.ReplaceSel( ch.ToString() );
		}

		protected virtual bool handleInsertSymbol()
		{
			// Activation check.
			if( RentaZo.Controls.Application.ActivationChecker.NeedsActivation( RentaZo.Controls.Application.ActivationFeature.InsertSymbols, null ) )
				return true;

			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
				return false;
			if( editable.ActiveEditBox == null )
				return false;
			var shortcutEditorContent = CommandManager.Instance
				.CommandShortcutManager.GetShortcutEditorContent( () => { }, null );
			using( var dlg = new InsertSymbolForm( editable, insertSymbol, shortcutEditorContent ) )
				dlg.ShowDialog();
			//Force WPF to release BalloonTip's memory if necessary,
			//by collecting garbage twice.
			GC.Collect();
			GC.Collect();
			return true;
		}

		protected virtual bool handleToggleCase()
		{
			var editable = this.sender as ISegmentPairSourceControlEx;
			if( editable == null || editable.FocusedActiveEditBox == null )
				return true;
			var ebui = editable.ActiveEditBox;
			if( ebui == null || ebui.ReadOnly )
				return true;
			ebui.ToggleCase();
			this.showToggleCaseNotification( ebui );
			return true;
		}

		private void showToggleCaseNotification( IEditBox editBox )
		{
			if( !UserApplicationData.Instance.ShowToggleCaseNotification )
				return;

			var activeDocumentGuid = this.ActiveDocumentAccessor?.ActiveTranslationDocumentGuid;
			if( !activeDocumentGuid.HasValue )
				return;

			var notificationManager = BalloonTipManagerStore.GetManager( activeDocumentGuid.Value );
			if( notificationManager == null )
			{
				notificationManager = new ToggleCaseNotificationManager( activeDocumentGuid.Value, editBox );
				notificationManager.Show( activeDocumentGuid.Value );
				BalloonTipManagerStore.Register( notificationManager );
				return;
			}

			//The manager exists, hence a Toggle Case notification must be visible, so we re-show it
			//with new content and normal opacity.
			notificationManager.Close( activeDocumentGuid.Value );
			notificationManager.Show( activeDocumentGuid.Value );
		}

		protected virtual bool handleBold()
		{
			SwitchBasicFormatting( EditingHelper.CharFormatType.Bold );
			return true;
		}

		protected virtual bool handleItalic()
		{
			SwitchBasicFormatting( EditingHelper.CharFormatType.Italics );
			return true;
		}

		protected virtual bool handleUnderline()
		{
			SwitchBasicFormatting( EditingHelper.CharFormatType.Underline );
			return true;
		}

		protected virtual bool handleSuperscript()
		{
			SwitchSuperSubScript( EditingHelper.CharFormatType.Superscript );
			return true;
		}

		protected virtual bool handleSubscript()
		{
			SwitchSuperSubScript( EditingHelper.CharFormatType.Subscript );
			return true;
		}

		private bool doTypeSomething( string what )
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
				return false;
			IEditBox ebui = editable.FocusedActiveEditBox;
			if( ebui == null )
				return false;
			ebui.ReplaceSel( what );
			return true;
		}

		protected virtual bool handleInsertSpecialChar( object codePoint )
		{
			// Activation check.
			if( RentaZo.Controls.Application.ActivationChecker.NeedsActivation( RentaZo.Controls.Application.ActivationFeature.InsertSymbols, null ) )
				return true;

			var editable = this.sender as IEditableControlEx;
			if( editable == null || editable.ActiveEditBox == null )
			{
				return false;
			}

			var edit = editable.ActiveEditBox;
			if( edit.ReadOnly )
			{
				return false;
			}

			try
			{
				var codepointStr = char.ConvertFromUtf32( ( int ) codePoint );
				if( codepointStr.Length > 1 )
					return false;
				edit.InsertChar( codepointStr[ 0 ] );
				return true;
			}
			catch( ArgumentOutOfRangeException ) { }

			return false;
		}

		protected virtual bool handleDeleteToEndOfSegment()
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
			{
				return false;
			}
			if( editable.ActiveEditBox == null )
			{
				return false;
			}

			IEditBox edit = editable.ActiveEditBox;
			if( edit.ReadOnly )
			{
				return false;
			}

			edit.ACKill();
			edit.Replace( edit.InsPos, edit.ContentSize, "" );
			return true;
		}

		protected virtual bool handleInsertNewInlineTag()
		{
			if( !this.sender.SupportsXmlCommands )
				return true; // command not supported in this editor

			ISegmentPairSourceControlEx edit = this.sender as ISegmentPairSourceControlEx;
			if( edit == null )
				return true;
			IEditBox eb = edit.ActiveEditBox;
			if( eb == null || eb.ReadOnly )
				return true;
			var supportedInlines = edit.SupportedInlineTags;
			using( InlineTagEditorDialog inlineTagEditor = new InlineTagEditorDialog( false, supportedInlines, null ) )
			{
				if( inlineTagEditor.ShowDialog() == DialogResult.OK )
				{
					EditContent ec = new EditContent(
						"",
						null,
						new EbTag[] { new EbTag( 0, inlineTagEditor.InlineTag ) },
						null );
					eb.ReplaceSel( ec );
				}
			}
			return true;
		}

		protected virtual bool handleShortInlineTags()
		{
			EditboxOptions.Instance.InlineTagShowState = InlineTagShowState.Short;
			this.sender.CommandBindingTable["ShortInlineTags"].IsChecked = true;
			this.sender.CommandBindingTable["MediumInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["FilteredInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["LongInlineTags"].IsChecked = false;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}

		protected virtual bool handleMediumInlineTags()
		{
			EditboxOptions.Instance.InlineTagShowState = InlineTagShowState.Medium;
			this.sender.CommandBindingTable["ShortInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["MediumInlineTags"].IsChecked = true;
			this.sender.CommandBindingTable["FilteredInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["LongInlineTags"].IsChecked = false;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}

		protected virtual bool handleFilteredInlineTags()
		{
			EditboxOptions.Instance.InlineTagShowState = InlineTagShowState.Filtered;
			this.sender.CommandBindingTable["ShortInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["MediumInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["FilteredInlineTags"].IsChecked = true;
			this.sender.CommandBindingTable["LongInlineTags"].IsChecked = false;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}

		protected virtual bool handleLongInlineTags()
		{
			EditboxOptions.Instance.InlineTagShowState = InlineTagShowState.Long;
			this.sender.CommandBindingTable["ShortInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["MediumInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["FilteredInlineTags"].IsChecked = false;
			this.sender.CommandBindingTable["LongInlineTags"].IsChecked = true;
			TheGridGraphicsProvider.ResetAllProviders();
			TheGridGraphicsProvider.SignalChange();
			return true;
		}

		protected virtual bool handleReorderTags()
		{
			ISegmentPairSourceControlEx sgedit = this.sender as ISegmentPairSourceControlEx;
			if( sgedit == null )
				return true; // command not supported in this editor

			// No tag support
			if( sgedit.EbTarget == null )
				return true;
			// Target box is readonly
			if( sgedit.EbTarget.ReadOnly )
				return true;

			// Close suggest window
			sgedit.EbTarget.ACKill();

			// fix for bug 80, we need pure tags here
			EbTag[] srcTags = Array.ConvertAll<object, EbTag>(
				sgedit.EbSource.Content.Tags,
				delegate( object tag ) { return tag as EbTag; } );

			// If there are no tags, just return.
			if( srcTags.Length == 0 )
				return true;

			// fix for bug 80, we need pure tags here
			EbTag[] targetTags = Array.ConvertAll<object, EbTag>(
				sgedit.EbTarget.Content.Tags,
				delegate( object tag ) { return tag as EbTag; } );

			// If there are no tags, just return.
			if( targetTags.Length == 0 )
				return true;

			// Do the actual reordering.
			TagHelper.OrderTargetTagsToSource( srcTags, ref targetTags );

			using( new BUICmdStatesChanger( sgedit.EbTarget, this.sender ) )
			{
				// Update target box to contain reordered tags.
				HLObject[] hlList = new HLObject[sgedit.EbTarget.Content.HLs.Length];
				Array.Copy( sgedit.EbTarget.Content.HLs, hlList, sgedit.EbTarget.Content.HLs.Length );
				sgedit.EbTarget.ReplaceAll( new EditContent( sgedit.EbTarget.Content.Text, sgedit.EbTarget.Content.Attrs, targetTags, hlList ), false );
			}
			return true;
		}

		protected virtual bool handleCopyNextTagSequence()
		{
			ISegmentPairSourceControlEx sgedit = this.sender as ISegmentPairSourceControlEx;
			if( sgedit == null )
				return true; // command not supported in this editor

			// No tag support
			if( sgedit.EbTarget == null )
				return true;
			// Target box is readonly
			if( sgedit.EbTarget.ReadOnly )
				return true;

			// Close suggest window
			sgedit.EbTarget.ACKill();

			// fix for bug 80, we need pure tags here
			EbTag[] srcTags = Array.ConvertAll<object, EbTag>(
				sgedit.EbSource.Content.Tags,
				delegate( object tag ) { return tag as EbTag; } );

			// If there are no tags, just return.
			if( srcTags.Length == 0 )
				return true;

			// If the target already has the tags needed, there's nothing to do
			var structurals = 0;
			var targetTags = new List<EbTag>();
			foreach( var obj in sgedit.EbTarget.Content.Tags )
			{
				var tag = obj as EbTag;
				if( tag != null )
				{
					if( tag.Structural )
						structurals++;
					targetTags.Add( tag );
				}
			}
			var needsNoChange = true;
			if( srcTags.Length > targetTags.Count )
				needsNoChange = false;
			else
			{
				foreach( var sTag in srcTags )
				{
					if( targetTags.FindIndex( tTag => InlineTag.Equals( tTag.TagData, sTag.TagData, InlineTag.AttributeComparisonLevel.AllAttributes ) ) < 0 )
					{
						needsNoChange = false;
						break;
					}
				}
			}
			// Do nothing, the target already has the tags needed.
			if( needsNoChange )
				return true;

			var tagsToInsert = TagHelper.GetTagPairToInsert( srcTags.ToList(), targetTags, sgedit.EbTarget.InsPos );

			// The code below is to deal with our inability to update inline tag attributes.
			// In the previous format version, the inline tag content was a string that changed with any change in markup.
			// In the current version, inline tags keep their GUIDs, while their attributes are updated where this is possible.
			// That is not possible with all attributes (yet).
			// Consequently, standalone inline tags are not updated at all, while paired inline tags are duplicated and deleted.
			//
			// See details in issue #3309, TW-242.

			// Handle the situation if there is an active, non empty selection.
			if( sgedit.EbTarget.HasSelection && tagsToInsert.Count > 0 )
			{
				int startOrigSel = sgedit.EbTarget.SelStart;
				int endOrigSel = sgedit.EbTarget.SelEnd;

				int startSel = startOrigSel;
				int endSel = endOrigSel;

				int si = targetTags.FindIndex( tag => tag.Pos == startOrigSel - 1 );
				int ei = targetTags.FindIndex( tag => tag.Pos == endOrigSel );

				var sPos = startOrigSel;
				var ePos = endOrigSel - 1;

				if( ei != -1 && si != -1 )
				{
					int firstEi = ei;
					while( si >= 0 && ei < targetTags.Count )
					{
						sPos--;
						ePos++;
						if( targetTags[si].Structural || targetTags[si].TagData.TagType != InlineTagTypes.OpeningTag ||
							targetTags[ei].Structural || targetTags[ei].TagData.TagType != InlineTagTypes.ClosingTag ||
							targetTags[si].Pos != sPos || targetTags[ei].Pos != ePos )
							break;
						ei++;
						si--;
					}
					ei--;
					si++;
					if( ei >= firstEi && ei > si )
					{
						startSel = targetTags[si].Pos;
						endSel = targetTags[ei].Pos + 1;
					}
				}

				using( new BUICmdStatesChanger( sgedit.EbTarget, this.sender ) )
				{
					int plusPos = tagsToInsert.Count / 2 - ( startOrigSel - startSel );
					endOrigSel += plusPos;
					endSel += plusPos;
					sgedit.EbTarget.SetSelection( startSel, startOrigSel );
					sgedit.EbTarget.ReplaceSel( new EditContent( "", null, tagsToInsert.GetRange( 0, tagsToInsert.Count / 2 ).ToArray(), null ) );
					sgedit.EbTarget.SetSelection( endOrigSel, endSel );
					sgedit.EbTarget.ReplaceSel( new EditContent( "", null, tagsToInsert.GetRange( tagsToInsert.Count / 2, tagsToInsert.Count / 2 ).ToArray(), null ) );
				}
			}
			else
			{
				// Get a list of tags based on the current format in the source and target segment.
				tagsToInsert = TagHelper.GetTagsToInsert( srcTags.ToList(), targetTags, sgedit.EbTarget.InsPos );

				// If there are no tags, just return.
				if( tagsToInsert.Count == 0 )
					return true;

				using( new BUICmdStatesChanger( sgedit.EbTarget, this.sender ) )
				{
					// Insert extra tags into the target.
					sgedit.EbTarget.ReplaceSel( new EditContent( "", null, tagsToInsert.ToArray(), null ) );
				}
			}

			return true;
		}

		protected virtual bool handleRemoveAllTags()
		{
			ISegmentPairSourceControlEx sgedit = this.sender as ISegmentPairSourceControlEx;
			if( sgedit == null )
				return true; // command not supported in this editor

			if( sgedit.EbTarget.ReadOnly )
				return true;

			// Close suggest window
			sgedit.EbTarget.ACKill();

			// Remove all paceholders from the target segment.
			var targetText = sgedit.EbTarget.Content.Text;
			var placeHolderCount = 0;
			for( int i = 0; i != targetText.Length; i++ )
			{
				if( EditContent.IsPlaceholder( targetText[i] ) )
				{
					sgedit.EbTarget.Replace( i - placeHolderCount, i - placeHolderCount + 1, "" );
					placeHolderCount++;
				}
			}

			return true;
		}

		protected virtual bool handleInsertAllTag()
		{
			ISegmentPairSourceControlEx sgedit = this.sender as ISegmentPairSourceControlEx;
			if( sgedit == null )
				return true; // command not supported in this editor

			// close suggest window
			sgedit.EbTarget.ACKill();

			// get all tags from source segment
			var listSourceTags = Array.ConvertAll<object, EbTag>(
				sgedit.EbSource.Content.Tags,
				tag => tag as EbTag ).ToList();

			// get all tags from target segment
			var listTargetTags = new List<EbTag>();
			// number of structural tags in the target segment
			int listTargetTagsStructCount = 0;
			// number of structural tags we have so far
			int usedStructCount = 0;

			foreach( var obj in sgedit.EbTarget.Content.Tags )
			{
				var tag = obj as EbTag;
				if( tag != null )
				{
					if( tag.Structural )
						listTargetTagsStructCount++;
					listTargetTags.Add( tag );
				}
			}

			var idxToRemove = new List<int>();
			for( int i = 0; i <= listSourceTags.Count - 1; i++ )
			{
				EbTag sourceTag = listSourceTags[i];

				// the structural tags will be inserted after each other if the
				// number of required structural tag is not greater then the number of
				// the structural tag in the target segment.
				if( sourceTag.Structural && usedStructCount < listTargetTagsStructCount )
				{
					idxToRemove.Add( i );
					usedStructCount++;
				}
				else
				{
					if( !sourceTag.Structural )
					{
						// find tag
						var foundTagIdx = listTargetTags.FindIndex( tTag => InlineTag.Equals( tTag.TagData, sourceTag.TagData, InlineTag.AttributeComparisonLevel.AllAttributes ) );
						// if the tag is found in the target we remove it from the
						// listSourceTags so it will not be inserted
						if( foundTagIdx >= 0 )
						{
							idxToRemove.Add( i );
							listTargetTags.RemoveAt( foundTagIdx );
						}
					}
				}
			}
			// Reverse, so it does not mess up the order.
			for( int i = idxToRemove.Count - 1; i >= 0; i-- )
			{
				listSourceTags.RemoveAt( idxToRemove[i] );
			}

			// If we don't have sender, change will not be undoable anyway, so no need for usage of BUICmdStatesChanger.
			if( sender != null )
			{
				using( new BUICmdStatesChanger( sgedit.EbTarget, this.sender ) )
				{
					foreach( var tag in listSourceTags )
					{
						// insert the source tag into the target right before the insert position
						TagHelper.DoInsertOneTag( sgedit.EbTarget, tag );
					}
				}
			}
			else
			{
				foreach( var tag in listSourceTags )
				{
					TagHelper.DoInsertOneTag( sgedit.EbTarget, tag );
				}
			}

			return true;
		}

		protected virtual bool handleEditInlineTag()
		{
			if( !this.sender.SupportsXmlCommands )
				return true; // command not supported in this editor

			var editable = this.sender as ISegmentPairSourceControlEx;
			if( editable == null )
				return true;
			var eb = editable.ActiveEditBox;
			if( eb == null )
				return true;

			eb.ACKill();
			var content = eb.Content;
			var selectedContent = eb.SelectedContent;
			var readOnly = eb.ReadOnly;
			InlineTag itag = null;
			int itagOffset = -1;

			if( 0 == selectedContent.Text.Length )
			{
				// -- if text is not selected at all, try before first, then after
				if( eb.InsPos > 0 )
				{
					itag = content.GetTagAt( eb.InsPos - 1 );
					itagOffset = eb.InsPos - 1;
				}
				if( itag == null && eb.InsPos < content.Text.Length )
				{
					itag = content.GetTagAt( eb.InsPos );
					itagOffset = eb.InsPos;
				}
			}
			else if( 1 == selectedContent.Text.Length )
			{
				// -- if inline tag is selected, take that
				itag = content.GetTagAt( eb.SelStart );
				itagOffset = eb.SelStart;
			}

			if( itag == null )
				return true;

			using( InlineTagEditorDialog inlineTagEditor = new InlineTagEditorDialog( readOnly, editable.SupportedInlineTags, itag ) )
			{
				if( inlineTagEditor.ShowDialog() == DialogResult.OK )
				{
					// put back the tag, this way a command change is executed
					eb.Replace( itagOffset, itagOffset + 1, new EditContent(
						new string(( char ) 0xfffc, 1 ),
						new Attr[] { content.Attrs[itagOffset] }, // keep same attributes
						new EbTag[] { new EbTag( 0, inlineTagEditor.InlineTag ) }, // replacement tag
						null ) );
				}
			}
			return true;
		}

		protected virtual bool handleQuickInsertTag()
		{
			var eb = this.sender as ISegmentPairSourceControlEx;
			if( eb == null )
				return true; // command not supported in this editor
			var activeEditBox = eb.ActiveEditBox;
			if( activeEditBox == null )
				return true;

			activeEditBox.DisplayTagPicker();
			return true;
		}

		/// <summary>
		/// Handles the command of inserting a tag comming from shortcuts.
		/// Inserts the tag immediately if it is among the supported inline tags.
		/// </summary>
		/// <param name="tagShortcut">The shortcut for the tag to be inserted</param>
		protected virtual bool handleInsertShortcutTag( object tagShortcut )
		{
			ShortcutTag shortcutTagInGrid = ( ShortcutTag ) tagShortcut;
			if( shortcutTagInGrid == null )
				return true; // Tag does not exists.

			if( !this.sender.SupportsXmlCommands )
				return true; // command not supported in this editor

			var sgedit = this.sender as ISegmentPairSourceControlEx;
			if( sgedit == null )
				return true;
			var eb = sgedit.ActiveEditBox;
			if( eb == null || eb.ReadOnly )
				return true;

			var supportedInlines = sgedit.SupportedInlineTags.ToList();
			var expandedTag = shortcutTagInGrid.ExpandedTag;
			var segment = DependencyCollector.GetDependency<ISegmentExpandedFormatConverter>(
				"SegmentExpandedFormatConverter" ).ToSegment( expandedTag, supportedInlines );
			if( segment.Segment.FinalITags.Length != 1 )
				return true;
			var itag = segment.Segment.FinalITags[0];

			// If the tag is not found in the supported tags in the specified project.
			if( !sgedit.SupportedInlineTags.Any( td => td.Name == itag.Name ) )
				return true;

			EditContent ecToInsert = new EditContent(
				"",
				null,
				new EbTag[] { new EbTag( 0, itag ) },
				null );

			if( shortcutTagInGrid.IsSelfClosing )
				eb.ReplaceSel( ecToInsert );
			else
			{
				// In case the tag is not self closing we have to insert an empty tag to visualize
				// the scope of the tag and then insert the tag scope beginning in the middle of the
				// empty tag
				EditContent ecToInsertClosingTag = new EditContent(
					"",
					null,
					new EbTag[] { 
					new EbTag( 0, new InlineTag(InlineTagTypes.ClosingTag,itag.Name,( AttrValPair[] ) null)) 
				},
					null );

				var startSelPos = eb.SelStart;
				var endSelPos = eb.SelEnd;
				eb.Replace( endSelPos, endSelPos, ecToInsertClosingTag );
				eb.Replace( startSelPos, startSelPos, ecToInsert );
			}

			return true;
		}

		#endregion
		private bool updateStyleInCurrentControlEditableEx( IEditableControlEx editable, EditingHelper.CharFormatType mergeFormat, bool turnon )
		{
			IEditBox eb = editable.ActiveEditBox;
			if( eb == null )
				return false;
			Attr fmt = Attr.Default;
			if( mergeFormat == EditingHelper.CharFormatType.Bold )
				fmt.bold = true;
			else if( EditingHelper.CharFormatType.Italics == mergeFormat )
				fmt.italic = true;
			else if( EditingHelper.CharFormatType.Underline == mergeFormat )
				fmt.underline = true;
			else if( EditingHelper.CharFormatType.Superscript == mergeFormat )
				fmt.super = true;
			else if( EditingHelper.CharFormatType.Subscript == mergeFormat )
				fmt.sub = true;
			else
				throw new ArgumentException( "Unknown character format" );
			bool accepted = eb.ApplyFormatting( fmt );
			if( !accepted )
			{
				// -- since the set of the options doesn't support some of these,
				//    the user wouldn't see an effect. To prevent that, we explicitly
				//    set the options here, which switches to use these options.
				if( mergeFormat == EditingHelper.CharFormatType.Bold )
					eb.SetOption( "Bold", turnon );
				else if( EditingHelper.CharFormatType.Italics == mergeFormat )
					eb.SetOption( "Italic", turnon );
				else if( EditingHelper.CharFormatType.Underline == mergeFormat )
					eb.SetOption( "Underline", turnon );
				else if( EditingHelper.CharFormatType.Superscript == mergeFormat )
					eb.SetOption( "Superscript", turnon );
				else if( EditingHelper.CharFormatType.Subscript == mergeFormat )
					eb.SetOption( "Subscript", turnon );
			}
			return true;
		}

		protected void SwitchBasicFormatting( EditingHelper.CharFormatType style )
		{
			if( !this.sender.SupportsBasicFormatting )
				return; // command not supported in this editor

			string fmtCommandId = EditingHelper.GetCharFormatTypeFromCommandId( style );
			updateStyleInCurrentControl( style, sender.CommandBindingTable[fmtCommandId].SwitchChecked() );
		}

		protected void SwitchSuperSubScript( EditingHelper.CharFormatType style )
		{
			if( !this.sender.SupportsSuperSubScript )
				return; // command not supported in this editor

			string fmtCommandId = EditingHelper.GetCharFormatTypeFromCommandId( style );
			updateStyleInCurrentControl( style, sender.CommandBindingTable[fmtCommandId].SwitchChecked() );
		}

		#region Menu state update functions
		private void updateFormatMenuStatesEx( IEditBox eb )
		{
			bool mainEditorAvailable = this.sender.SupportsXmlCommands;
			safeSetEnabledCommandBinding( "InsertNewInlineTag", mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( "CopyNextInlineTag", mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( "CopyNextTagSequence", mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( AppCommands.ReorderTags, mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( "EditInlineTag", mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( "ShortInlineTags", mainEditorAvailable );
			safeSetEnabledCommandBinding( "MediumInlineTags", mainEditorAvailable );
			safeSetEnabledCommandBinding( AppCommands.InsertShortcutTag, mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( AppCommands.QuickInsertTag, mainEditorAvailable && ( ( eb == null ) || ( !eb.ReadOnly ) ) ); // with no box, enable
			safeSetEnabledCommandBinding( AppCommands.FilteredInlineTags, mainEditorAvailable );
			safeSetEnabledCommandBinding( "LongInlineTags", mainEditorAvailable );

			bool basicFmtAvailable = this.sender.SupportsBasicFormatting && ( eb != null ) && ( !eb.ReadOnly );
			safeSetEnabledCommandBinding( AppCommands.Bold, basicFmtAvailable );
			safeSetEnabledCommandBinding( AppCommands.Italic, basicFmtAvailable );
			safeSetEnabledCommandBinding( AppCommands.Underline, basicFmtAvailable );
			if( !this.sender.SupportsBasicFormatting || eb == null || eb.ReadOnly )
			{
				safeSetCheckedCommandBinding( AppCommands.Bold, false );
				safeSetCheckedCommandBinding( AppCommands.Italic, false );
				safeSetCheckedCommandBinding( AppCommands.Underline, false );
			}

			if( eb != null && !eb.ReadOnly )
			{
				safeSetCheckedCommandBinding( AppCommands.Bold, eb.Options.Bold );
				safeSetCheckedCommandBinding( AppCommands.Italic, eb.Options.Italic );
				safeSetCheckedCommandBinding( AppCommands.Underline, eb.Options.Underline );
			}

			bool superSubFmtAvailable = this.sender.SupportsSuperSubScript && eb != null && !eb.ReadOnly;
			safeSetEnabledCommandBinding( AppCommands.Superscript, superSubFmtAvailable );
			safeSetEnabledCommandBinding( AppCommands.Subscript, superSubFmtAvailable );
			if( !this.sender.SupportsSuperSubScript || eb == null || eb.ReadOnly )
			{
				safeSetCheckedCommandBinding( AppCommands.Superscript, false );
				safeSetCheckedCommandBinding( AppCommands.Subscript, false );
			}

			if( eb != null && !eb.ReadOnly )
			{
				safeSetCheckedCommandBinding( AppCommands.Superscript, eb.Options.Superscript );
				safeSetCheckedCommandBinding( AppCommands.Subscript, eb.Options.Subscript );
			}

			safeSetEnabledCommandBinding( "InsertNextFormatTag", eb != null && !eb.ReadOnly );
			safeSetEnabledCommandBinding( "InsertAllTag", eb != null && !eb.ReadOnly );
			safeSetEnabledCommandBinding( "RemoveAllTags", eb != null && !eb.ReadOnly );
			safeSetEnabledCommandBinding( AppCommands.ToggleCase, eb != null && !eb.ReadOnly && !eb.Empty );
		}

		protected virtual void updateFormatMenuStates()
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable != null )
			{
				IEditBox eb = editable.ActiveEditBox;
				updateFormatMenuStatesEx( eb );
			}
		}

		protected virtual void updateEditMenuStates()
		{
			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable == null )
				return;
			IEditBox eb = editable.ActiveEditBox;
			safeSetEnabledCommandBinding( AppCommands.Copy, eb != null && !eb.Empty && eb.HasSelection );
			safeSetEnabledCommandBinding( AppCommands.Cut, eb != null && !eb.ReadOnly && !eb.Empty && eb.HasSelection );
			safeSetEnabledCommandBinding( AppCommands.Paste, eb != null && !eb.ReadOnly && eb.CanPasteFromClipboard );
			safeSetEnabledCommandBinding( AppCommands.InsertSymbol, eb != null && !eb.ReadOnly );
			safeSetEnabledCommandBinding( AppCommands.InsertSpecialChar, eb != null && !eb.ReadOnly );
			safeSetEnabledCommandBinding( AppCommands.ToggleCase, eb != null && !eb.ReadOnly && !eb.Empty );
			CommandManager.Instance.CommandShortcutManager.UpdateSymbolMenuStates( eb != null && !eb.ReadOnly );
			safeSetEnabledCommandBinding( AppCommands.DeleteToEndOfSegment, eb != null && !eb.ReadOnly && !eb.Empty );
		}

		protected virtual void updateStyleInCurrentControl( EditingHelper.CharFormatType mergeFormat, bool turnon )
		{
			bool changed = false;

			IEditableControlEx editable = this.sender as IEditableControlEx;
			if( editable != null )
				changed = updateStyleInCurrentControlEditableEx( editable, mergeFormat, turnon );

			if( changed )
				updateFormatMenuStates();
		}

		public void UpdateFormatMenuStates( MainWindowCommandControl sender )
		{
			this.sender = sender;
			this.updateFormatMenuStates();
			this.sender = null;
		}

		public void UpdateEditMenuStates( MainWindowCommandControl sender )
		{
			this.sender = sender;
			this.updateEditMenuStates();
			this.sender = null;
		}

		public void UpdateStyleInCurrentControl( MainWindowCommandControl sender, EditingHelper.CharFormatType mergeFormat, bool turnon )
		{
			this.sender = sender;
			this.updateStyleInCurrentControl( mergeFormat, turnon );
			this.sender = null;
		}

		public void UpdateChangeTrackingStates( MainWindowCommandControl sender )
		{
			this.sender = sender;
			this.updateTrackChangesCommands( sender as IChangeTrackerControl );
			this.sender = null;
		}

		protected virtual void updateTrackChangesCommands( IChangeTrackerControl ctControl )
		{
		}
		#endregion
		public bool ExecuteCommand( MainWindowCommandControl sender, string commandId, object param )
		{
			this.sender = sender;
			Type t = this.GetType();
			string methodName = "handle" + commandId;
			try
			{
				// first try to invoke a parameterless handle
				System.Reflection.MethodInfo method = t.GetMethod( methodName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
					null,
					new Type[] { },
					null );
				if( method != null )
				{
					object ret = method.Invoke( this, new object[] { } );
					if( ret != null && ret is bool )
						return ( bool ) ret;
					else
						return true;
				}
				// next try to invoke the handle requiring an object param
				method = t.GetMethod( methodName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
					null,
					new Type[] { typeof( object ) },
					null );
				if( method != null )
				{
					object ret = method.Invoke( this, new object[] { param } );
					if( ret != null && ret is bool )
						return ( bool ) ret;
					else
						return true;
				}
			}
			catch( Exception ex )
			{
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException( ex, true );
			}
			finally
			{
				this.sender = null;
			}
			return true;
		}

		public bool ExecuteCommandWithRetVal( MainWindowCommandControl sender, string commandId, object param, out object retVal )
		{
			this.sender = sender;
			Type t = this.GetType();
			string methodName = "handle" + commandId;
			try
			{
				// first try to invoke a parameterless handle
				System.Reflection.MethodInfo method = t.GetMethod( methodName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
					null,
					new Type[] { },
					null );
				if( method != null )
				{
					retVal = method.Invoke( this, new object[] { } );
					return true;
				}
				// next try to invoke the handle requiring an object param
				method = t.GetMethod( methodName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
					null,
					new Type[] { typeof( object ) },
					null );
				if( method != null )
				{
					retVal = method.Invoke( this, new object[] { param } );
					return true;
				}
			}
			catch( Exception ex )
			{
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException( ex, true );
			}
			finally
			{
				this.sender = null;
			}
			retVal = null;
			return true;
		}
	}
}
