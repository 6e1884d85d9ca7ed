/*
 * Adds leverage PIs to a segmented XML document and writes the result to a temporary file whose
 * path is returned. PrintBlockLeverageInfo reads the document node by node and buffers each
 * element block; text made only of "#L<n>#" labels is matched against the segment list to find the
 * block's worst match rate, which is written as a blockstart/blockend PI pair around the block.
 * The segment cursor (segmentIdx, segmentPartIdx) only moves forward, so label texts must appear
 * in the same order as the segments. A second pass numbers the blockstart/blockend pairs, and
 * static helpers build per-segment PIs and strip all four leverage PI names from a file.
 */
namespace RentaZo.DocConverters.XML
{
	using RentaZo.Common;
	using RentaZo.DocConverterFramework.Sdk;
	using RentaZo.DocConverterFramework.Sdk.XmlUtils;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Abstractions;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;


	/// <summary>
	/// fixedBlockIdx and idxStack are never reset, so a second PrintBlockLeverageInfo call on the
	/// same instance continues block numbering from the first call and writes to the same temporary
	/// path.
	/// </summary>
	public class LeverageInfoGenerator
	{
		private readonly string segmentedFilePath;
		private readonly string newMrdPath;
		private readonly LeverageExportOptions exportOptions;

		private const string LabelRegexPattern = @"(?<label>#L[0-9]+#)";
		/// <summary>
		/// Matches text that holds only labels and whitespace, such as " #L3# #L4#\n", anchored at
		/// both ends.
		/// </summary>
		private const string LabelsRegexPattern = @"(?<labels>^( |\r|\n|\t)*(#L[0-9]+#( |\r|\n|\t)*)+$)";

		private const string BlockStart = "blockstart";
		private const string BlockEnd = "blockend";

		private const string SegmentStart = "segstart";
		private const string SegmentEnd = "segend";

		/// <summary>
		/// The PI names that StripDocumentOfLeveragePIs removes; IsLeveragePI compares them against
		/// the text between "&lt;?" and the first space.
		/// </summary>
		private readonly static string[] LeveragePINames =
			new string[]
			{
				"blockstart",
				"blockend",
				"segstart",
				"segend"
			};




		private readonly IFileSystem fileSystem;
		private RentaZoXmlReader reader;

		/// <summary>
		/// Cursor into segmentedText: the segment index and the part within it, advanced only by
		/// GetSegmentCountForLabels.
		/// </summary>
		private int segmentIdx;
		private int segmentPartIdx;

		/// <summary>
		/// Blocks are numbered from 1; the stack lets each blockend take the number of the
		/// blockstart it closes, so nested blocks pair correctly.
		/// </summary>
		private int fixedBlockIdx = 1;
		private readonly Stack<int> idxStack = new Stack<int>();

		private ExSegmentCollection segmentedText;
		private ExTranslationStatusCollection status;




		public LeverageInfoGenerator( string segmentedFilePath, LeverageExportOptions exportOptions )
		{
			this.fileSystem = DocConverterFileSystem.Default;

			this.segmentedFilePath = segmentedFilePath;
			this.newMrdPath = Bridarix.Utils.TempPathHelper.GetTempFileNameC( null );

			this.exportOptions = exportOptions;
		}

        /// <summary>
        /// Resets the segment cursor and binds the segments and statuses whose indexes must match,
        /// then runs both passes and returns the temporary file path.
        /// </summary>
        public string PrintBlockLeverageInfo(ExSegmentCollection segmentedText, ExTranslationStatusCollection status)
		{
			this.segmentIdx = 0;
			this.segmentPartIdx = 0;
			this.segmentedText = segmentedText;
			this.status = status;

			if ( string.IsNullOrEmpty( this.segmentedFilePath ) )
			{
				throw new InvalidOperationException( "The segmented file path is not set." );
			}

			// When RemoveExistingPIs is set the file is opened directly; otherwise a copy with
			// every non-declaration PI removed is read.
			using ( this.reader = new RentaZoXmlReader( new StreamReader( ( exportOptions.RemoveExistingPIs )
				? this.fileSystem.File.OpenRead( this.segmentedFilePath )
				: this.StripDocumentOfPIs() ), null, false ) )
			{
				using ( var stream = new MemoryStream() )
				{
					using ( var writer = new StreamWriter( stream, Encoding.Unicode ) )
					{
						this.reader.Read();

						while ( !this.reader.EOF )
						{
							// Each start tag met at this level begins a block;
							// AddLeverageInfoToBlock consumes everything through its close tag, so
							// the loop resumes after the block.
							if ( this.reader.State == RentaZoXmlReaderStates.stag )
							{
								this.AddLeverageInfoToBlock( writer );
							}
							else
							{
								this.CopyNode( this.reader, writer );
							}
						}

						// moving everything the streamWriter has in its buffer
						// to the memory stream it's using
						writer.Flush();
						// and then rewind the stream back to the beginning
						stream.Seek( 0, SeekOrigin.Begin );

						// Second pass: copies the buffered output to newMrdPath and numbers the
						// block PIs.
						this.FixBlockIndeces( stream );
					}
				}
			}

			return this.newMrdPath;
		}




		/// <summary>
		/// Buffers the whole block in memory because the blockstart PI, which carries the worst
		/// rate, must be written before content that is only known after the close tag.
		/// int.MaxValue means no label text was found, and then no PIs are written.
		/// </summary>
		private void AddLeverageInfoToBlock( StreamWriter writer )
		{
			int blockMatchRate = int.MaxValue;
			using ( var memoryStream = new MemoryStream() )
			using ( var memoryWriter = new StreamWriter( memoryStream, Encoding.Unicode ) )
			{
				// stuff for block badness
				string startTag = this.reader.Name;
				memoryWriter.Write( this.reader.FullValue );

				this.reader.Read();

				// We read until we reach the end tag once more
				// Or until the end of file
				while ( this.reader.State != RentaZoXmlReaderStates.stag
					|| this.reader.Tag.Type != RentaZoXmlITagType.Close
					)
				{
					if ( this.reader.State == RentaZoXmlReaderStates.stag )
					{
						switch ( this.reader.Tag.Type )
						{
							// The nested block gets its own PIs and its own local worst rate; its
							// labels do not change this block's rate.
							case RentaZoXmlITagType.OpenClose:
								// using recursion to handle nested blocks
								this.AddLeverageInfoToBlock( memoryWriter );
								break;
							case RentaZoXmlITagType.Open:
								// copy the tag
								this.CopyNode( this.reader, memoryWriter );
								break;
							default:
								// Close tags end the loop, so only Open and OpenClose can arrive
								// here.
								throw new Exception( "This should be unreachable code." );
						}
					}
					else if ( this.reader.State == RentaZoXmlReaderStates.sbase && this.reader.FullValue.Trim().Length > 0 )
					{
						var text = this.reader.FullValue;
						// Only text made entirely of labels affects the rate; all text is copied
						// either way.
						if ( this.IsLabelsText( text ) )
						{
							var textMatchRate = this.GetWorstMatchRate( text );
							if ( this.IsWorseThanCurrentWorst( blockMatchRate, textMatchRate ) )
							{
								blockMatchRate = textMatchRate;
							}
						}

						this.CopyNode( this.reader, memoryWriter );
					}
					else
					{
						this.CopyNode( this.reader, memoryWriter );
					}
				}

				// The close tag must match the start tag by name, or the document is treated as
				// invalid.
				if ( this.reader.Name != startTag )
				{
					throw new InvalidOperationException( RentaZoResourceManager.Instance.GetString( "DocConverters.XML.LeverageInfo.InvalidXML.Error" ) );
				}

				// copy the node at the current position
				this.CopyNode( this.reader, memoryWriter );

				// Moving everything written into the memoryStream.
				memoryWriter.Flush();
				// Return back to the beginning of the stream.
				memoryStream.Seek( 0, SeekOrigin.Begin );

				// Reconstruct whole block with MR as PI
				string fullContent;
				using ( var memoryReader = new StreamReader( memoryStream, Encoding.Unicode ) )
				{
					// read the entire contents
					fullContent = memoryReader.ReadToEnd();
				}
				this.WriteContent( writer, fullContent, blockMatchRate );
			}
		}

		private void WriteContent( StreamWriter writer, string fullContent, int worstMatchRate )
		{
			if ( worstMatchRate < int.MaxValue )
			{
				// write the worst match rate as PI
				writer.Write( "<?blockstart worstmatch {0} ?>", this.ToMatchRateString( worstMatchRate ) );
			}

			// write the original block
			writer.Write( fullContent );

			if ( worstMatchRate < int.MaxValue )
			{
				// then close the PI
				writer.Write( "<?blockend ?>" );
			}
		}

		/// <summary>
		/// -2 means tag-only segments only and is written as "100"; -1 means machine translated and
		/// is written as "mt"; other values are the numeric match rate.
		/// </summary>
		private string ToMatchRateString( int matchrate )
		{
			switch ( matchrate )
			{
				case -2:
					return "100";
				case -1:
					return "mt";
				default:
					return matchrate.ToString();
			}
		}

		/// <summary>
		/// Copies the current node and advances the reader; every branch of the reading loops
		/// relies on this call to move forward.
		/// </summary>
		private void CopyNode( RentaZoXmlReader reader, StreamWriter writer )
		{
			writer.Write( reader.FullValue );
			reader.Read();
		}

		private bool IsLabelsText( string text )
		{
			return Regex.IsMatch( text, LabelsRegexPattern );
		}




		private int GetWorstMatchRate( string labelText )
		{
			// get the placeholders (numbers) we have to process
			var placeholders = this.GetPlaceholders( this.reader.FullValue );

			// Captured before GetSegmentCountForLabels moves the cursor past the segments these
			// labels cover.
			var currentSegmentIdx = this.segmentIdx;
			var segmentCount = this.GetSegmentCountForLabels( placeholders );

			// use this information to calculate the worst match rate derived from
			// the segments we have been processing these labels
			// gather worstmatchrate for labelsegments
			return this.GetWorstMatchRate( currentSegmentIdx, segmentCount );
		}

		/// <summary>
		/// Scans segments segmentIdx to segmentIdx+length-1. A non-MT segment with rate 0 or less
		/// returns 0 at once; MT sets -1; tag-only sets -2 only while nothing is set yet. After
		/// that, a lower rate or any rate replacing -2 wins, e.g. tag-only, 95, 80 gives -2, then
		/// 95, then 80. A length of 0 returns int.MaxValue.
		/// </summary>
		private int GetWorstMatchRate( int segmentIdx, int length )
		{
			var worst = int.MaxValue;
			for ( var idx = segmentIdx; idx < segmentIdx + length; ++idx )
			{
				if ( this.segmentedText[ idx ].ContainsOnlyTags() )
				{
					// avoid 100% MR sticky to tag only sements.. 
					// try to assign 100% MR only to segments with at least one word
					if ( worst == int.MaxValue )
					{
						// TAG only, maybe 100%!
						worst = -2;
					}
				}
				else
				{
					if ( this.status[ idx ].MatchRate <= 0 && !this.status[ idx ].MachineTranslated )
					{
						return 0;
					}

					if ( this.status[ idx ].MachineTranslated )
					{
						worst = -1;
					}
					else if ( this.status[ idx ].MatchRate < worst || worst == -2 )
					{
						worst = this.status[ idx ].MatchRate;
					}
				}
			}
			return worst;
		}

		/// <summary>
		/// Order from least to most bad: -2 (tag-only), the numeric rates from high to low, -1
		/// (MT), then 0. For example, -1 replaces 80, but 0 is never replaced by -1.
		/// </summary>
		private bool IsWorseThanCurrentWorst( int currentWorst, int value )
		{
			if ( value == -2 ) // TAG ONLY is only worse if there has been nothing before
			{
				return currentWorst == int.MaxValue;
			}
			else if ( currentWorst == -2 ) // if we reach here then value != -2, so our value is better
			{
				return value != -2;
			}
			else if ( value == -1 && currentWorst == 0 )
			{
				// MT is bad, but a zero match is worse
				return false;
			}
			else if ( value < currentWorst )
			{
				return true;
			}
			else if ( currentWorst == -1 && value == 0 )
			{
				// MT is bad, but a zero match is worse
				return true;
			}

			return false;
		}

		/// <summary>
		/// Consumes segment parts while each part's label equals the current label or has no label,
		/// and otherwise moves to the next label. It counts each segment touched once and returns
		/// that count, e.g. labels [3,4] over one segment whose parts are labelled 3 and 4 gives 1.
		/// An empty list returns 0 and leaves the cursor where it is.
		/// </summary>
		private int GetSegmentCountForLabels( IList<int> labels )
		{
			var counter = 0;
			if ( labels.Count == 0 )
			{
				return 0;
			}

			var labelIdx = 0;
			var currentSegment = this.segmentedText[ this.segmentIdx ].SegmentParts;
			var segmentSeen = false;
			while ( labelIdx < labels.Count && this.segmentIdx < this.segmentedText.Count )
			{
				if ( this.segmentPartIdx == 0 )
				{
					currentSegment = this.segmentedText[ this.segmentIdx ].SegmentParts;
					segmentSeen = false;
				}

				if ( currentSegment[ this.segmentPartIdx ].GetNumLabelIndex() == labels[ labelIdx ]
						|| currentSegment[ this.segmentPartIdx ].GetLabelIndex() == null )
				{
					if ( !segmentSeen )
					{
						// this is a new segment, count it.
						segmentSeen = true;
						++counter;
					}

					++this.segmentPartIdx;

					// if we have exhausted the current segment, move to the next one
					if ( this.segmentPartIdx == currentSegment.Length )
					{
						this.segmentPartIdx = 0;
						++this.segmentIdx;
					}
				}
				else   // if there is no match, try the next label
				{
					++labelIdx;
				}
			}
			return counter;
		}

		private List<int> GetPlaceholders( string text )
		{
			// Because the pattern has a named group, Split also returns the matched labels: "#L3#
			// #L4#" yields "", "#L3#", " ", "#L4#", "", and trimming drops the empty pieces,
			// leaving [3, 4].
			var parts = Regex.Split( text, LabelRegexPattern, RegexOptions.ExplicitCapture );
			var result = new List<int>();
			foreach ( var part in parts )
			{
				var trimmedPart = part.Trim();
				if ( trimmedPart.Length == 0 )
				{
					continue;
				}

				result.Add( this.GetPlaceholderId( trimmedPart ) );
			}
			return result;
		}

		private int GetPlaceholderId( string text )
		{
			if ( text.Length < 4 || text[ 0 ] != '#' && text.Last() != '#' && text[ 1 ] != 'L' )
			{
				throw new InvalidOperationException( "Invalid label id from text: " + text );
			}

			// Takes the digits between "#L" and the final "#": "#L12#" gives 12.
			return int.Parse( text.Substring( 2, text.Length - 3 ) );
		}

		private void FixBlockIndeces( Stream inputStream )
		{
			using ( var reader = new RentaZoXmlReader( new StreamReader( inputStream, Encoding.Unicode ), null, false ) )
			{
				using ( var fileStream = this.fileSystem.File.Create( this.newMrdPath ) )
				{
					using ( var writer = new StreamWriter( fileStream, Encoding.Unicode ) )
					{
						do
						{
							// The do-while reads before each write, so the first node is read
							// before anything is written.
							reader.Read();

							var current = reader.FullValue;
							if ( reader.State == RentaZoXmlReaderStates.sscript )
							{
								current = this.GetExportScriptValue( current );
							}

							writer.Write( current );
						} while ( !reader.EOF );
					}
				}
			}
		}

		/// <summary>
		/// A blockstart gets the next number pushed and written first, e.g. "&lt;?blockstart
		/// worstmatch 80 ?&gt;" becomes "&lt;?blockstart 1 worstmatch 80 ?&gt;"; the blockend that
		/// follows pops it, giving "&lt;?blockend 1 ?&gt;". All other PIs pass through unchanged.
		/// </summary>
		private string GetExportScriptValue( string current )
		{
			if ( !current.StartsWith( "<?" ) || !current.EndsWith( "?>" ) )
			{
				return current;
			}

			var spacePos = current.IndexOf( ' ' );
			if ( spacePos == -1 )
			{
				return current;
			}
			var PIName = current.Substring( 2, spacePos - 2 );

			switch ( PIName )
			{
				case BlockStart:
					var restOfPi = current.Substring( spacePos + 1, current.Length - spacePos - 1 - 2 );
					this.idxStack.Push( this.fixedBlockIdx );
					++this.fixedBlockIdx;
					return string.Format( "<?blockstart {0} {1}?>", this.idxStack.Peek(), restOfPi );
				case BlockEnd:
					return string.Format( "<?blockend {0} ?>", this.idxStack.Pop() );
				default:
					return current;
			}
		}

		private bool IsProcessingInstuction( RentaZoXmlReader reader )
		{
			if ( reader.State != RentaZoXmlReaderStates.sscript )
			{
				return false;
			}

			// The XML declaration is kept, so stripping PIs does not remove the document's
			// encoding header.
			if ( reader.IsXmlDeclaration )
			{
				return false;
			}

			var value = reader.FullValue;
			if ( !value.StartsWith( "<?" ) || !value.EndsWith( "?>" ) )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The input is decoded as UTF-16 without BOM detection, and the copy is written as UTF-16.
		/// The memory stream is rewound and left open, and the StreamReader that reads it takes
		/// ownership.
		/// </summary>
		private Stream StripDocumentOfPIs()
		{
			var memStream = new MemoryStream();
			var memWriter = new StreamWriter( memStream, Encoding.Unicode );

			using ( var inStream = this.fileSystem.File.OpenRead( this.segmentedFilePath ) )
			{
				using ( var reader = new RentaZoXmlReader( new StreamReader( inStream, Encoding.Unicode, detectEncodingFromByteOrderMarks: false ), null, false ) )
				{
					do
					{
						reader.Read();

						if ( !this.IsProcessingInstuction( reader ) )
						{
							memWriter.Write( reader.FullValue );
						}
					} while ( !reader.EOF );
				}

				memWriter.Flush();
				memStream.Seek( 0, SeekOrigin.Begin );
			}

			return memStream;
		}




		/// <summary>
		/// The zero-based id is written one-based. Tag-only is checked first, then a non-MT zero
		/// match ("nomatch"), then MT, and otherwise "tm" with the rate and match source.
		/// </summary>
		public static void AppendSegmentStartPI( StringBuilder builder, int id, ExTranslationSegmentStatus state, bool tagOnly )
		{
			builder.AppendFormat( "<?segstart {0} ", id + 1 );

			if ( tagOnly )
			{
				builder.Append( "tag-only" );
			}
			else if ( !state.MachineTranslated && state.MatchRate == 0 )
			{
				builder.Append( "nomatch" );
			}
			else if ( state.MachineTranslated )
			{
				builder.Append( "mt" );
			}
			else
			{
				builder.AppendFormat( "tm {0} {1}", state.MatchRate, state.InsertedMatch.MatchSource );
			}

			builder.Append( " ?>" );
		}

		public static void AppendSegmentEndPI( StringBuilder builder, int id )
		{
			builder.AppendFormat( "<?segend {0} ?>", id + 1 );
		}




		public static void StripDocumentOfLeveragePIs( string inputFile, string outputFile, Encoding encoding )
		{
			var fileSystem = DocConverterFileSystem.Default;

			using ( var inStream = fileSystem.File.OpenRead( inputFile ) )
			{
				// With no encoding given, the reader detects it from the byte order mark and the
				// output is written as UTF-8.
				using ( var reader = new RentaZoXmlReader( encoding != null ? new StreamReader( inStream, encoding, false ) : new StreamReader( inStream, detectEncodingFromByteOrderMarks: true ), null, false ) )
				{
					using ( var outStream = fileSystem.File.Create( outputFile ) )
					{
						using ( var writer = new StreamWriter( outStream, encoding ?? Encoding.UTF8 ) )
						{
							do
							{
								reader.Read();

								if ( reader.State != RentaZoXmlReaderStates.sscript
									|| !IsLeveragePI( reader.FullValue )
									)
								{
									writer.Write( reader.FullValue );
								}
							} while ( !reader.EOF );
						}
					}
				}
			}
		}

		private static bool IsLeveragePI( string fullValue )
		{
			if ( !fullValue.StartsWith( "<?" ) || !fullValue.EndsWith( "?>" ) )
			{
				return false;
			}

			// A PI with no space, such as "<?blockend?>", is never treated as a leverage PI.
			var spacePos = fullValue.IndexOf( ' ' );
			if ( spacePos == -1 )
			{
				return false;
			}
			var PIName = fullValue.Substring( 2, spacePos - 2 );

			return LeveragePINames.Contains( PIName );
		}
	}
}
