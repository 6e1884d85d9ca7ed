using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Controls {
    /// <summary>
    /// The text model behind PlaceholderControl: a naming rule made of plain characters and placeholders,
    /// shown either with localized placeholder names or with their values (written from its callers; no part holds it).
    /// Bitmaps give, per shown character, 0 for plain text, the (1-based) index of a known placeholder,
    /// or the negative index of an unknown one.
    /// </summary>
    public class PlaceholderControlModel {
        private class Token {
            public string Text;        // plain character, or the raw text of an unknown placeholder
            public string Identifier;  // known placeholder, else null
            public bool IsUnknownPlaceholder;
        }

        private List<Token> tokens = new List<Token>();

        public List<PlaceholderDescriptor> AvailablePlaceholders { get; private set; }
        public char PlaceholderOpeningChar { get; set; }
        public char PlaceholderClosingChar { get; set; }
        public char PlaceholderSeparatorChar { get; set; }
        public bool ClosingCharPressed { get; set; }

        /// <summary>Bitmap of the text last returned by GetLocalizedString.</summary>
        public List<int> LocalizedBitmap { get; private set; }
        /// <summary>Bitmap of the text last returned by GetReplacedString.</summary>
        public List<int> ReplacedBitmap { get; private set; }

        /// <summary>
        /// Placeholders in the text may be written with their identifier or their localized name.
        /// </summary>
        public PlaceholderControlModel( string text, IEnumerable<PlaceholderDescriptor> placeholders ) {
            AvailablePlaceholders = placeholders.ToList();
            PlaceholderOpeningChar = '{';
            PlaceholderClosingChar = '}';
            PlaceholderSeparatorChar = '_';
            LocalizedBitmap = new List<int>();
            ReplacedBitmap = new List<int>();
            parse( text );
        }

        /// <summary>The naming rule, placeholders written with their identifiers.</summary>
        public string Model {
            get {
                var sb = new StringBuilder();
                foreach ( var token in tokens ) {
                    sb.Append( token.Identifier != null ? PlaceholderOpeningChar + token.Identifier + PlaceholderClosingChar : token.Text );
                }
                return sb.ToString();
            }
        }

        public string GetLocalizedString() {
            List<int> bitmap;
            var text = render( false, out bitmap );
            LocalizedBitmap = bitmap;
            return text;
        }

        public string GetReplacedString() {
            List<int> bitmap;
            var text = render( true, out bitmap );
            ReplacedBitmap = bitmap;
            return text;
        }

        /// <summary>Empties the naming rule (the last bitmaps stay until the text is shown again).</summary>
        public void Clear() {
            tokens.Clear();
        }

        /// <summary>
        /// Inserts the placeholder at a position of the shown text (after any placeholder the position falls in);
        /// returns the length the shown text grew by.
        /// </summary>
        public int InsertPlaceholder( PlaceholderDescriptor placeholder, int position, bool replaced, bool atEnd ) {
            int oldLength = displayLength( replaced );
            int index = tokenIndexAt( position, replaced );
            tokens.Insert( index, new Token { Identifier = placeholder.Identifier } );
            return displayLength( replaced ) - oldLength;
        }

        /// <summary>
        /// Inserts plain text at a position of the shown text; placeholders typed in it are recognized.
        /// Returns how far the caret must move beyond the typed text.
        /// </summary>
        public int InsertString( string text, int position, bool replaced ) {
            int oldLength = displayLength( replaced );
            int index = tokenIndexAt( position, replaced );
            tokens.InsertRange( index, text.Select( c => new Token { Text = c.ToString() } ) );
            parse( Model );
            return displayLength( replaced ) - oldLength - text.Length;
        }

        /// <summary>
        /// Removes a range of the shown text; a placeholder it touches goes as a whole. Returns the removed length.
        /// </summary>
        public int RemoveStringFromModel( int start, int length, bool replaced ) {
            int oldLength = displayLength( replaced );
            int pos = 0;
            var kept = new List<Token>();
            foreach ( var token in tokens ) {
                int len = tokenText( token, replaced ).Length;
                bool touched = len == 0 ? ( pos >= start && pos < start + length ) : ( pos < start + length && pos + len > start );
                if ( !touched ) {
                    kept.Add( token );
                }
                pos += len;
            }
            tokens = kept;
            parse( Model );
            return oldLength - displayLength( replaced );
        }

        private void parse( string text ) {
            tokens = new List<Token>();
            int i = 0;
            while ( i < text.Length ) {
                if ( text[i] == PlaceholderOpeningChar ) {
                    int close = text.IndexOf( PlaceholderClosingChar, i + 1 );
                    if ( close > i ) {
                        string name = text.Substring( i + 1, close - i - 1 );
                        var descriptor = AvailablePlaceholders.FirstOrDefault( p => p.Identifier == name )
                                         ?? AvailablePlaceholders.FirstOrDefault( p => p.LocalizedUIString == name );
                        if ( descriptor != null ) {
                            tokens.Add( new Token { Identifier = descriptor.Identifier } );
                        } else {
                            tokens.Add( new Token { Text = text.Substring( i, close - i + 1 ), IsUnknownPlaceholder = true } );
                        }
                        i = close + 1;
                        continue;
                    }
                }
                tokens.Add( new Token { Text = text[i].ToString() } );
                i++;
            }
        }

        private string tokenText( Token token, bool replaced ) {
            if ( token.Identifier == null ) {
                return token.Text;
            }
            var descriptor = AvailablePlaceholders.FirstOrDefault( p => p.Identifier == token.Identifier );
            if ( descriptor == null ) {
                return PlaceholderOpeningChar + token.Identifier + PlaceholderClosingChar;
            }
            return replaced ? ( descriptor.ReplacedPlaceholderValue ?? string.Empty )
                            : PlaceholderOpeningChar + descriptor.LocalizedUIString + PlaceholderClosingChar;
        }

        private string render( bool replaced, out List<int> bitmap ) {
            var sb = new StringBuilder();
            bitmap = new List<int>();
            for ( int i = 0; i < tokens.Count; i++ ) {
                var token = tokens[i];
                string text = tokenText( token, replaced );
                int mark = token.Identifier != null ? i + 1 : token.IsUnknownPlaceholder ? -( i + 1 ) : 0;
                sb.Append( text );
                bitmap.AddRange( Enumerable.Repeat( mark, text.Length ) );
            }
            return sb.ToString();
        }

        private int displayLength( bool replaced ) {
            return tokens.Sum( t => tokenText( t, replaced ).Length );
        }

        /// <summary>Index of the token a shown position starts; a position inside a placeholder moves past it.</summary>
        private int tokenIndexAt( int position, bool replaced ) {
            int pos = 0;
            for ( int i = 0; i < tokens.Count; i++ ) {
                if ( pos >= position ) {
                    return i;
                }
                pos += tokenText( tokens[i], replaced ).Length;
            }
            return tokens.Count;
        }
    }
}
