/*
 * Shows a translation segment's status as a small grid. The top row holds a match-rate label with
 * a confirmation icon beside it. The bottom row holds warning, error, repetition and note icons,
 * with a filler panel below. Assigning DataSource stores the status object and calls
 * UpdateShownValues, which sets the label text and colour, the icons and the tooltips from it.
 * UpdateLayout runs on Layout and FontChanged, and when the padding or forced colour changes; it
 * sizes and places the parts from the image size and padding. Double-clicking an icon raises an
 * event or opens an editor that writes back into the status object, marks it dirty and refreshes
 * the control.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.Controls
{
	public class TranslationStatusCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label lblMatchRate;
		private PictureBox picConfirmed;
		private PictureBox picErrors;
		private PictureBox picNotes;
		private PictureBox picWarnings;
		private PictureBox picRepetition;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// All icons are taken from this list by fixed index, and image 0's width and height drive
		/// every size computed in UpdateLayout and GetMinimalHeight.
		/// </summary>
		private ImageList pictures;
		private ToolTip toolTip;

		/// <summary>
		/// A single editor dialog is created once in the constructor and reused for every note
		/// edit; at design time it stays null.
		/// </summary>
		private TextEditor textEditor;
		/// <summary>
		/// Pixels added on each side of an icon, so each box is image size plus twice this value.
		/// </summary>
		private int pictureBoxPadding;
		/// <summary>
		/// These five colours are reloaded from the user's appearance options at the start of every
		/// UpdateShownValues call, so option changes show on the next refresh.
		/// </summary>
		private Color colorMatchRateNotStarted;
		private Color colorMatchRatePreTranslated;
		private Color colorMatchRatePartiallyEdited;
		private Color colorMatchRateManuallyConfirmed;
        private Color colorMatchRateAssembledFromFragments;
		private Panel panelBottom;
		/// <summary>
		/// When true, clicks on the confirmation icon do not toggle the state, and the "not
		/// confirmed" tooltip is replaced by an empty one.
		/// </summary>
		private bool blockConfirm;
		
		/// <summary>
		/// When true, UpdateLayout paints the icons and bottom panel with ForcedBackgroundColor;
		/// when false it copies the grandparent's BackColor.
		/// </summary>
		public bool ForceBackgroundColor { get { return forceBackgroundColor; } set { forceBackgroundColor = value; } }
		private bool forceBackgroundColor;

		public Color ForcedBackgroundColor
		{
			get { return forcedBackgroundColor; }
			// The setter always lays out again, even when ForceBackgroundColor is false and the
			// colour is not used.
			set
			{
				forcedBackgroundColor = value;
				UpdateLayout();
			}
		}
		private Color forcedBackgroundColor = SystemColors.Window;

		public int PictureBoxPadding
		{
			get { return pictureBoxPadding; }
			// Layout runs only when the value actually changes.
			set 
			{
				if (pictureBoxPadding != value)
				{
					pictureBoxPadding = value;
					UpdateLayout();
				}
			}
		}

		public bool BlockConfirm { get { return blockConfirm; } set { blockConfirm = value; } }

		public TranslationStatusCtrl()
		{
			InitializeComponent();


			// At design time the method stops here, so the tooltip text, the editor and the
			// initial empty display are skipped.
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
			{
				return;
			}


			toolTip.SetToolTip(this.lblMatchRate, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.MatchRate"));

			this.textEditor = new TextEditor();
			// Assigning null goes through the property, so UpdateShownValues fills in the "0%"
			// placeholder display.
			this.DataSource = null;
			// Assigned to the field rather than the property, so no layout runs here; the next
			// Layout event uses this value.
			this.pictureBoxPadding = 2;
		}

		#region Private methods

		/// <summary>
		/// Joins the lines with "\n" between them and none at the end, e.g. "a","b" gives "a\nb";
		/// an empty collection gives "".
		/// </summary>
		private string AllLines(StringCollection lines)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < lines.Count; i++)
			{
				result.Append((i > 0 ? "\n" : "") + lines[i]);
			}
			return result.ToString();
		}

		#endregion

		#region Miscellaneous public methods
		
		/// <summary>
		/// Safe to call repeatedly: every icon and tooltip is set on each call, so the display
		/// always matches the current data source and flags.
		/// </summary>
		public void UpdateShownValues()
		{
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			RentaZo.Common.Application.ExtendedAppearanceOptions appearanceOptions = RentaZo.Common.Application.UserApplicationData.Instance.ExtendedAppearanceOptions;
			this.colorMatchRateNotStarted = appearanceOptions.StatNotStartedColor;
			this.colorMatchRatePreTranslated = appearanceOptions.StatPreTransColor;
			this.colorMatchRatePartiallyEdited = appearanceOptions.StatEditedColor;
			this.colorMatchRateManuallyConfirmed = appearanceOptions.StatConfirmedColor;
			this.colorMatchRateAssembledFromFragments = appearanceOptions.StatFragAssColor;

			if (this.dataSource != null)
			{
				// A "*" is prefixed only at 100 or more with multiple exact matches, e.g. 100 with
				// several matches gives "*100%", and 95 gives "95%".
				this.lblMatchRate.Text = (this.dataSource.MatchRate >= 100 && this.dataSource.MultipleExactMatches ? "*" : "") + this.dataSource.MatchRate + "%";
				// States not listed here leave the label's previous background colour unchanged.
				switch (dataSource.TranslationState)
				{
					case TranslationState.NotStarted :
					case TranslationState.NotInvolved:
						this.lblMatchRate.BackColor = colorMatchRateNotStarted;
						break;
					case TranslationState.PreTranslated :
					case TranslationState.NotTranslated:
					case TranslationState.PrefillZero:
						this.lblMatchRate.BackColor = colorMatchRatePreTranslated;
						break;
					case TranslationState.PartiallyEdited :
						this.lblMatchRate.BackColor = colorMatchRatePartiallyEdited;
						break;
					case TranslationState.ManuallyConfirmed :
						this.lblMatchRate.BackColor = colorMatchRateManuallyConfirmed;
						break;
					case TranslationState.AssembledFromFragments :
						this.lblMatchRate.BackColor = colorMatchRateAssembledFromFragments;
						break;
				}
				// Locked takes precedence over the translation state when choosing the
				// confirmation icon.
				if (dataSource.Locked)
				{
					this.picConfirmed.Image = this.pictures.Images[8];
				}
				else
				{
					if (dataSource.TranslationState == TranslationState.NotTranslated)
					{
						this.picConfirmed.Image = this.pictures.Images[9];
					}
					else if (dataSource.TranslationState == TranslationState.PrefillZero || dataSource.TranslationState == TranslationState.NotInvolved)
					{
						this.picConfirmed.Image = this.pictures.Images[10];
					}
					else if (dataSource.TranslationState == TranslationState.ManuallyConfirmed)
					{
                        this.picConfirmed.Image = dataSource.ProofRead ? this.pictures.Images[14] : this.pictures.Images[0];
					}
					else
					{
						this.picConfirmed.Image = this.pictures.Images[1];
					}
				}
				// The warning icon appears only when there are warnings other than find/replace
				// ones; image 2 or image 13 is chosen by whether any warning is not ignored.
				if (dataSource.Warnings != null)
				{
					if (dataSource.Warnings.CountNotFindReplaceWarning > 0)
					{
						if (dataSource.Warnings.CountNotIgnored > 0)
						{
							this.picWarnings.Image = this.pictures.Images[2];
						}
						else
						{
							this.picWarnings.Image = this.pictures.Images[13];
						}
					}
                    else
                    {
                        this.picWarnings.Image = null;
                    }
				}
				else
				{
					this.picWarnings.Image = null;
				}

                this.picErrors.Image = (dataSource.Errors != null && dataSource.Errors.CountNotIgnored > 0) ? this.pictures.Images[3] : null;

				if (dataSource.Repetition && !dataSource.Propagated) 
				{
					this.picRepetition.Image = this.pictures.Images[4];
				}
				else if (dataSource.Repetition && dataSource.Propagated) 
				{
					this.picRepetition.Image = this.pictures.Images[7];
                } 
                else
				{
					this.picRepetition.Image = null;
				}

				// Count minus CountNotFindReplaceWarning is the number of find/replace warnings;
				// when any exist, images 11 and 12 are used instead of 5 and 6, each pair split by
				// whether the note is non-empty.
				if (dataSource != null && dataSource.Warnings != null && dataSource.Warnings.Count - dataSource.Warnings.CountNotFindReplaceWarning > 0)
				{
					picNotes.Image = (dataSource.Note != null && dataSource.Note.Length > 0 ? pictures.Images[11] : pictures.Images[12]);
				}
				else
				{
					picNotes.Image = (dataSource.Note != null && dataSource.Note.Length > 0 ? pictures.Images[5] : pictures.Images[6]);
				}
			}
			else
			{
				// With no data source, only the confirmation icon keeps an image, and the label
				// reads "0%".
				this.lblMatchRate.Text = "0%";
				picConfirmed.Image = pictures.Images[1];
				picErrors.Image = null;
				picRepetition.Image = null;
				picNotes.Image = null;
				picWarnings.Image = null;
			}
			
			// Tooltips are set after the icons for both the null and the non-null case, so stale
			// tooltip text from a previous data source is always replaced.
			if (this.dataSource != null && dataSource.TranslationState == TranslationState.ManuallyConfirmed)
			{
				toolTip.SetToolTip(picConfirmed, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.Confirmed"));
			}
			else if (!this.blockConfirm)
			{
				toolTip.SetToolTip(picConfirmed, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.NotConfirmed"));
			}
			else
			{
				toolTip.SetToolTip(picConfirmed, "");
			}
            if (this.dataSource != null && dataSource.Errors != null && dataSource.Errors.CountNotIgnored > 0)
			{
                // The format string gets the total count first and the not-ignored count second.
                toolTip.SetToolTip(picErrors, string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.Error"), dataSource.Errors.Count, dataSource.Errors.CountNotIgnored));
			}
			else
			{
				toolTip.SetToolTip(picErrors, "");
			}
			if (this.dataSource != null && this.dataSource.Note != null && this.dataSource.Note.Length > 0)
			{
				// The note text itself is shown, followed by the resource suffix.
				toolTip.SetToolTip(picNotes, dataSource.Note + RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.HasNote"));
			}
			else
			{
				toolTip.SetToolTip(picNotes, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.NoNotes"));
			}
			if (dataSource != null && dataSource.Warnings != null && dataSource.Warnings.CountNotFindReplaceWarning > 0)
			{
				// The total count is passed even though the icon ignores find/replace warnings.
				toolTip.SetToolTip(picWarnings, string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.Warning"), dataSource.Warnings.Count, dataSource.Warnings.CountNotIgnored));
			}
			else
			{
				toolTip.SetToolTip(picWarnings, "");
			}
			if (dataSource != null && dataSource.Repetition)
			{
				toolTip.SetToolTip(picRepetition, RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationStatusCtrl.Repetition"));
			}
			else
			{
				toolTip.SetToolTip(picRepetition, "");
			}
		}

		/// <summary>
		/// The result is twice the larger of the label height and the padded icon height, plus one
		/// pixel gap. For example, 16-pixel images with padding 2 give 2*16+8+1 = 41, which beats a
		/// 13-pixel label's 27.
		/// </summary>
		public int GetMinimalHeight()
		{
			return Math.Max(2 * this.lblMatchRate.PreferredHeight + 1, 2 * this.pictures.Images[0].Height + 4 * pictureBoxPadding + 1);
		}

		public void UpdateLayout()
		{
			int w = this.pictures.Images[0].Width;
			int h = this.pictures.Images[0].Height;
			// A new font is compared with the current one and disposed when equal, so repeated
			// layout passes do not leave an unused font object behind each time.
			Font matchRateFont = new Font("MS Sans Serif", 8.25f);
			if (matchRateFont.Equals(this.lblMatchRate.Font))
			{
				matchRateFont.Dispose();
			}
			else
			{
				this.lblMatchRate.Font = matchRateFont;
			}
			string originalText = this.lblMatchRate.Text;
			// The label is sized with "100%" as its text and restored at the end, so the width
			// does not jump as the shown rate changes.
			this.lblMatchRate.Text = "100%";
			// For example, with 16-pixel images and padding 2 the label is at least 3*16+12-1 = 59
			// wide. The confirmation box is then max((59+1)/3, 20) = 20, and the control is
			// 59+20+1 = 80 wide.
			this.lblMatchRate.Width = Math.Max(this.lblMatchRate.PreferredWidth, 3 * w + 6 * pictureBoxPadding - 1);
			this.lblMatchRate.Height = Math.Max(this.lblMatchRate.PreferredHeight, h + 2 * pictureBoxPadding);

			this.picConfirmed.Width = Math.Max((this.lblMatchRate.Width + 1) / 3, w + 2 * pictureBoxPadding);
			this.picConfirmed.Height = Math.Max(this.lblMatchRate.Height, h + 2 * pictureBoxPadding);

			this.picErrors.Width = this.picConfirmed.Width;
			this.picErrors.Height = this.picConfirmed.Height;

			this.picNotes.Width = this.picConfirmed.Width;
			this.picNotes.Height = this.picErrors.Height;

			// The warning box takes whatever width the bottom row has left, so the bottom row
			// matches the top row's label width plus its one-pixel gap.
			this.picWarnings.Width = this.lblMatchRate.Width + 1 - this.picErrors.Width - this.picNotes.Width;
			this.picWarnings.Height = this.picErrors.Height;

            this.picRepetition.Width = this.picConfirmed.Width;
            this.picRepetition.Height = this.picErrors.Height;

			this.Width = this.lblMatchRate.Width + this.picConfirmed.Width + 1;
			// The control never shrinks below its current client height, and the bottom panel
			// absorbs any extra height.
			this.Height = Math.Max(this.lblMatchRate.Height + this.picErrors.Height + 1, this.ClientSize.Height);

			this.panelBottom.Width = this.ClientSize.Width;
			this.panelBottom.Height = this.ClientSize.Height - this.lblMatchRate.Height - this.picErrors.Height - 1;

			// The match-rate label is never recoloured here, because its background shows the
			// translation state.
			if (!forceBackgroundColor)
			{
				// Without a grandparent, the icons keep whatever background they had.
				if (Parent != null && Parent.Parent != null)
				{
					panelBottom.BackColor = this.Parent.Parent.BackColor;
					picConfirmed.BackColor = this.Parent.Parent.BackColor;
					picErrors.BackColor = this.Parent.Parent.BackColor;
					picNotes.BackColor = this.Parent.Parent.BackColor;
					picWarnings.BackColor = this.Parent.Parent.BackColor;
                    picRepetition.BackColor = this.Parent.Parent.BackColor;
				}
			}
			else
			{
				panelBottom.BackColor = forcedBackgroundColor;
				picConfirmed.BackColor = forcedBackgroundColor;
				picErrors.BackColor = forcedBackgroundColor;
				picNotes.BackColor = forcedBackgroundColor;
				picWarnings.BackColor = forcedBackgroundColor;
                picRepetition.BackColor = forcedBackgroundColor;
            }
			// The top row is the label, a one-pixel gap, then the confirmation icon. The bottom
			// row starts one pixel below and runs warnings, errors, repetition and notes from left
			// to right.
			this.picConfirmed.Left = this.lblMatchRate.Width+1;
			this.picConfirmed.Top = 0;
			
			this.picWarnings.Left = 0;
			this.picWarnings.Top = this.picConfirmed.Height+1;


			this.picErrors.Left = this.picWarnings.Width;
			this.picErrors.Top = this.picConfirmed.Height+1;
            
            this.picRepetition.Left = picErrors.Left + picErrors.Width;
            this.picRepetition.Top = this.picConfirmed.Height + 1;

			this.picNotes.Left = this.picRepetition.Left + this.picRepetition.Width;
			this.picNotes.Top = this.picConfirmed.Height+1;

			this.panelBottom.Left = 0;
			this.panelBottom.Top = this.picErrors.Bottom;

			this.lblMatchRate.Text = originalText;
		}
		#endregion

		#region Event handling

		/// <summary>
		/// These events are raised with null or a plain value as the argument, so handlers must
		/// read the state from the sender's DataSource.
		/// </summary>
		public event Status_LockChangedEventHandler Status_LockChanged;
		public event Status_ConfirmationChangedEventHandler Status_ConfirmationChanged;
		public event Status_NoteChangedEventHandler Status_NoteChanged;
		public event Status_ErrorWarningChangedEventHandler Status_ErrorWarningChanged;
		public event Status_SegmentCheckRequestedEventHandler Status_SegmentCheckRequested;

		#endregion


		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing the container releases the image list and tooltip created with it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( TranslationStatusCtrl ) );
            this.picConfirmed = new System.Windows.Forms.PictureBox();
            this.pictures = new System.Windows.Forms.ImageList( this.components );
            this.picErrors = new System.Windows.Forms.PictureBox();
            this.picNotes = new System.Windows.Forms.PictureBox();
            this.picWarnings = new System.Windows.Forms.PictureBox();
            this.lblMatchRate = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip( this.components );
            this.picRepetition = new System.Windows.Forms.PictureBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            ( (System.ComponentModel.ISupportInitialize)( this.picConfirmed ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picErrors ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picNotes ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picWarnings ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picRepetition ) ).BeginInit();
            this.SuspendLayout();
            // 
            // picConfirmed
            // 
            this.picConfirmed.BackColor = System.Drawing.Color.White;
            this.picConfirmed.Location = new System.Drawing.Point( 60, 0 );
            this.picConfirmed.Name = "picConfirmed";
            this.picConfirmed.Size = new System.Drawing.Size( 20, 20 );
            this.picConfirmed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picConfirmed.TabIndex = 1;
            this.picConfirmed.TabStop = false;
            this.picConfirmed.DoubleClick += new System.EventHandler( this.picConfirmed_DoubleClick );
            // 
            // pictures
            // 
            this.pictures.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "pictures.ImageStream" ) ) );
            this.pictures.TransparentColor = System.Drawing.Color.Transparent;
            this.pictures.Images.SetKeyName( 0, "" );
            this.pictures.Images.SetKeyName( 1, "" );
            this.pictures.Images.SetKeyName( 2, "statusWarning.gif" );
            this.pictures.Images.SetKeyName( 3, "" );
            this.pictures.Images.SetKeyName( 4, "" );
            this.pictures.Images.SetKeyName( 5, "" );
            this.pictures.Images.SetKeyName( 6, "" );
            this.pictures.Images.SetKeyName( 7, "" );
            this.pictures.Images.SetKeyName( 8, "statusLocked.gif" );
            this.pictures.Images.SetKeyName( 9, "statusJoined.gif" );
            this.pictures.Images.SetKeyName( 10, "statusSplit.gif" );
            this.pictures.Images.SetKeyName( 11, "statusCommentFind.gif" );
            this.pictures.Images.SetKeyName( 12, "statusNoCommentFind.gif" );
            this.pictures.Images.SetKeyName( 13, "statusWarningSuppressed.gif" );
            this.pictures.Images.SetKeyName( 14, "icon_proofread.gif" );
            // 
            // picErrors
            // 
            this.picErrors.BackColor = System.Drawing.Color.White;
            this.picErrors.Location = new System.Drawing.Point( 20, 21 );
            this.picErrors.Name = "picErrors";
            this.picErrors.Size = new System.Drawing.Size( 20, 20 );
            this.picErrors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picErrors.TabIndex = 2;
            this.picErrors.TabStop = false;
            this.picErrors.DoubleClick += new System.EventHandler( this.picErrors_DoubleClick );
            // 
            // picNotes
            // 
            this.picNotes.BackColor = System.Drawing.Color.White;
            this.picNotes.Location = new System.Drawing.Point( 60, 21 );
            this.picNotes.Name = "picNotes";
            this.picNotes.Size = new System.Drawing.Size( 20, 20 );
            this.picNotes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picNotes.TabIndex = 3;
            this.picNotes.TabStop = false;
            this.picNotes.DoubleClick += new System.EventHandler( this.picNotes_DoubleClick );
            // 
            // picWarnings
            // 
            this.picWarnings.BackColor = System.Drawing.Color.White;
            this.picWarnings.Location = new System.Drawing.Point( 0, 21 );
            this.picWarnings.Name = "picWarnings";
            this.picWarnings.Size = new System.Drawing.Size( 20, 20 );
            this.picWarnings.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picWarnings.TabIndex = 4;
            this.picWarnings.TabStop = false;
            this.picWarnings.DoubleClick += new System.EventHandler( this.picWarnings_DoubleClick );
            // 
            // lblMatchRate
            // 
            this.lblMatchRate.BackColor = System.Drawing.Color.White;
            this.lblMatchRate.Location = new System.Drawing.Point( 0, 0 );
            this.lblMatchRate.Name = "lblMatchRate";
            this.lblMatchRate.Size = new System.Drawing.Size( 59, 20 );
            this.lblMatchRate.TabIndex = 0;
            this.lblMatchRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip( this.lblMatchRate, "Match rate." );
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 0;
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 500;
            // 
            // picRepetition
            // 
            this.picRepetition.BackColor = System.Drawing.Color.White;
            this.picRepetition.Location = new System.Drawing.Point( 40, 21 );
            this.picRepetition.Name = "picRepetition";
            this.picRepetition.Size = new System.Drawing.Size( 20, 20 );
            this.picRepetition.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picRepetition.TabIndex = 5;
            this.picRepetition.TabStop = false;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.White;
            this.panelBottom.Location = new System.Drawing.Point( 0, 41 );
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size( 80, 20 );
            this.panelBottom.TabIndex = 6;
            // 
            // TranslationStatusCtrl
            // 
            this.BackColor = System.Drawing.Color.Silver;
            this.Controls.Add( this.panelBottom );
            this.Controls.Add( this.picRepetition );
            this.Controls.Add( this.lblMatchRate );
            this.Controls.Add( this.picWarnings );
            this.Controls.Add( this.picNotes );
            this.Controls.Add( this.picErrors );
            this.Controls.Add( this.picConfirmed );
            this.Name = "TranslationStatusCtrl";
            this.Size = new System.Drawing.Size( 80, 61 );
            this.Layout += new System.Windows.Forms.LayoutEventHandler( this.Status_Layout );
            this.FontChanged += new System.EventHandler( this.Status_FontChanged );
            ( (System.ComponentModel.ISupportInitialize)( this.picConfirmed ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picErrors ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picNotes ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picWarnings ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.picRepetition ) ).EndInit();
            this.ResumeLayout( false );
        }


		#endregion

		#region DataSource property

		/// <summary>
		/// Every assignment refreshes the display, including reassigning the same object after it
		/// was changed elsewhere.
		/// </summary>
		public TranslationSegmentStatus DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				UpdateShownValues();
			}
		}
		private TranslationSegmentStatus dataSource;

		#endregion

		private void Status_FontChanged(object sender, System.EventArgs e)
		{
			UpdateLayout();
		}

		/// <summary>
		/// Toggles between ManuallyConfirmed and PartiallyEdited. Confirming also sets ProofRead
		/// when the user is a proofreader, and unconfirming always clears ProofRead. It does
		/// nothing while BlockConfirm is set or there is no data source.
		/// </summary>
		private void picConfirmed_Click(object sender, System.EventArgs e)
		{
			if (this.dataSource != null && !BlockConfirm)
			{
				if (this.dataSource.TranslationState != TranslationState.ManuallyConfirmed)
				{
					this.dataSource.TranslationState = TranslationState.ManuallyConfirmed;
                    if (this.dataSource.DocumentStatusInfo.UserIsProofreader)
                    {
                        this.dataSource.ProofRead = true;
                    }
				}
				else
				{
					this.dataSource.TranslationState = TranslationState.PartiallyEdited;
                    this.dataSource.ProofRead = false;
				}
                this.dataSource.dirty = true;
				this.UpdateShownValues();
				if (this.Status_ConfirmationChanged != null)
				{
					this.Status_ConfirmationChanged(this, null);
				}
			}
        }

		private void Status_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			UpdateLayout();
		}

		/// <summary>
		/// The check request is raised before Errors is read, so any errors its handlers set are
		/// taken into account.
		/// </summary>
		private void picErrors_DoubleClick(object sender, System.EventArgs e)
		{
            if (this.Status_SegmentCheckRequested != null)
            {
                this.Status_SegmentCheckRequested(this, null);
            }

            if (this.dataSource != null && this.dataSource.Errors != null && this.dataSource.Errors.Count > 0)
			{
				// The surrounding grid is saved before the dialog opens; it is found either as the
				// grandparent or through a horizontal editing parent.
				if (this.Parent.Parent is TranslationGrid)
				{
					((TranslationGrid) this.Parent.Parent).SaveData();
				}
				else if (this.Parent is HorizontalEditingControl)
				{
					((HorizontalEditingControl) this.Parent).TranslationGrid.SaveData();
				}
				
				ErrorWarningListForm errorForm = new ErrorWarningListForm();
				errorForm.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "RentaZo.Controls.ErrorWarning.Error");
				errorForm.DataSource = this.dataSource.Errors;
				errorForm.ShowDialog(RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm);
				// The collection the dialog returns replaces Errors, then the segment is marked
				// dirty and redrawn.
				this.dataSource.Errors = errorForm.DataSource;
				errorForm.Dispose();
                this.dataSource.dirty = true;
				this.UpdateShownValues();
				if (this.Status_ErrorWarningChanged != null)
				{
					this.Status_ErrorWarningChanged(this, null);
				}
			}
		}

		public void picWarnings_DoubleClick(object sender, System.EventArgs e)
		{
            if (this.Status_SegmentCheckRequested != null)
            {
                this.Status_SegmentCheckRequested(this, null);
            }

            // The condition matches the one that shows the warning icon, so a double-click does
            // nothing when no icon is visible.
            if (this.dataSource != null && this.dataSource.Warnings != null && this.dataSource.Warnings.CountNotFindReplaceWarning > 0)
			{
				if (this.Parent.Parent is TranslationGrid)
				{
					((TranslationGrid) this.Parent.Parent).SaveData();
				}
				else if (this.Parent is HorizontalEditingControl)
				{
					((HorizontalEditingControl) this.Parent).TranslationGrid.SaveData();
				}
				
				ErrorWarningListForm warningForm = new ErrorWarningListForm();
				warningForm.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "RentaZo.Controls.ErrorWarning.Warning");
				// The dialog edits a shallow clone with the find/replace warnings removed, and its
				// result replaces Warnings.
				SegmentInfoCollection warnings = this.dataSource.Warnings.ShallowClone();
				warnings.ClearFindReplaceWarnings();
				warningForm.DataSource = warnings;
				warningForm.ShowDialog(RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm);
				this.dataSource.Warnings = warningForm.DataSource;
				warningForm.Dispose();
                this.dataSource.dirty = true;
				this.UpdateShownValues();
				if (this.Status_ErrorWarningChanged != null)
				{
					this.Status_ErrorWarningChanged(this, null);
				}
			}
        }

		public void picNotes_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.dataSource != null)
			{
				if (this.Parent.Parent is TranslationGrid)
				{
					((TranslationGrid) this.Parent.Parent).SaveData();
				}
				else if (this.Parent is HorizontalEditingControl)
				{
					((HorizontalEditingControl) this.Parent).TranslationGrid.SaveData();
				}
				// Null becomes empty so the editor always receives text. On OK, empty text is
				// stored back as null, so an empty note after editing is always null.
				if (this.dataSource.Note == null)
				{
					this.dataSource.Note = "";
				}
				textEditor.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "RentaZo.Project.AddCommentsForm.Caption");
				textEditor.FullText = this.dataSource.Note;
				textEditor.ReadOnly = false;
				if (textEditor.ShowDialog() == DialogResult.OK)
				{
					if (textEditor.FullText == "")
					{
						this.dataSource.Note = null;
					}
					else
					{
						this.dataSource.Note = textEditor.FullText;
					}
                    this.dataSource.dirty = true;
					this.UpdateShownValues();
					if (this.Status_NoteChanged != null)
					{
						this.Status_NoteChanged(this, this.dataSource.Note);
					}
				}
			}
        }

		/// <summary>
		/// Only raises the event with the requested new lock state; this method does not change
		/// Locked itself.
		/// </summary>
		private void picConfirmed_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.dataSource != null && Status_LockChanged != null)
			{
				Status_LockChanged(this, !this.dataSource.Locked);
			}
        }
	}

	#region Public delegates for status control.

	// The five Status_*EventHandler delegates (lock, confirmation, note, error/warning, segment
	// check requested) stand in StatusChergeContainer.cs (built), with EventArgs for the dummy
	// argument; this control raises them with null there.

	#endregion

}
