/*
 * Edits one abbreviation list as free text in a multi-line box under a title label. Entries are
 * separated by spaces, and an entry that contains a space is wrapped in double quotes.
 * createTxtContent turns a list into that text and createListFromTxt parses it back, and SortList
 * uses both to switch the box between a sorted view and the order held in AbbrList. Setting
 * ListTitle refits the label through resize, while OnLoad does the first full placement.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RentaZo.Controls;
using Bridarix.Utils.GUI;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    /// <summary>
    /// User control which contains a textbox for inserting a list of abbreviations which ends with a point (.), eg.: masz., VIII.
    /// </summary>
    [RentaZoLocalized]
    public partial class SegmAbbreviationControlLong : SegmAbbreviationControl
    {
        /// <summary>
        /// The list name without any item
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [DefaultValue( "DefaultList" )]
        [Browsable( true )]
        [Category( "Abbreviations" )]
        public override string ListTitle
        {
            get { return listTitle; }
            set
            {
                // A new title can change the label's wrapped height, so resize runs after the text
                // is set.
                listTitle = value;
                lblListName.Text = listTitle;
                resize();
            } 
        }

        /// <summary>
        /// The internal name of the list (e.g.: simpleAbbreviations, endAbbreviations)
        /// </summary>
        [Browsable( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [DefaultValue( "Default" )]
        [Category( "Abbreviations" )]
        public override string ListName
        {
            get { return listName; }
            set { listName = value; }
        }

        public SegmAbbreviationControlLong()
        {
            InitializeComponent();
            if ( Bridarix.Utils.DesignHelper.IsDesigning() ) return;
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Only passes the three values to the base constructor; no other step of this class runs
        /// for this overload.
        /// </summary>
        public SegmAbbreviationControlLong(string listName, string listTitle, List<string> abbreviations)
            :base(listName, listTitle, abbreviations)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad( e );
            // The box is placed 3 px under the label before the label is moved to 0,0 and widened,
            // so it is measured from the label's designer position; a label at 0,0 that is 22 px
            // high puts the box at Top 25.
            txtListContent.Left = lblListName.Left;
            txtListContent.Top = lblListName.Bottom + 3;
            txtListContent.Width = Width - lblListName.Left;
            txtListContent.Height = Height - lblListName.Bottom;
            lblListName.Width = Width;
            lblListName.Top = 0;
            lblListName.Left = 0;
        }

        /// <summary>
        /// Sorts or reverts the list
        /// </summary>
        /// <param name="wasSorted">Indicates that the list was sorted</param>
        public override void SortList( bool wasSorted )
        {
            // With wasSorted false, the box's current text is parsed, sorted with the default
            // string comparer and written back; with wasSorted true, the box is refilled from
            // AbbrList. blockListChanged stays true across both text writes.
            blockListChanged = true;
            if ( !wasSorted )
            {
                List<string> sortedList = createListFromTxt( txtListContent.Text);
                sortedList.Sort();
                txtListContent.Text = createTxtContent( sortedList );
                isSorted = true;
            }
            else
            {
                txtListContent.Text = createTxtContent( AbbrList );
                isSorted = false;
            }

            blockListChanged = false;
        }

        protected override string createTxtContent(List<string> listContent)
        {
            // A null list and an empty list both give an empty string. Otherwise every entry is
            // followed by one space, so [masz., a b.] becomes: masz. "a b." with a trailing space.
            if ( listContent == null ) return "";
            if ( listContent.Count == 0 ) return "";

            StringBuilder sb = new StringBuilder();
            foreach ( string item in listContent )
            {
                if ( item.Contains( " " ) ) sb.Append( "\"" );
                sb.Append( item );
                if ( item.Contains( " " ) ) sb.Append( "\"" );
                sb.Append( " " );
            }

            return sb.ToString();
        }

        protected override List<string> createListFromTxt(string text)
        {
            // A double quote toggles quoted mode and is dropped, an unquoted space ends the entry,
            // and any other character is appended. Repeats are skipped, so first occurrences keep
            // their order: masz. "a b." masz. gives [masz., a b.]. Two spaces in a row add one
            // empty entry, and an unclosed quote makes the rest of the text a single entry.
            StringBuilder sbTemp = new StringBuilder();
            
            bool tempHasSpaceInItem = false;
            List<string> temp = new List<string>();

            for ( int i = 0; i < text.Length; i++ )
            {
                if ( text[i] == '"' ) tempHasSpaceInItem = !tempHasSpaceInItem;
                else if ( !tempHasSpaceInItem && text[i] == ' ' )
                {
                    if ( !temp.Contains( sbTemp.ToString() ) )
                        temp.Add( sbTemp.ToString() );
                    sbTemp.Clear();
                }
                else
                    sbTemp.Append( text[i] );
            }

            // Adds the last entry when the text does not end in a space; text built by
            // createTxtContent ends in one, so there the loop has already added it.
            if ( sbTemp.Length > 0 )
                if ( !temp.Contains( sbTemp.ToString() ) )
                    temp.Add( sbTemp.ToString() );

            return temp;
        }

        protected override bool listContainsItem(string abbr)
        {
            return false;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout( e );
        }

        protected override void resize()
        {
            // Fits the label to its text height and puts the box directly below it, without the 3
            // px gap that OnLoad uses.
            lblListName.Height = lblListName.PreferredHeight;
            txtListContent.Top = lblListName.Bottom;
            txtListContent.Left = lblListName.Left;
        }
    }
}
