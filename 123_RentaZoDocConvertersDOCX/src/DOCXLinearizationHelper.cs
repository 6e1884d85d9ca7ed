/*
 * Footnotes, endnotes, comments, pictures, charts, SmartArt and numbering-level text are moved out
 * of their place in the DOCX XML stream and later put back. On the way out, the Linearize methods
 * write a placeholder TransUnitElement carrying an id to the framework output and store the
 * original element in a LinearizedElementCollection under that same id. The Create...References
 * methods then gather the stored elements under one wrapper element and empty the collection. On
 * the way back, the Collect methods read the wrapper children back into a collection or a
 * NumberingCatalog by id, and the ReplaceBack methods swap each placeholder for the stored element
 * when the reader meets it, so the id written in the first pass must be the key looked up in the
 * second. ExcludedStyle is a small value holder that pairs a style name with an external flag and
 * matches it against Style objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using RentaZo.DocConverters.OpenXML.SchemataCreator;
using Testably.Abstractions;
using RentaZo.Utils.Zip;
using Bridarix.Utils;
using RentaZo.DocConverters.XML;
using EVA = RentaZo.Server.Api.DocConverters.Model;
using RentaZo.Common;
using System.Xml.Linq;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Activator.Common;
using RentaZo.Common.Resources;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Pairs a style name with an external flag; equality between two instances is tested through
    /// CompareTo, which looks at both fields.
    /// </summary>
    [Serializable]
    internal class ExcludedStyle
    {
        private readonly string styleName = string.Empty;
        private readonly bool external;

        public ExcludedStyle( string styleName, bool external )
        {
            this.styleName = styleName;
            this.external = external;
        }


        /// <summary>
        /// Copy constructor that takes both fields from another instance.
        /// </summary>
        public ExcludedStyle( ExcludedStyle e )
        {
            styleName = e.styleName;
            external = e.external;
        }

        public string StyleName
        {
            get { return styleName; }
        }

        public bool External
        {
            get { return external; }
        }

        /// <summary>
        /// Returns the items of primary that have no match by CompareTo in secondary, keeping
        /// primary's order and any duplicates it holds. Example: primary {A/false, B/true, B/false}
        /// and secondary {B/true} give {A/false, B/false}, because the external flag must match
        /// too. The nested loops cost primary.Count times secondary.Count comparisons.
        /// </summary>
        internal static List<ExcludedStyle> GetRemovedElements( List<ExcludedStyle> primary, List<ExcludedStyle> secondary )
        {
            var retList = new List<ExcludedStyle>();
            foreach( var styleA in primary )
            {
                bool contains = false;
                foreach( var styleB in secondary )
                {
                    // CompareTo reads fields of its argument, so a null item in secondary throws a
                    // NullReferenceException here.
                    if( styleA.CompareTo( styleB ) )
                    {
                        contains = true;
                        break;
                    }
                }
                if( !contains ) retList.Add( styleA );
            }
            return retList;
        }

        /// <summary>
        /// Returns a yes/no equality result, not an ordering. Both the name and the external flag
        /// must match, and the names are compared ordinally with ==.
        /// </summary>
        public bool CompareTo( ExcludedStyle c )
        {
            if( styleName == c.styleName && external == c.external )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches on the style's Name, its StyleID or any of its Aliases, checked in that order;
        /// the external flag plays no part. A null style gives false.
        /// </summary>
        public bool MatchesStyle( Style style )
        {
            if( style is null ) return false;
            if( StyleName == style.Name ) return true;
            if( StyleName == style.StyleID ) return true;
            foreach( var alias in style.Aliases )
            {
                if( alias == StyleName ) return true;
            }
            return false;
        }
    }

    class DocxErrorWarningCodes
    {
        public const int IndexMissPlaceWarningCode = 2001;
        public const int CommentInIllegalContextCode = 2002;
    }

    static class DOCXLinearizationHelper
    {
        /// <summary>
        /// Marks an element that was moved into a wrapper element; the Collect methods strip it
        /// again when the element is read back.
        /// </summary>
        public const string LinearizedAttributeIndicator = "mmq-linearized";
        public const string ReplacementAttributeIndicator = "mmq-linearizedrepl";
        public const string CommentsWrapperTag = "mmq-comments";
        public const string FootnotesWrapperTag = "mmq-footnotes";

        /// <summary>
        /// Handles only footnotes, endnotes and comments; every other type throws. The duplicate
        /// check runs before the type switch, so an id that is already stored returns silently,
        /// even for an unsupported type. In that case no second placeholder is written and the
        /// first stored scope is kept.
        /// </summary>
        public static void LinearizeElement( OpenXMLFramework framework, LinearizedElementCollection linearizedCollection, LinearizedElementCollection.ElementScope tue, DOCXConverter.LinearizableContentType lct, string id )
        {
            if( linearizedCollection.Elements.Keys.Contains( id ) ) return;

            string tunitname;
            switch( lct )
            {
                case DOCXConverter.LinearizableContentType.Footnote: tunitname = "mmq-footnote"; break;
                case DOCXConverter.LinearizableContentType.Endnote: tunitname = "mmq-endnote"; break;
                case DOCXConverter.LinearizableContentType.Comment: tunitname = "mmq-comment"; break;
                default: throw new ArgumentException( "The given type cannot be linearized with this method." );
            }

            // The placeholder carries only the id; the content is held in linearizedCollection
            // until CreateElementReferences or CreateCommentReferences gathers it.
            var tu = new TransUnitElement( tunitname, null, true );
            tu.AddAttribute( new TransUnitAttribute( "id", null, id ) );
            framework.WriteSubstitutionElement( tu, null );
            linearizedCollection.Elements.Add( id, tue );
        }

        /// <summary>
        /// The chart key is the relationship value that document.xml holds for the file now being
        /// processed. When document.xml has no such relationship, the bare file name of the current
        /// file is used instead. Unlike LinearizeElement, this method does not check for an
        /// existing key before adding.
        /// </summary>
        public static void LinearizeChart( OpenXMLFramework framework, LinearizedElementCollection charts, LinearizedElementCollection.ElementScope chart, RelationshipContainer relationshipContainer )
        {
            var tu = new TransUnitElement( "mmq-chart", null, true );
            var relationship = relationshipContainer.GetRelationshipByPath( "document.xml", Path.GetFileName( framework.ProcessedFileStack.CurrentProcessedFile ) );
            string key;
            if( relationship != null )
            {
                key = relationship.Value;
                tu.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            }
            else // If relationship is not found, we assume that we are in some document related file, such header/footer. In that case we will use the filename as the key.
            {
                key = Path.GetFileName( framework.ProcessedFileStack.CurrentProcessedFile );
                tu.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            }
            framework.WriteSubstitutionElement( tu, null );
            charts.Elements.Add( key, chart );
        }

        /// <summary>
        /// Searches transFiles in order and stops at the first one whose relationships point to the
        /// current file. The key is then "fileName:relationshipValue"; for example, a match in
        /// header1.xml with value rId5 gives "header1.xml:rId5". When nothing matches, or
        /// transFiles is empty, the key is the current file name, as in LinearizeChart.
        /// </summary>
        public static void LinearizeSmartArt( OpenXMLFramework framework, LinearizedElementCollection smartArts, LinearizedElementCollection.ElementScope smartArt, RelationshipContainer relationshipContainer, List<string> transFiles )
        {
            var tu = new TransUnitElement( "mmq-smartart", null, true );
            Relationship relationship = null;
            string fileName = null;
            foreach( var transFile in transFiles )
            {
                fileName = Path.GetFileName( transFile );
                relationship = relationshipContainer.GetRelationshipByPath( fileName, Path.GetFileName( framework.ProcessedFileStack.CurrentProcessedFile ) );
                if( relationship != null ) break;
            }
            string key;
            if( relationship != null )
            {
                // When relationship is non-null, fileName was assigned in the same loop pass
                // before the lookup, so the prefixed form is the one taken.
                key = fileName != null ? fileName + ":" + relationship.Value : relationship.Value;
                tu.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            }
            else // If relationship is not found, we assume that we are in some document related file, such header/footer. In that case we will use the filename as the key.
            {
                key = Path.GetFileName( framework.ProcessedFileStack.CurrentProcessedFile );
                tu.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            }
            framework.WriteSubstitutionElement( tu, null );
            smartArts.Elements.Add( key, smartArt );
        }

        /// <summary>
        /// Pictures are keyed by the collection's running counter as a string. The counter is
        /// advanced only after the Add, so the next picture gets the next number.
        /// </summary>
        public static void LinearizePicture( OpenXMLFramework framework, LinearizedElementCollection pictures, LinearizedElementCollection.ElementScope picture )
        {
            var key = pictures.ElementCounter.ToString();
            var tu = new TransUnitElement( "mmq-pict", null, true );
            tu.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            framework.WriteSubstitutionElement( tu, null );
            pictures.Elements.Add( key, picture );
            pictures.IncreaseCounter();
        }

        /// <summary>
        /// The key has the form "abstractId-numberingId-levelId", for example "3-7-0". The readers
        /// split it on '-' and use the first three parts, so the parts must not contain '-'
        /// themselves.
        /// </summary>
        public static void LinearizeNumberingLevel( OpenXMLFramework framework, NumberingLevel numberingLevel )
        {
            string key = $"{numberingLevel.AbstractNumberingId}-{numberingLevel.NumberingId}-{numberingLevel.Id}";
            var tu = new TransUnitElement( "mmq-numbering", null, true );
            tu.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            // Nothing is stored in a collection here; the level text stays in the NumberingLevel
            // and is emitted later by CreateNumberingReference.
            framework.WriteSubstitutionElement( tu, null );
        }

        /// <summary>
        /// Footnotes and endnotes only; comments go through CreateCommentReferences. Stored
        /// elements are visited in ElementIDs order, marked with the linearized attribute, moved
        /// under the wrapper and removed from Elements. ElementIDs is then cleared, so a second
        /// call yields an empty wrapper.
        /// </summary>
        public static TransUnitElement CreateElementReferences( LinearizedElementCollection linearizedCollection, DOCXConverter.LinearizableContentType lct )
        {
            string tunitName;
            switch( lct )
            {
                case DOCXConverter.LinearizableContentType.Footnote: tunitName = "mmq-footnotes"; break;
                case DOCXConverter.LinearizableContentType.Endnote: tunitName = "mmq-endnotes"; break;
                default: throw new ArgumentException( "The given type cannot be handled with this method." );
            }

            var element = new TransUnitElement( tunitName, null, false );
            foreach( string id in linearizedCollection.ElementIDs )
            {
                // There is no ContainsKey check here, unlike the comment version, so every listed
                // id must have a stored element.
                linearizedCollection.Elements[ id ].Element.AddAttribute( new TransUnitAttribute( LinearizedAttributeIndicator, null, "true" ) );
                element.Childs.Add( linearizedCollection.Elements[ id ].Element );
                linearizedCollection.Elements.Remove( id );
            }
            linearizedCollection.ElementIDs.Clear();

            return element;
        }

        /// <summary>
        /// Only ids that still have a stored element are moved into the wrapper and appended to
        /// foundCommentIds; the rest are skipped but still cleared from ElementIDs. Unlike
        /// footnotes, comments do not get the linearized attribute.
        /// </summary>
        public static TransUnitElement CreateCommentReferences( LinearizedElementCollection comments, List<string> foundCommentIds )
        {
            var element = new TransUnitElement( "mmq-comments", null, false );
            foreach( var id in comments.ElementIDs ) //there can be comments in the context of footnotes, which are referenced in the document
            {
                if( comments.Elements.ContainsKey( id ) )
                {
                    foundCommentIds.Add( id );
                    element.Childs.Add( comments.Elements[ id ].Element );
                    comments.Elements.Remove( id );
                }
            }

            comments.ElementIDs.Clear();

            return element;
        }

        /// <summary>
        /// Each picture is wrapped in its own mmq-pic element carrying the id. CollectPicture
        /// relies on this shape, because it takes the wrapper's first child as the picture.
        /// </summary>
        public static TransUnitElement CreatePictureReferences( LinearizedElementCollection pictures )
        {
            // <mmq-picts>
            var element = new TransUnitElement( "mmq-picts", null, false );

            foreach( string id in pictures.ElementIDs )
            {
                // <mmq-pic id="0">
                var pictelement = new TransUnitElement( "mmq-pic", null, false, false, false );
                pictelement.AddAttribute( new TransUnitAttribute( "id", null, id ) );
                pictures.Elements[ id ].Element.AddAttribute( new TransUnitAttribute( LinearizedAttributeIndicator, null, "true" ) );

                pictelement.Childs.Add( pictures.Elements[ id ].Element ); // <w:pict ...

                element.Childs.Add( pictelement ); // </mmq-pic>

                pictures.Elements.Remove( id );
            }
            pictures.ElementIDs.Clear();

            return element; // </mmq-picts>
        }

        /// <summary>
        /// Walks chartIDs in key order and handles only the ids that have a stored chart; stored
        /// charts with no entry in chartIDs stay in the collection. A true value produces a
        /// cx:chartSpace wrapper with its namespace, and false produces c:chartSpace. The caller's
        /// chartIDs dictionary is emptied at the end.
        /// </summary>
        public static TransUnitElement CreateChartReferences( LinearizedElementCollection charts, SortedDictionary<string, bool> chartIDs )
        {
            // <mmq-charts>
            var element = new TransUnitElement( "mmq-charts", null, false );

            foreach( var kvp in chartIDs )
            {
                if( charts.Elements.ContainsKey( kvp.Key ) )
                {
                    var isChartEx = kvp.Value;

                    // <c:chartSpace ... or <cx:chartSpace ...
                    var chartElement = new TransUnitElement( isChartEx ? "cx:chartSpace" : "c:chartSpace", null, false );
                    chartElement.AddAttribute( new TransUnitAttribute( "id", null, kvp.Key ) );
                    if( isChartEx )
                        chartElement.AddAttribute( new TransUnitAttribute( "xmlns:cx", null, DOCXConverter.GetChartNSURI( true ) ) );
                    else
                        chartElement.AddAttribute( new TransUnitAttribute( "xmlns:c", null, DOCXConverter.GetChartNSURI( false ) ) );
                    chartElement.AddAttribute( new TransUnitAttribute( "xmlns:a", null, "http://schemas.openxmlformats.org/drawingml/2006/main" ) );
                    chartElement.AddAttribute( new TransUnitAttribute( "xmlns:r", null, "http://schemas.openxmlformats.org/package/2006/relationships" ) );
                    charts.Elements[ kvp.Key ].Element.AddAttribute( new TransUnitAttribute( LinearizedAttributeIndicator, null, "true" ) );

                    // The stored chart becomes the wrapper's only child; CollectChart later reads
                    // it back as Childs[0].
                    chartElement.Childs.Add( charts.Elements[ kvp.Key ].Element );
                    charts.Elements.Remove( kvp.Key );
                    element.Childs.Add( chartElement );
                }
            }

            chartIDs.Clear();

            return element; // </mmq-charts>
        }

        /// <summary>
        /// SmartArt gets no extra wrapper. The id and the dgm and a namespace declarations are
        /// added to the stored element itself, and CollectSmartart removes the same three
        /// attributes again.
        /// </summary>
        public static TransUnitElement CreateSmartartReferences( LinearizedElementCollection smartArts )
        {
            // <mmq-smartarts>
            var element = new TransUnitElement( "mmq-smartarts", null, false );

            foreach( string id in smartArts.ElementIDs )
            {
                smartArts.Elements[ id ].Element.AddAttribute( new TransUnitAttribute( "id", null, id ) );
                smartArts.Elements[ id ].Element.AddAttribute( new TransUnitAttribute( "xmlns:dgm", null, "http://schemas.openxmlformats.org/drawingml/2006/diagram" ) );
                smartArts.Elements[ id ].Element.AddAttribute( new TransUnitAttribute( "xmlns:a", null, "http://schemas.openxmlformats.org/drawingml/2006/main" ) );
                element.Childs.Add( smartArts.Elements[ id ].Element );
                smartArts.Elements.Remove( id );
            }
            smartArts.ElementIDs.Clear();

            return element; // </mmq-smartarts>
        }

        /// <summary>
        /// Uses the same key format as LinearizeNumberingLevel, so the placeholder and the
        /// reference match. IsUsed is set here so that GetNonUsedNumberingReplacement later skips
        /// this level.
        /// </summary>
        public static TransUnitElement CreateNumberingReference( NumberingLevel numberingLevel )
        {
            var element = new TransUnitElement( "mmq-num", null, false, false, false );
            string key = $"{numberingLevel.AbstractNumberingId}-{numberingLevel.NumberingId}-{numberingLevel.Id}";
            element.AddAttribute( new TransUnitAttribute( "id", null, key ) );
            element.Childs.Add( new TransUnitText( numberingLevel.Text ) );
            numberingLevel.IsUsed = true;
            return element;
        }

        /// <summary>
        /// Returns null when the id is not stored, and otherwise removes the element and hands it
        /// back.
        /// </summary>
        public static LinearizedElementCollection.ElementScope GetAndRemoveElement( LinearizedElementCollection linearizedCollection, string id )
        {
            LinearizedElementCollection.ElementScope retval = null;
            if( linearizedCollection.Elements.ContainsKey( id ) )
            {
                retval = linearizedCollection.Elements[ id ];
                linearizedCollection.Elements.Remove( id );
            }

            return retval;
        }

        /// <summary>
        /// Splits the key back into its three ids, for example "3-7-0" into 3, 7 and 0. A key with
        /// fewer than three parts throws IndexOutOfRangeException. The method returns null for an
        /// unknown level or one already used, and otherwise a fresh w:lvlText element with the
        /// stored text.
        /// </summary>
        public static TransUnitElement GetNonUsedNumberingReplacement( NumberingCatalog numberingCatalog, string numberingKey )
        {
            var ids = numberingKey.Split( '-' );
            var item = numberingCatalog.GetNumberingLevel( ids[ 0 ], ids[ 1 ], ids[ 2 ] );
            if( item == null || item.IsUsed )
            {
                return null;
            }
            return CreateNumberingLvlText( item.Text );
        }

        /// <summary>
        /// MoveToElement takes the reader back from the w:id attribute to the element node before
        /// the whole node is read. The linearized marker added by CreateElementReferences is
        /// stripped before the element is stored under its id.
        /// </summary>
        public static void CollectElement( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection linearizedCollection )
        {
            if( !orig.MoveToAttribute( "w:id" ) )
                throw new Exception( "ElementID missing." );
            string id = orig.Value;
            orig.MoveToElement();

            var elementScope = framework.ReadXMLNodeIntoLinearizionScope();
            elementScope.Element.RemoveAttribute( LinearizedAttributeIndicator, true );
            linearizedCollection.Elements.Add( id, elementScope );
        }

        /// <summary>
        /// The id sits on the mmq-pic wrapper and the picture is its first child. The stored scope
        /// keeps the wrapper's namespace scope. If the first child is not an element, the as cast
        /// yields null and RemoveAttribute throws.
        /// </summary>
        public static void CollectPicture( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection pictures )
        {
            // <mmq-pic id="0">
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "PictID missing." );
            string id = orig.Value;
            orig.MoveToElement();

            var elementScope = framework.ReadXMLNodeIntoLinearizionScope();
            var element = elementScope.Element.Childs[ 0 ] as TransUnitElement;
            element.RemoveAttribute( LinearizedAttributeIndicator, true );

            pictures.Elements.Add( id, new LinearizedElementCollection.ElementScope() { Element = element, OriginalNamespacesScope = elementScope.OriginalNamespacesScope } );
        }

        /// <summary>
        /// As with pictures, the id and the namespace declarations belong to the wrapper, which is
        /// discarded; only its first child is stored with the wrapper's namespace scope.
        /// </summary>
        public static void CollectChart( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection charts )
        {
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "ChartID missing." );
            string id = orig.Value;
            orig.MoveToElement();

            var elementScope = framework.ReadXMLNodeIntoLinearizionScope();
            var element = elementScope.Element.Childs[ 0 ] as TransUnitElement;
            element.RemoveAttribute( LinearizedAttributeIndicator, true );

            charts.Elements.Add( id, new LinearizedElementCollection.ElementScope() { Element = element, OriginalNamespacesScope = elementScope.OriginalNamespacesScope } );
        }

        /// <summary>
        /// Undoes CreateSmartartReferences by removing the id and the two namespace declarations it
        /// added to the element.
        /// </summary>
        public static void CollectSmartart( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection smartArts )
        {
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "SmartArtID missing." );
            string id = orig.Value;
            orig.MoveToElement();

            var elementScope = framework.ReadXMLNodeIntoLinearizionScope();
            elementScope.Element.RemoveAttribute( "id", false );
            elementScope.Element.RemoveAttribute( "xmlns:dgm", false );
            elementScope.Element.RemoveAttribute( "xmlns:a", false );
            smartArts.Elements.Add( id, elementScope );
        }

        /// <summary>
        /// Rebuilds a NumberingLevel from the "a-b-c" id. The text is the element's first child
        /// when that child is a TransUnitText; otherwise, or when there are no children, the level
        /// is stored with null text.
        /// </summary>
        public static void CollectNumbering( IOpenXMLFramework framework, XmlTextReader orig, NumberingCatalog numberingCatalog )
        {
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "Numbering id missing." );
            string id = orig.Value;
            var ids = id.Split( '-' );
            orig.MoveToElement();

            var element = framework.ReadXMLNodeIntoElement();
            TransUnitText text = null;
            if( element.Childs.Any() )
                text = element.Childs[ 0 ] as TransUnitText;
            numberingCatalog.AddNumberingLevel( new NumberingLevel( ids[ 0 ], ids[ 1 ], ids[ 2 ], text?.Value ) );
        }

        /// <summary>
        /// Unlike the chart and SmartArt variants, this does no presence check, so the id must have
        /// been collected before. The stored element is removed as it is written, so the same id
        /// cannot be replaced twice.
        /// </summary>
        public static void ReplaceBackElement( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection linearizedCollection )
        {
            // <mmq-footnote id="1">
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "ElementID missing." );
            string id = orig.Value;

            var tunitdata = linearizedCollection.Elements[ id ];
            linearizedCollection.Elements.Remove( id );
            framework.WriteSubstitutionElement( tunitdata.Element, tunitdata.OriginalNamespacesScope );
        }

        /// <summary>
        /// Returns false, with the reader moved back to the element, when no chart is stored under
        /// the id, and leaves the warning to the caller. Returns true after writing the stored
        /// chart.
        /// </summary>
        public static bool ReplaceBackChart( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection charts )
        {
            // <mmq-chart id="0">
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "ChartID missing." );
            string id = orig.Value;
            if( !charts.Elements.ContainsKey( id ) )
            {
                orig.MoveToElement();
                return false; // This is a heuristic situation (extra element), but still not erroneous and worth warning, as it will lead to data loss
            }

            // The ContainsKey check above ensures this returns a non-null scope.
            var tunitdata = GetAndRemoveElement( charts, id );
            framework.WriteSubstitutionElement( tunitdata.Element, tunitdata.OriginalNamespacesScope );
            return true;
        }

        /// <summary>
        /// Same contract as ReplaceBackChart: false for an unknown id, true after the stored
        /// SmartArt has been written and removed.
        /// </summary>
        public static bool ReplaceBackSmartart( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection smartArts )
        {
            // <mmq-smartart id="0">
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "SmartArtID missing." );
            string id = orig.Value;
            if( !smartArts.Elements.ContainsKey( id ) )
            {
                orig.MoveToElement();
                return false; // This is a heuristic situation (extra element), but still not erroneous and worth warning, as it will lead to data loss
            }

            var tunitdata = smartArts.Elements[ id ];
            smartArts.Elements.Remove( id );
            framework.WriteSubstitutionElement( tunitdata.Element, tunitdata.OriginalNamespacesScope );
            return true;
        }

        /// <summary>
        /// Writes a w:lvlText for any known level, whatever its IsUsed flag, and returns false only
        /// when the catalog has no level for the three ids.
        /// </summary>
        public static bool ReplaceBackNumbering( OpenXMLFramework framework, XmlTextReader orig, NumberingCatalog numberingCatalog )
        {
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "Numbering id missing." );
            string id = orig.Value;
            var ids = id.Split( '-' );
            orig.MoveToElement();
            var item = numberingCatalog.GetNumberingLevel( ids[ 0 ], ids[ 1 ], ids[ 2 ] );
            if( item == null )
                return false;

            var element = CreateNumberingLvlText( item.Text );
            framework.WriteSubstitutionElement( element, null );
            return true;
        }

        /// <summary>
        /// Builds a WordprocessingML w:lvlText element whose w:val attribute holds the given text.
        /// </summary>
        public static TransUnitElement CreateNumberingLvlText( string text )
        {
            var wns = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            var element = new TransUnitElement( "w:lvlText", wns, true, false, true );
            element.AddAttribute( new TransUnitAttribute( "w:val", wns, text ) );
            return element;
        }

        // <mmq-pictsplits>
        //      <mmq-pictsplit id="0">...</...>  <!-- xml blob from <pict> containing <v:textpath> -->
        //      <mmq-pictsplit id="1">...</...>  <!-- xml blob from <pict> containing <v:textpath> -->
        // </mmq-pictsplits>
        public static void ReplaceBackPicture( OpenXMLFramework framework, XmlTextReader orig, LinearizedElementCollection pictures, OpenXMLStack stack, IProgressContext progressListener )
        {
            // <mmq-pict id="0">
            if( !orig.MoveToAttribute( "id" ) )
                throw new Exception( "PictID missing." );
            // An unknown picture key only logs a warning and writes nothing in place of the
            // placeholder. For a known key, the translated WordArt strings are read from the
            // placeholder and written into the stored picture's v:textpath elements. Duplicate
            // namespace declarations are then removed against the stack before the picture is
            // written back.
            string key = orig.Value;
            if( !pictures.Elements.ContainsKey( key ) )
            {
                orig.MoveToElement();
                progressListener.LogWarning( string.Format( RentaZoResourceManager.Instance.GetString( "DocxConverter.ExtraPictureTagInTranslation" ), key ) );
                return; // This is a heuristic situation (extra element), but still not erroneous and worth warning, as it will lead to data loss
            }
            var tunitdata = pictures.Elements[ key ];
            pictures.Elements.Remove( key );

            // The attributes are read before InsertPictTextPaths, because the reader is still
            // positioned on the placeholder at this point.
            List<string> orignalPictTextPaths = GetPictTextPaths( orig );
            InsertPictTextPaths( tunitdata.Element, orignalPictTextPaths );

            // The duplicate namespace declarations are removed before the write, because the
            // picture is written into a context whose namespaces are tracked by the stack.
            LinearizationHelper.RemoveNamespaceDeclarationDuplications( stack, tunitdata.Element, null );

            // Write the element back to the result file.
            framework.WriteSubstitutionElement( tunitdata.Element, tunitdata.OriginalNamespacesScope );
        }

        /// <summary>
        /// Checks textpath1 through textpath10 independently, so a missing number does not stop the
        /// loop; later values then move up one place in the list. At most ten strings are returned.
        /// </summary>
        private static List<string> GetPictTextPaths( XmlTextReader orig )
        {
            var retval = new List<string>();
            for( int i = 1; i <= 10; i++ )
            {
                if( orig.MoveToAttribute( $"textpath{i}" ) )
                    retval.Add( orig.Value );
            }

            orig.MoveToElement();

            return retval;
        }

        /// <summary>
        /// Walks the element depth-first and consumes the list from the front, so the Nth textpath
        /// found receives the Nth string. For example, two textpaths and the list ["A","B"] get A
        /// and B in document order. Textpaths left over after the list is empty keep their text.
        /// </summary>
        private static void InsertPictTextPaths( TransUnitElement pict, List<string> textPaths )
        {
            if( textPaths == null || textPaths.Count == 0 )
                return;

            // A matching textpath is not descended into; only elements that do not match are
            // searched further.
            if( pict.LocalName == "textpath" && pict.HasAttribute( "string", true ) )
            {
                pict.RemoveAttribute( "string", true );
                pict.AddAttribute( new TransUnitAttribute( "string", null, textPaths[ 0 ] ) );
                textPaths.RemoveAt( 0 );
            }
            else
            {
                foreach( ITransUnitObject child in pict.Childs )
                {
                    if( child is TransUnitElement )
                        InsertPictTextPaths( child as TransUnitElement, textPaths );
                }
            }
        }

        // Look for the v:textpath element in the given pict and store the attributes into the given pictReplacement element
        public static void LinearizePictTextPaths( TransUnitElement pictReplacement, TransUnitElement pict )
        {
            // Numbering starts at 1, so the third string found becomes textpath3, matching the
            // names that the reader-based GetPictTextPaths looks for.
            List<string> textpathPaths = GetPictTextPaths( pict );

            for( int i = 0; i < textpathPaths.Count; i++ )
                pictReplacement.AddAttribute( new TransUnitAttribute( $"textpath{i + 1}", null, textpathPaths[ i ] ) );
        }

        /// <summary>
        /// Collects strings in the same depth-first order that InsertPictTextPaths uses, so the
        /// indices line up when the text is put back. A textpath without a string attribute is
        /// searched through like any other element.
        /// </summary>
        private static List<string> GetPictTextPaths( TransUnitElement pict )
        {
            List<string> retval = new List<string>();
            if( pict.LocalName == "textpath" && pict.HasAttribute( "string", true ) )
            {
                retval.Add( pict.GetAttributeValue( "string", true ) );
            }
            else
            {
                foreach( ITransUnitObject child in pict.Childs )
                {
                    if( child is TransUnitElement )
                        retval.AddRange( GetPictTextPaths( child as TransUnitElement ) );
                }
            }

            return retval;
        }
    }
}
