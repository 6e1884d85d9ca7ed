/*
 * Displays one concordance hit as a read-only grid row, using one of two layouts. The three-column
 * layout splits the searched segment into the text before the hit, the hit itself and the text
 * after it. The two-column layout shows the entry's source and target beside a metadata panel. The
 * owning grid supplies the layout and state through the Is3Column, SearchInTarget, GetActiveColumn
 * and ActualOtherSideHL events. It also fills the shared static ColumnWidths table through
 * CalculateFieldWidths. Assigning Data fills the boxes and their highlights; Measure then gives
 * the row height, and SetSize shows the boxes of the current layout and places them side by side.
 * Caret, tab, navigation-key and selection events from the boxes are raised again from the row,
 * with x positions shifted into row coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MouseSB;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using Meta = RentaZo.Project.Dialogs.ConcordanceUI.ConcordanceRowMetaControl;
using RentaZo.Project.Dialogs.ConcordanceUI;
using Language = RentaZo.Languages.Language;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.ConcordanceUI
{
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class ConcordanceRowControl : UserControl, IRow<ConcordanceItem>, ISB, ISelectableRow
	{
		#region fields

		/// <summary>
		/// Metadata panel for the two-column layout; it is hidden in the three-column layout. It is
		/// created in initializeComponent and asks this row, through meta_SearchInTarget, which
		/// side is being searched.
		/// </summary>
		private Meta meta;
		/// <summary>
		/// Text direction of the source language, set once in the constructor. It reverses the
		/// three-column order in SetSize and is passed to SetContent for every box that shows
		/// source text.
		/// </summary>
		private bool sourceRTL;
		private bool targetRTL;
		private IContainer components;
		private IEditBox ebPrefix;
		private IEditBox ebMiddle;
		private IEditBox ebSuffix;
		private IEditBox ebSource;
		private IEditBox ebTarget;
		private MouseSB.SBH _SBH;
		private bool disposed;
		private bool blockItemSizeChanged;
		private ConcordanceItem data;
		private bool active;
		private int rowNumber;

		#endregion fields

		/// <summary>
		/// The order here matters. The edit boxes must exist before wireup and before the
		/// graphics-provider setters, which write straight into them. meta is created in
		/// initializeComponent before it is registered with the SBH.
		/// </summary>
		public ConcordanceRowControl( LanguagePair lp ) {
			this.SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );
			_SBH = new MouseSB.SBH( this );
			initializeComponent();
			initializeEditBoxes( lp );
			SBH.AddControlToSB( meta );
			wireup( ebSource );
			wireup( ebTarget );
			wireup( ebPrefix );
			wireup( ebMiddle );
			wireup( ebSuffix );
			meta.SearchInTarget += new Meta.SearchInTargetHandler( meta_SearchInTarget );
			// Prefix, middle, suffix and source share the source-side provider; only the target
			// box gets the provider built with the language pair reversed.
			SrcGraphicsProvider = TheGridGraphicsProvider.GetProvider( lp.Source, lp.Target, TheGridGraphicsProvider.Targets.Concordance );
			TrgGraphicsProvider = TheGridGraphicsProvider.GetProvider( lp.Target, lp.Source, TheGridGraphicsProvider.Targets.Concordance );
			sourceRTL = LanguageData.IsRTL( lp.Source );
			targetRTL = LanguageData.IsRTL( lp.Target );
		}

		#region properties

		#region IRow
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MouseSB.SBH SBH { get { return _SBH; } }

		public event DragDropHandler DragDropH;
		public event DragOverHandler DragOverH;
		public event HiddenCursorDelegate HiddenCursor;

		public event IRowItemSizeChangedHandler ItemSizeChanged;
		public event IRowKeyPressedHandler KeyPressed;
		public event IRowFlushEditedDataHandler FlushEditedData;

		/// <summary>
		/// Only mouse moves in the sink pass change anything: the row copies the cursor of the edit
		/// box under the pointer, or falls back to the arrow over meta. The method returns false in
		/// every case.
		/// </summary>
		public bool OnMouseMsg( object sender, ref MouseEventArgs e, Msg m, bool sink ) {
			// we use OnMouseMsg to deal with the mouse cursor:
			if( sink && m == Msg.Move ) {
				if( sender is IEditBox ) {
					this.Cursor = ((Control) sender).Cursor;
				} else {
					this.Cursor = Cursors.Arrow;
				}
			}
			return false;
		}
		public bool OnMouseLeft( object sender ) {
			return false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected { get { return false; } set { } }

		/// <summary>
		/// ActiveEB is null when the active column is Meta, NoField or a value it does not map, so
		/// nothing receives focus then.
		/// </summary>
		public void FocusItem() {
			if( ActiveEB != null ) {
				ActiveEB.SetFocus();
			}
		}

		/// <summary>
		/// Both layouts share one height. All visible boxes get myHeight - 1, which leaves one
		/// pixel row below them inside the row. Boxes follow one another with SepWidth between
		/// them, so each X comes from the previous box's Right. Example: with column widths
		/// 399/200/399 and each box taking its width, the prefix starts at 0, the middle at 400 and
		/// the suffix at 601.
		/// </summary>
		public void SetSize( int width, int maxHeight ) {
			Control ebSrc = ebSource as Control;
			Control ebTrgt = ebTarget as Control;
			Control ebPre = ebPrefix as Control;
			Control ebMid = ebMiddle as Control;
			Control ebSuf = ebSuffix as Control;

			this.blockItemSizeChanged = true;
			this.Width = width;

			// Measure reads ColumnWidths for the current layout, so CalculateFieldWidths must
			// already have run with the same layout, or the dictionary lookups fail.
			int myHeight = Measure( this.Width, maxHeight );
			if( Is3Column( ) ) {
				ebPre.Visible = true;
				ebMid.Visible = true;
				ebSuf.Visible = true;

				ebSrc.Visible = false;
				ebTrgt.Visible = false;

				meta.Visible = false;

				ebPrefix.SetSize( ColumnWidths[ ConcordanceSettings.ColumnField.Prefix ], myHeight - 1 );
				ebMiddle.SetSize( ColumnWidths[ ConcordanceSettings.ColumnField.Middle ], myHeight - 1 );
				ebSuffix.SetSize( ColumnWidths[ ConcordanceSettings.ColumnField.Suffix ], myHeight - 1 );

				// With right-to-left source text, the suffix is placed at the left edge and the
				// prefix at the right, so the sentence reads in its natural direction across the
				// columns.
				if( sourceRTL ) {
					ebSuf.Location = new Point( 0, 0 );
					ebMid.Location = new Point( ebSuf.Right + SepWidth, 0 );
					ebPre.Location = new Point( ebMid.Right + SepWidth, 0 );
				} else {
					ebPre.Location = new Point( 0, 0 );
					ebMid.Location = new Point( ebPre.Right + SepWidth, 0 );
					ebSuf.Location = new Point( ebMid.Right + SepWidth, 0 );
				}
			} else {
				ebPre.Visible = false;
				ebMid.Visible = false;
				ebSuf.Visible = false;

				ebSrc.Visible = true;
				ebTrgt.Visible = true;

				meta.Visible = true;

				// Only the two source-side boxes and meta are sized from the table; meta takes its
				// height directly because it is not an edit box.
				ebSource.SetSize( ColumnWidths[ ConcordanceSettings.ColumnField.Src ], myHeight - 1 );
				ebTarget.SetSize( ColumnWidths[ ConcordanceSettings.ColumnField.Trgt ], myHeight - 1 );
				meta.Width = ColumnWidths[ ConcordanceSettings.ColumnField.Meta ];
				meta.Height = myHeight - 1;

				ebSrc.Location = new Point( 0, 0 );
				ebTrgt.Location = new Point( ebSrc.Right + SepWidth, 0 );
				meta.Location = new Point( ebTrgt.Right + SepWidth, 0 );
			}

			this.Height = myHeight;

			this.blockItemSizeChanged = false;
		}
		private int minimumHeight = 31;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MinimumHeight { get { return minimumHeight; } }

		/// <summary>
		/// Each visible box gets its wrapped text height at its column width. An empty box adds one
		/// line height so that it keeps a visible line. In the two-column layout meta's MinHeight
		/// also counts. The tallest value wins and is raised to at least MinimumHeight - 1. The
		/// width argument is not used; the column widths come from ColumnWidths.
		/// </summary>
		public int Measure( int width, int maxHeight ) {
			int height = 0;
			if( Is3Column() ) {
				int prefixh = ebPrefix.TextHeight( ColumnWidths[ ConcordanceSettings.ColumnField.Prefix ], maxHeight - 1 ) + ( ebPrefix.Empty ? ebPrefix.LineHeight : 0 );
				int middleh = ebMiddle.TextHeight( ColumnWidths[ ConcordanceSettings.ColumnField.Middle ], maxHeight - 1 ) + ( ebMiddle.Empty ? ebMiddle.LineHeight : 0 );
				int suffixh = ebSuffix.TextHeight( ColumnWidths[ ConcordanceSettings.ColumnField.Suffix ], maxHeight - 1 ) + ( ebSuffix.Empty ? ebSuffix.LineHeight : 0 );
				height = Math.Max( prefixh, Math.Max( middleh, suffixh ) );
			} else {
				int sourceh = ebSource.TextHeight( ColumnWidths[ ConcordanceSettings.ColumnField.Src ], maxHeight - 1 ) + ( ebSource.Empty ? ebSource.LineHeight : 0 );
				int targeth = ebTarget.TextHeight( ColumnWidths[ ConcordanceSettings.ColumnField.Trgt ], maxHeight - 1 ) + ( ebTarget.Empty ? ebTarget.LineHeight : 0 );
				height = Math.Max( sourceh, targeth );

				int metah = meta.MinHeight;
				height = Math.Max( height, metah );
			}
			// Indicate the min height
			height = Math.Max( height, MinimumHeight - 1 );

			// The extra pixel matches the one SetSize takes off each box. Example: heights 18 and
			// 45 with a meta MinHeight of 40 give max 45, so the method returns 46. If every box
			// measures 18 and meta 20, the floor of 30 applies and the result is 31.
			return height + 1;
		}


		/// <summary>
		/// Managed members are released only on explicit disposal, not from a finalizer path.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			dispose( disposing );
		}

		/// <summary>
		/// The disposed flag makes repeated calls do nothing. base.Dispose runs whether or not
		/// disposing is set; the meta handler is unhooked only when components is not null.
		/// </summary>
		private void dispose( bool disposing ) {
			if( disposed ) {
				return;
			}
			if( disposing ) {
				if( components != null ) {
					meta.SearchInTarget -= new Meta.SearchInTargetHandler( meta_SearchInTarget );
					components.Dispose();
					GC.SuppressFinalize( this );
				}
			}
			base.Dispose( disposing );
			disposed = true;
		}


		/// <summary>
		/// Write-only: the value goes into every box that renders source-language text, which
		/// covers all three split columns as well as ebSource.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.CoreStructures.IGraphicsProvider SrcGraphicsProvider {
			set {
				ebSource.GraphicsProvider = value;
				ebPrefix.GraphicsProvider = value;
				ebMiddle.GraphicsProvider = value;
				ebSuffix.GraphicsProvider = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.CoreStructures.IGraphicsProvider TrgGraphicsProvider {
			set {
				ebTarget.GraphicsProvider = value;
			}
		}

		/// <summary>
		/// Write-only: the options go to all five boxes. The background is then recomputed and the
		/// row repainted, so appearance changes show at once.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAppearanceOptions AppearanceOptions {
			set {
				ebSource.AppearanceOptions = value;
				ebPrefix.AppearanceOptions = value;
				ebMiddle.AppearanceOptions = value;
				ebSuffix.AppearanceOptions = value;
				ebTarget.AppearanceOptions = value;

				updateBgColor();

				this.Refresh();
			}
		}

		public void ClearTextSelection() {
			ebPrefix.ClearSelection();
			ebMiddle.ClearSelection();
			ebSuffix.ClearSelection();
			ebSource.ClearSelection();
			ebTarget.ClearSelection();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionDragThreshold { get { return 0; } }

		/// <summary>
		/// Backgrounds change only while the row is read-only. An active row uses the active colour
		/// and the others the label colour. meta is a plain control, so its colour is resolved from
		/// an EditBoxColors value through TranslationGridAppearance. With no Is3Column handler, the
		/// three split boxes are coloured.
		/// </summary>
		private void updateBgColor() {
			this.BackColor = SystemColors.Control;
			if( this.ReadOnly ) {
				if( Is3Column == null || Is3Column() ) {
					ebPrefix.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.LabelBackground;
					ebMiddle.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.LabelBackground;
					ebSuffix.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.LabelBackground;
				} else {
					ebSource.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.LabelBackground;
					ebTarget.BGColor = Active ? EditBoxColors.ActiveBackground : EditBoxColors.LabelBackground;
					meta.BackColor = Active ? TranslationGridAppearance.Instance.GetColor( EditBoxColors.ActiveBackground ) : TranslationGridAppearance.Instance.GetColor( EditBoxColors.LabelBackground );
				}
			}
		}

		public bool OnMouseWheelEvent( MouseEventArgs e ) {
			// The wheel goes to the first box whose bounds contain the pointer; hidden source and
			// target boxes keep their bounds, so they are skipped when not visible.
			if( ( (Control) ebSource ).Visible && ( (Control) ebSource ).Bounds.Contains( this.PointToClient( e.Location ) ) ) {
				return ebSource.HandleWheel( e );
			} else if( ( (Control) ebTarget ).Visible && ( (Control) ebTarget ).Bounds.Contains( this.PointToClient( e.Location ) ) ) {
				return ebTarget.HandleWheel( e );
			} else if( ( (Control) ebPrefix ).Bounds.Contains( this.PointToClient( e.Location ) ) ) {
				return ebPrefix.HandleWheel( e );
			} else if( ( (Control) ebMiddle ).Bounds.Contains( this.PointToClient( e.Location ) ) ) {
				return ebMiddle.HandleWheel( e );
			} else if( ( (Control) ebSuffix ).Bounds.Contains( this.PointToClient( e.Location ) ) ) {
				return ebSuffix.HandleWheel( e );
			}
			return false;
		}

		#endregion IRow

		#region ConcordanceData
		/// <summary>
		/// Assigning Data rebuilds all box contents and highlights through initControls and then
		/// recolours the row. The Is3Column handler, and in the two-column layout SearchInTarget
		/// and ActualOtherSideHL, must be attached before this set runs.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ConcordanceItem Data { get { return data; } set { data = value; initControls(); updateBgColor(); } }
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Dirty { get { return false; } }
		public void ClearDirty() { }
		/// <summary>
		/// Work happens only on a real change. Deactivating clears any text selection in all five
		/// boxes before the recolour and repaint.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active {
			get { return active; }
			set {
				if( active != value ) {
					active = value;
					if( !active ) {
						ClearTextSelection();
					}
					updateBgColor();
					this.Refresh();
				}
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowNumber { get { return rowNumber; } set { rowNumber = value; } }
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount { set { } }
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int OriginalNumber { set { } }
		/// <summary>
		/// Showing makes the row visible first and then shows the boxes of the current layout while
		/// hiding the other layout's boxes. Hiding hides the boxes first and the row last. In each
		/// case the set of boxes is the same whichever column is active. If the active column is
		/// not one the switch lists, such as NoField, the switch leaves those boxes as they were,
		/// but the other layout's boxes still change. With no GetActiveColumn handler, only the
		/// row's own visibility changes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

		public bool FocusSafeVisible {
			set {
				if( value ) {
					this.Visible = value;
					if( GetActiveColumn != null ) {
						ConcordanceSettings.ColumnField colField;
						if( Is3Column() ) {
							colField = GetActiveColumn();
							switch( colField ) {
								case ConcordanceSettings.ColumnField.Prefix:
									( ebPrefix as Control ).Visible = true;
									( ebMiddle as Control ).Visible = true;
									( ebSuffix as Control ).Visible = true;
									break;
								case ConcordanceSettings.ColumnField.Middle:
									( ebMiddle as Control ).Visible = true;
									( ebPrefix as Control ).Visible = true;
									( ebSuffix as Control ).Visible = true;
									break;
								case ConcordanceSettings.ColumnField.Suffix:
									( ebSuffix as Control ).Visible = true;
									( ebPrefix as Control ).Visible = true;
									( ebMiddle as Control ).Visible = true;
									break;
							}

							( ebSource as Control ).Visible = false;
							( ebTarget as Control ).Visible = false;
						} else {
							switch( GetActiveColumn() ) {
								case ConcordanceSettings.ColumnField.Src:
									( ebSource as Control ).Visible = true;
									( ebTarget as Control ).Visible = true;
									break;
								case ConcordanceSettings.ColumnField.Trgt:
									( ebTarget as Control ).Visible = true;
									( ebSource as Control ).Visible = true;
									break;
							}

							( ebPrefix as Control ).Visible = false;
							( ebMiddle as Control ).Visible = false;
							( ebSuffix as Control ).Visible = false;
						}
					}
				} else {
					if( GetActiveColumn != null ) {
						if( Is3Column() ) {
							switch( GetActiveColumn() ) {
								case ConcordanceSettings.ColumnField.Prefix:
									( ebMiddle as Control ).Visible = false;
									( ebSuffix as Control ).Visible = false;
									( ebPrefix as Control ).Visible = false;
									break;
								case ConcordanceSettings.ColumnField.Middle:
									( ebPrefix as Control ).Visible = false;
									( ebSuffix as Control ).Visible = false;
									( ebMiddle as Control ).Visible = false;
									break;
								case ConcordanceSettings.ColumnField.Suffix:
									( ebPrefix as Control ).Visible = false;
									( ebMiddle as Control ).Visible = false;
									( ebSuffix as Control ).Visible = false;
									break;
							}

							( ebSource as Control ).Visible = false;
							( ebTarget as Control ).Visible = false;
						} else {
							switch( GetActiveColumn() ) {
								case ConcordanceSettings.ColumnField.Src:
									( ebTarget as Control ).Visible = false;
									( ebSource as Control ).Visible = false;
									break;
								case ConcordanceSettings.ColumnField.Trgt:
									( ebSource as Control ).Visible = false;
									( ebTarget as Control ).Visible = false;
									break;
							}

							( ebPrefix as Control ).Visible = false;
							( ebMiddle as Control ).Visible = false;
							( ebSuffix as Control ).Visible = false;
						}
					}
					this.Visible = false;
				}
			}
		}
		const int middleWidth = 200;

		const int metaWidth = 300;
		/// <summary>
		/// Shared by every row; CalculateFieldWidths replaces it with a new dictionary. A
		/// three-column fill holds only the Prefix, Middle and Suffix keys, and a two-column fill
		/// holds only Src, Trgt and Meta.
		/// </summary>
		internal static Dictionary<ConcordanceSettings.ColumnField, int> ColumnWidths;

		public const int SepWidth = 1;

		/// <summary>
		/// The fixed column (middle at 200, or meta scaled for DPI) is taken off first, together
		/// with two separators. The rest is split in half, and the odd pixel goes to the suffix or
		/// target. Example: width 1001 in three columns gives rest = 1001 - 200 - 2 = 799, so the
		/// prefix gets 399 and the suffix 400.
		/// </summary>
		internal static void CalculateFieldWidths( bool is3Column, int width ) {
			ColumnWidths = new Dictionary<ConcordanceSettings.ColumnField, int>();
			if( is3Column ) {
				ColumnWidths[ ConcordanceSettings.ColumnField.Middle ] = middleWidth;
				int rest = width - ColumnWidths[ ConcordanceSettings.ColumnField.Middle ] - ( 2 * SepWidth );
				ColumnWidths[ ConcordanceSettings.ColumnField.Prefix ] = rest / 2;
				ColumnWidths[ ConcordanceSettings.ColumnField.Suffix ] = rest - ColumnWidths[ ConcordanceSettings.ColumnField.Prefix ];
			} else {
				// Example: if the scaled meta width is 300 and width is 1000, rest = 1000 - 300 -
				// 2 = 698, so source and target get 349 each.
				ColumnWidths[ ConcordanceSettings.ColumnField.Meta ] = DPIHelper.ScaleToHDPI( metaWidth );
				int rest = width - ColumnWidths[ ConcordanceSettings.ColumnField.Meta ] - ( 2 * SepWidth );
				ColumnWidths[ ConcordanceSettings.ColumnField.Src ] = rest / 2;
				ColumnWidths[ ConcordanceSettings.ColumnField.Trgt ] = rest - ColumnWidths[ ConcordanceSettings.ColumnField.Src ];
			}
		}


		/// <summary>
		/// The grid computes highlights for the side that was not searched from that side's
		/// content; initControls calls it with the content it has just set on the non-searched box.
		/// </summary>
		public delegate RentaZo.Controls.EditBox.HLObject[] ActualOtherSideHLHandler( EditContent ec );
		public event ActualOtherSideHLHandler ActualOtherSideHL;

		/// <summary>
		/// Asked by the row to choose the layout; measuring, sizing, clicks, selection queries and
		/// content building all depend on its answer.
		/// </summary>
		public delegate bool Is3ColumnHandler();
		public event Is3ColumnHandler Is3Column;

		/// <summary>
		/// Tells whether the search ran on target text. It decides which two-column box gets the
		/// match highlights and, together with ReverseLookup, which segment each box shows.
		/// </summary>
		public delegate bool SearchInTargetHandler();
		public event SearchInTargetHandler SearchInTarget;

		public delegate ConcordanceSettings.ColumnField GetActiveColumnEventHandler();
		public event GetActiveColumnEventHandler GetActiveColumn;
		/// <summary>
		/// Builds one highlight slot per character of the searched segment's final text. Each
		/// concordance range is converted from plain-text positions to final-text positions, and
		/// every covered character gets an item added. A character covered by two ranges shares one
		/// HLObject that receives two items.
		/// </summary>
		private void initControls() {
			HLObject[] myHL = new HLObject[ Data.SearchedSegment.FinalText.Length ];
			int mtInd;
			for( mtInd = 0 ; mtInd < Data.ConcordanceTextRanges.Count ; mtInd++ ) {
				IntRange mtFinReg = data.SearchedSegment.FinalPlainTextRange2FinalRange( data.ConcordanceTextRanges[ mtInd ].Start, data.ConcordanceTextRanges[ mtInd ].Length );
				for( int ii = 0 ; ii < mtFinReg.Length ; ii++ ) {
					if( myHL[ mtFinReg.Start + ii ] == null ) {
						myHL[ mtFinReg.Start + ii ] = new HLObject();
					}
					myHL[ mtFinReg.Start + ii ].AddItem( 3 );
				}
			}

			// The hit range (StartPos and Length) is converted the same way and used to cut the
			// segment. The prefix and suffix boxes get the matching slices of the highlight array,
			// and the middle box gets none. Example: with final length 20 and a hit at 5 of length
			// 4, the prefix takes slots 0 to 4 and the suffix takes slots 9 to 19.
			if( Is3Column() ) {
				IntRange resRange = data.SearchedSegment.FinalPlainTextRange2FinalRange( data.StartPos, data.Length );
				Segment resPre = data.SearchedSegment.Subsegment( 0, resRange.Start );
				Segment resSrc = data.SearchedSegment.Subsegment( resRange.Start, resRange.Length );
				Segment resSuf = data.SearchedSegment.Subsegment( resRange.Start + resRange.Length, -1 );

				HLObject[] HLPre = new HLObject[ resRange.Start ], HLSuf = new HLObject[ myHL.Length - resRange.Start - resRange.Length ];
				Array.Copy( myHL, 0, HLPre, 0, HLPre.Length );
				Array.Copy( myHL, resRange.Start + resRange.Length, HLSuf, 0, HLSuf.Length );

				ebPrefix.SetContent( SegmentConverter.Segment2Content( resPre, null ), sourceRTL, false, false, false );
				ebMiddle.SetContent( SegmentConverter.Segment2Content( resSrc, null ), sourceRTL, false, false, false );
				ebSuffix.SetContent( SegmentConverter.Segment2Content( resSuf, null ), sourceRTL, false, false, false );
				ebPrefix.AppendHLList( HLPre );
				ebSuffix.AppendHLList( HLSuf );
			} else {
				// An entry without a target segment leaves the box that would show it empty
				// instead of converting a null segment.
				bool oppositeRes = ( Data.Entry.TargetSegment == null );

				// When ReverseLookup equals the side being searched, the source box shows the
				// entry's source and the target box its target. Otherwise the two are swapped,
				// each keeping its own language's direction. In every branch Data.HL(true) goes to
				// the box that shows the entry's source segment, and Data.HL(false) goes to the
				// box that shows its target segment.
				if( Data.ReverseLookup == SearchInTarget() ) {
					EditContent searched = SegmentConverter.Segment2Content( Data.Entry.SourceSegment, null );
					ebSource.SetContent( searched, sourceRTL, false, false, false );
					EditContent target = EditContent.EmptyContent;
					if( !oppositeRes ) {
						target = SegmentConverter.Segment2Content( Data.Entry.TargetSegment, null );
					}
					ebTarget.SetContent( target, targetRTL, false, false, false );

					// The box holding the searched side gets the match highlights. The other box
					// gets highlights worked out from its own content by ActualOtherSideHL, plus
					// the graphic highlights from Data.HL.
					if( !SearchInTarget() ) {
						ebSource.AppendHLList( myHL );
						ebTarget.AppendHLList( ActualOtherSideHL( target ) );
						ebTarget.SetGrHL( Data.HL( false ) );
					} else {
						ebTarget.AppendHLList( myHL );
						ebSource.AppendHLList( ActualOtherSideHL( searched ) );
						ebSource.SetGrHL( Data.HL( true ) );
					}
				} else {
					// Swapped case: the entry's target, if any, is shown in the source box with
					// target-language direction, and the entry's source is shown in the target
					// box.
					EditContent searched = EditContent.EmptyContent; ;
					if( !oppositeRes ) {
						searched = SegmentConverter.Segment2Content( Data.Entry.TargetSegment, null );
					}
					ebSource.SetContent( searched, targetRTL, false, false, false );
					EditContent target = SegmentConverter.Segment2Content( Data.Entry.SourceSegment, null );
					ebTarget.SetContent( target, sourceRTL, false, false, false );

					if( !SearchInTarget() ) {
						ebSource.AppendHLList( myHL );
						ebTarget.AppendHLList( ActualOtherSideHL( target ) );
						ebTarget.SetGrHL( Data.HL( true ) );
					} else {
						ebTarget.AppendHLList( myHL );
						ebSource.AppendHLList( ActualOtherSideHL( searched ) );
						ebSource.SetGrHL( Data.HL( false ) );
					}
				}

				// meta is filled only in the two-column layout, the only one in which it is
				// visible.
				meta.Data = Data;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ReadOnly {
			get {
				return true;
			}
		}

		#endregion ConcordanceData

		#region member controls

		public delegate void CaretRunOutAtTopHandler( Control sender, IEditBox eb, int x );
		public event CaretRunOutAtTopHandler CaretRunOutAtTop;
		/// <summary>
		/// x arrives relative to the edit box. Adding the box's Left moves it into row coordinates,
		/// and the row is passed as sender. Example: x = 12 in a box whose Left is 350 is raised as
		/// 362.
		/// </summary>
		private void onCaretRunOutAtTop( Control sender, int x ) {
			if( sender is IEditBox && CaretRunOutAtTop != null ) {
				CaretRunOutAtTop( this, sender as IEditBox, x + sender.Left );
			}
		}

		public delegate void CaretRunOutAtBottomHandler( Control sender, IEditBox eb, int x );
		public event CaretRunOutAtBottomHandler CaretRunOutAtBottom;
		private void onCaretRunOutAtBottom( Control sender, int x ) {
			if( sender is IEditBox && CaretRunOutAtBottom != null ) {
				CaretRunOutAtBottom( this, sender as IEditBox, x + sender.Left );
			}
		}

		/// <summary>
		/// xp and yp are row client coordinates. Only the boxes of the current layout are
		/// hit-tested, and the point is made relative to the box that contains it. A point over a
		/// separator or over meta is ignored.
		/// </summary>
		public void SimulateClick( int xp, int yp ) {

			if( Is3Column() ) {
				if( ( ebPrefix as Control ).Bounds.Contains( xp, yp ) ) {
					ebPrefix.SimulateClick( xp - ( ebPrefix as Control ).Left, yp - ( ebPrefix as Control ).Top );
				} else if( ( ebMiddle as Control ).Bounds.Contains( xp, yp ) ) {
					ebMiddle.SimulateClick( xp - ( ebMiddle as Control ).Left, yp - ( ebMiddle as Control ).Top );
				} else if( ( ebSuffix as Control ).Bounds.Contains( xp, yp ) ) {
					ebSuffix.SimulateClick( xp - ( ebSuffix as Control ).Left, yp - ( ebSuffix as Control ).Top );
				}
			} else {
				if( ( ebSource as Control ).Bounds.Contains( xp, yp ) ) {
					ebSource.SimulateClick( xp - ( ebSource as Control ).Left, yp - ( ebSource as Control ).Top );
				} else if( ( ebTarget as Control ).Bounds.Contains( xp, yp ) ) {
					ebTarget.SimulateClick( xp - ( ebTarget as Control ).Left, yp - ( ebTarget as Control ).Top );
				}
			}
		}

		public delegate bool GridNavigationKeyHandler( KeyEventArgs e, bool test );
		public event GridNavigationKeyHandler GridNavigationKey;
		/// <summary>
		/// Without a subscriber the key is reported as not handled.
		/// </summary>
		private bool eb_GridNavigationKey( KeyEventArgs e, bool test ) {
			bool res = false;
			if( GridNavigationKey != null ) {
				res = GridNavigationKey( e, test );
			}
			return res;
		}

		public event TabPressedHandler TabPressed;
		/// <summary>
		/// Focus goes back to the box of the active column after subscribers have been told, so the
		/// row keeps keyboard focus inside itself.
		/// </summary>
		private void eb_TabPressed( Control sender ) {
			if( TabPressed != null ) {
				TabPressed( this );
			}
			ActiveEB.SetFocus();
		}

		public event SelectionChangedHandler SelectionChanged;
		private void eb_SelectionChanged() {
			if( SelectionChanged != null ) {
				SelectionChanged();
			}
		}


		/// <summary>
		/// Maps the grid's active column to a box; Meta, NoField and any other value give null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEditBox ActiveEB {
			get {
				IEditBox ibeb = null;
				ConcordanceSettings.ColumnField ActiveField = GetActiveColumn();
				switch( ActiveField ) {
					case ConcordanceSettings.ColumnField.Middle:
						ibeb = ebMiddle;
						break;
					case ConcordanceSettings.ColumnField.Prefix:
						ibeb = ebPrefix;
						break;
					case ConcordanceSettings.ColumnField.Suffix:
						ibeb = ebSuffix;
						break;
					case ConcordanceSettings.ColumnField.Trgt:
						ibeb = ebTarget;
						break;
					case ConcordanceSettings.ColumnField.Src:
						ibeb = ebSource;
						break;
				}
				return ibeb;
			}
		}

		internal IEditBox SourceEB {
			get {
				return ebSource;
			}
		}
		internal IEditBox TargetEB {
			get {
				return ebTarget;
			}
		}
		internal IEditBox MiddleEB {
			get {
				return ebMiddle;
			}
		}


		/// <summary>
		/// In the three-column layout, a selection in any of the three split boxes counts as source
		/// selection. The target side has no box in that layout, so TargetHasSelection is false
		/// there.
		/// </summary>
		internal bool SourceHasSelection {
			get {
				if( Is3Column() ) {
					if( ebPrefix != null && ebPrefix.HasSelection ) {
						return true;
					}
					if( ebMiddle != null && ebMiddle.HasSelection ) {
						return true;
					}
					if( ebSuffix != null && ebSuffix.HasSelection ) {
						return true;
					}
				} else {
					if( ebSource != null && ebSource.HasSelection ) {
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Returns the selection of the first box that has one, checked in the order prefix,
		/// middle, suffix; with no selection the result is EditContent.EmptyContent.
		/// </summary>
		internal EditContent SourceSelectedContent {
			get {
				if( Is3Column() ) {
					if( ebPrefix != null && ebPrefix.HasSelection ) {
						return ebPrefix.SelectedContent;
					}
					if( ebMiddle != null && ebMiddle.HasSelection ) {
						return ebMiddle.SelectedContent;
					}
					if( ebSuffix != null && ebSuffix.HasSelection ) {
						return ebSuffix.SelectedContent;
					}
				} else {
					if( ebSource != null && ebSource.HasSelection ) {
						return ebSource.SelectedContent;
					}
				}
				return EditContent.EmptyContent;
			}
		}

		internal bool TargetHasSelection {
			get {
				if( !Is3Column() ) {
					if( ebTarget != null && ebTarget.HasSelection ) {
						return true;
					}
				}
				return false;
			}
		}
		internal EditContent TargetSelectedContent {
			get {
				if( !Is3Column() ) {
					if( ebTarget != null && ebTarget.HasSelection ) {
						return ebTarget.SelectedContent;
					}
				}
				return EditContent.EmptyContent;
			}
		}

		/// <summary>
		/// p is in row client coordinates. Only the current layout's boxes are tested, so a point
		/// over meta or a separator gives NoField.
		/// </summary>
		public ConcordanceSettings.ColumnField ColumnBelow( Point p ) {
			ConcordanceSettings.ColumnField res = ConcordanceSettings.ColumnField.NoField;
			if( Is3Column() ) {
				if( ( ebPrefix as Control ).Bounds.Contains( p ) ) {
					res = ConcordanceSettings.ColumnField.Prefix;
				} else if( ( ebMiddle as Control ).Bounds.Contains( p ) ) {
					res = ConcordanceSettings.ColumnField.Middle;
				} else if( ( ebSuffix as Control ).Bounds.Contains( p ) ) {
					res = ConcordanceSettings.ColumnField.Suffix;
				}
			} else if( ( ebSource as Control ).Bounds.Contains( p ) ) {
				res = ConcordanceSettings.ColumnField.Src;
			} else if( ( ebTarget as Control ).Bounds.Contains( p ) ) {
				res = ConcordanceSettings.ColumnField.Trgt;
			}

			return res;
		}

		#endregion member controls

		#endregion properties

		#region private and protected methods

		private void dummy() {
			DragDropH( null, null, false );
			DragOverH( null, null, false );
			ItemSizeChanged();
			KeyPressed( null, null );
			FlushEditedData( null );
			// To suppress warning
			bool dummy = blockItemSizeChanged;
		}

		#endregion private and protected methods

		#region private methods

		/// <summary>
		/// meta's position and size here are placeholders; SetSize sets its real bounds before the
		/// row is shown.
		/// </summary>
		private void initializeComponent() {
			this.meta = new Meta();
			this.SuspendLayout();
			// 
			// meta
			// 
			this.meta.Location = new System.Drawing.Point( 224, 76 );
			this.meta.Name = "metaCtrl";
			this.meta.Size = new System.Drawing.Size( 180, 60 );
			this.meta.TabIndex = 1;
			this.Controls.Add( this.meta );
			// 
			// ConcordanceRowControl
			// 
			this.Name = "ConcordanceRowControl";
			this.Size = new System.Drawing.Size( 412, 150 );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Every box is read-only, starts with the label background and takes text from the shared
		/// EditBoxTextProvider. tabIX gives the tab order, prefix through target.
		/// </summary>
		private IEditBox initializeEditBox( Language lang, string name, int tabIX ) {
			IEditBox res = EditBoxFactory.Create( lang, IMEStateHelper.GetCurrentIMEContext );
			Control myctrl = res as Control;
			res.BGColor = EditBoxColors.LabelBackground;
			res.Dirty = false;
			res.MaxHeight = 10;
			res.ReadOnly = true;
			res.Test = false;
			res.VPos = 0;
			myctrl.AllowDrop = true;
			myctrl.AutoSize = true;
			myctrl.BackColor = SystemColors.Window;
			myctrl.Location = new Point( 38, 4 );
			myctrl.Margin = new Padding( 0 );
			myctrl.Name = name;
			myctrl.Size = new Size( 151, 10 );

			myctrl.TabIndex = tabIX;
			res.TextProvider = EditBoxTextProvider.Instance;

			return res;
		}

		/// <summary>
		/// Prefix, middle and suffix hold pieces of the searched segment, so they use the source
		/// language as ebSource does; only ebTarget uses the target language.
		/// </summary>
		private void initializeEditBoxes( LanguagePair lp ) {
			ebPrefix = initializeEditBox( lp.Source, "ebPrefix", 1 );
			ebMiddle = initializeEditBox( lp.Source, "ebMiddle", 2 );
			ebSuffix = initializeEditBox( lp.Source, "ebSuffix", 3 );
			ebSource = initializeEditBox( lp.Source, "ebSource", 4 );
			ebTarget = initializeEditBox( lp.Target, "ebTarget", 5 );
			Controls.Add( ebPrefix as Control );
			Controls.Add( ebMiddle as Control );
			Controls.Add( ebSuffix as Control );
			Controls.Add( ebSource as Control );
			Controls.Add( ebTarget as Control );
		}

		/// <summary>
		/// Each box joins the row's SBH so that its mouse messages reach OnMouseMsg, and its caret,
		/// navigation, tab and selection events are routed through the row's own handlers.
		/// </summary>
		private void wireup( IEditBox eb ) {
			SBH.AddControlToSB( eb );
			eb.CaretRunOutAtTop += new RentaZo.Controls.EditBox.CaretRunOutAtTopHandler( onCaretRunOutAtTop );
			eb.CaretRunOutAtBottom += new RentaZo.Controls.EditBox.CaretRunOutAtBottomHandler( onCaretRunOutAtBottom );
			eb.GridNavigationKey += new RentaZo.Controls.EditBox.GridNavigationKeyHandler( eb_GridNavigationKey );
			eb.TabPressed += new TabPressedHandler( eb_TabPressed );
			eb.SelectionChanged += new SelectionChangedHandler( eb_SelectionChanged );
		}

		/// <summary>
		/// meta asks the row which side is searched, and the row asks its owner; with no owner
		/// handler the answer defaults to true.
		/// </summary>
		bool meta_SearchInTarget() {
			bool res = true;
			if( SearchInTarget != null ) {
				res = SearchInTarget();
			}

			return res;
		}

		#endregion private methods
	}
}
