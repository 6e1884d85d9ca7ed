/*
 * Gathers text and table formatting from a presentation's slide masters, notes masters, layouts
 * and table styles, and resolves the inherited list style for a shape in any of these parts.
 * Master and layout data are keyed by part file name without extension. Slide-to-layout,
 * layout-to-master and notes-slide-to-master links are stored as key pairs, and
 * GetInheritedFormatingForShape follows them to find the matching master and layout placeholders.
 * For slide placeholders it layers the master's base style, the master shape, the layout shape and
 * the shape's own list style. TableStyle and TableTracker work together to pick the table parts
 * (header row, bands and so on) that apply to the current cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo;
using RentaZo.DocConverters.OpenXML.Common;


namespace RentaZo.DocConverters.PPTX
{
    /// <summary>
    /// Lookups read state filled by the Add methods, so masters, layouts and the slide, layout and
    /// notes pairs must all be registered before a shape in a slide or notes slide is resolved;
    /// otherwise the dictionary indexers throw KeyNotFoundException.
    /// </summary>
    class FormattingInformationProvider
    {
        /// <summary>
        /// Keyed by master part file name, for example "slideMaster1"; slide masters and notes
        /// masters share this one dictionary.
        /// </summary>
        private Dictionary<string, MasterFormatting> masterSlides = new Dictionary<string, MasterFormatting>();
        /// <summary>
        /// Keyed by layout file name; an entry is created by AddLayout or AddLayoutShape and must
        /// exist before AddMasterSlideToLayout.
        /// </summary>
        private Dictionary<string, LayoutFormatting> layoutSlides = new Dictionary<string, LayoutFormatting>();
        /// <summary>
        /// Maps a slide file name to its layout key; it is read by the slides branch of
        /// GetInheritedFormatingForShape.
        /// </summary>
        private Dictionary<string, string> slideLayoutMatchig = new Dictionary<string, string>();
        /// <summary>
        /// Maps a notes slide file name to a masterSlides key whose BodyStyle is used for notes
        /// text.
        /// </summary>
        private Dictionary<string, string> notesMasterMatching = new Dictionary<string, string>();

        /// <summary>
        /// Starts as an empty TextListStyle so resolution works before AddDefaultTextStyle is
        /// called; each later call replaces it.
        /// </summary>
        internal TextListStyle DefautlTextListStyle { get; set; }
        
        /// <summary>
        /// Keyed by the tblStyle styleId; only the first style seen for an id is kept.
        /// </summary>
        public Dictionary<string, TableStyle> TableStyles = new Dictionary<string, TableStyle>();
        
        internal FormattingInformationProvider()
        {
            DefautlTextListStyle = new TextListStyle();
        }

        /// <summary>
        /// Creates the master entry on demand, so title style, body style and shapes can arrive in
        /// any order; a second call replaces the earlier title style.
        /// </summary>
        internal void AddTitleStyle(string actProcessedFile, RentaZo.DocConverters.OpenXML.Common.TransUnitElement titleStyle)
        {
            string mstId = GetFileName(actProcessedFile);

            if (!masterSlides.ContainsKey(mstId)) masterSlides.Add(mstId, new MasterFormatting());
            TextListStyle lstStyle = new TextListStyle(titleStyle);
            masterSlides[mstId].TitleStyle = lstStyle;
            
        }
        
        /// <summary>
        /// Same on-demand pattern as AddTitleStyle, but for the master's body style, which later
        /// serves as the base for Body placeholders and notes text.
        /// </summary>
        internal void AddBodyStyle(string actProcessedFile, RentaZo.DocConverters.OpenXML.Common.TransUnitElement bodyStyle)
        {
            string mstId = GetFileName(actProcessedFile);

            if (!masterSlides.ContainsKey(mstId)) masterSlides.Add(mstId, new MasterFormatting());
            TextListStyle lstStyle = new TextListStyle(bodyStyle);
            masterSlides[mstId].BodyStyle = lstStyle;

        }

        /// <summary>
        /// A path such as "ppt\\slides\\slide3.xml" gives the key "slide3".
        /// </summary>
        private string GetFileName(string s)
        {
            return System.IO.Path.GetFileNameWithoutExtension(s);
        }

        /// <summary>
        /// Non-placeholder shapes and repeated idx values are dropped by LayoutFormatting.AddShape,
        /// so only the first placeholder per idx is kept.
        /// </summary>
        internal void AddLayoutShape(string actProcessedFile, RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueSp)
        {
            string lytId = GetFileName(actProcessedFile);

            if (!layoutSlides.ContainsKey(lytId)) layoutSlides.Add(lytId, new LayoutFormatting());
            layoutSlides[lytId].AddShape(tueSp);
        }

        /// <summary>
        /// The master indexes each placeholder both by idx and by type; see
        /// MasterFormatting.AddShape.
        /// </summary>
        internal void AddMasterShape(string actProcessedFile, RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueSp)
        {
            string mstId = GetFileName(actProcessedFile);

            if (!masterSlides.ContainsKey(mstId)) masterSlides.Add(mstId, new MasterFormatting());
            masterSlides[mstId].AddShape(tueSp);
        }

        /// <summary>
        /// masterId must match the key produced by GetFileName for the master part, or later
        /// lookups through masterSlides fail.
        /// </summary>
        internal void AddMasterSlideToLayout(string masterId, string layoutID)
        {
            if (!layoutSlides.ContainsKey(layoutID)) throw new System.ApplicationException("Layout not found.");
            
            layoutSlides[layoutID].MasterId = masterId;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same slide is paired twice.
        /// </summary>
        internal void AddSlideLayoutPair(string slideID, string layoutId)
        {
            slideLayoutMatchig.Add(slideID, layoutId);
        }

        /// <summary>
        /// Tables without a styleId are skipped, and a repeated styleId keeps the first definition.
        /// </summary>
        public void AddTableStyle(RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueTblStyle)
        {
            if (tueTblStyle.HasAttribute("styleId", true) && !TableStyles.ContainsKey(tueTblStyle.GetAttributeValue("styleId", true)))
            {
                TableStyles.Add(tueTblStyle.GetAttributeValue("styleId", true), new TableStyle(tueTblStyle));
            }
        }

        /// <summary>
        /// The branch is chosen by folder names inside the path, matched only with backslash
        /// separators; a path matching none of them ends in the ApplicationException at the bottom.
        /// </summary>
        internal TextListStyle GetInheritedFormatingForShape(string actProcessedFile, string actPlaceholderIdx, Shape.PHType actPaceholderType, TextListStyle actlstStyle)
        {
            TextListStyle ret = new TextListStyle();

            // note : this method is sensitive to the context. E.g. 'body' means layout body in layout files but means master body in master files

            // ret = actlstStyle( if any) + level0 of actTextStyles (if any) + the one of actDefTextStyle
            if (actProcessedFile.Contains("\\slideMasters\\") || actProcessedFile.Contains("\\notesMasters\\") || actProcessedFile.Contains("\\slideLayouts\\"))
            {
                // For master, notes master and layout parts, only the shape's own list style and
                // the presentation default are combined, in that order, with no lookup into other
                // parts.
                ret.OverwriteWithDetermined(actlstStyle);
                ret.OverwriteWithDetermined(DefautlTextListStyle);
                return ret;
            }

            // ret = a) the actProcessedFile's slide's placeholder match on the layout (if any) or b) if no placeholder match is found on the layout then the actPlaceholderType's info on the slide's layout's master
            // ret = actlstStyle( if any)
            
            if (actProcessedFile.Contains("\\notesSlides\\"))
            {
                // The notes slide's file name must have been paired through AddNoteMasterPair;
                // otherwise this indexer throws KeyNotFoundException.
                string id = System.IO.Path.GetFileNameWithoutExtension(actProcessedFile);
                string masterId = notesMasterMatching[id];
                
                TextListStyle level0 = masterSlides[masterId].BodyStyle;
                ret.OverwriteWithDetermined(actlstStyle);
                ret.OverwriteWithDetermined(level0);
                return ret;
            }
            
            // Charts take only their own list style, with no default and no master.
            if (actProcessedFile.Contains("\\charts\\"))
            {
                ret.OverwriteWithDetermined(actlstStyle);
                return ret;
            }

            if (actProcessedFile.Contains("\\slides\\"))
            {
                // A shape with no idx and type Other is not resolved against a layout; only the
                // presentation default and its own list style are applied, in that order.
                if (actPlaceholderIdx == null && actPaceholderType == Shape.PHType.Other)
                {
                    ret.OverwriteWithDetermined(DefautlTextListStyle);
                    ret.OverwriteWithDetermined(actlstStyle);
                    return ret;
                }
                
                // find slide's layout
                string slideNum = System.IO.Path.GetFileNameWithoutExtension(actProcessedFile);
                // Throws KeyNotFoundException when the slide was never paired through
                // AddSlideLayoutPair.
                string layoutId = slideLayoutMatchig[slideNum];

                // find the shape in the layout 
                Shape currentShapeOnLayout = null;
                // A slide placeholder with no idx has reached this point because its type is not
                // Other, so it is looked up under "0", the key layouts use for placeholders without idx.
                if (layoutSlides[layoutId].Shapes.ContainsKey(actPlaceholderIdx ?? "0"))
                    currentShapeOnLayout = layoutSlides[layoutId].Shapes[actPlaceholderIdx ?? "0"];

                // find the shape in the master
                TextListStyle masterBaseStyle = null;
                
                // The master is reached through the layout's MasterId, which
                // AddMasterSlideToLayout must have set; with a null MasterId the dictionary
                // indexer throws ArgumentNullException.
                Shape currentShapeOnMaster = null;
                string masterId = layoutSlides[layoutId].MasterId;
                
                // Master's shapes are only identified by type. <p:ph type="body"> on both the master and on the slide 
                // means that they're identified on the master by <p:cNvPr id="3" name="Content Placeholder 2"/>
                if (masterSlides[masterId].GetShapeByType(actPaceholderType) != null)
                {
                    // The type match wins; the idx of the layout shape is the fallback. For
                    // example, a slide placeholder with idx="1" and no type is typed Other, so the
                    // master is searched by type Other first, and then by the layout shape's idx
                    // "1".
                    currentShapeOnMaster = masterSlides[masterId].GetShapeByType(actPaceholderType);
                }
                else if (currentShapeOnLayout != null && masterSlides[masterId].GetShapeByIdx(currentShapeOnLayout.Idx) != null)
                {
                    currentShapeOnMaster = masterSlides[masterId].GetShapeByIdx(currentShapeOnLayout.Idx);
                }

                // The master shape's type overrides the slide's own: in the idx="1" example, a
                // master shape with type="body" makes typ Body, so the master's BodyStyle becomes
                // the base even though the slide said nothing about body.
                Shape.PHType typ = (currentShapeOnMaster != null) ? currentShapeOnMaster.Type : actPaceholderType;
                switch (typ)
                {
                    case Shape.PHType.Body :
                        masterBaseStyle = masterSlides[layoutSlides[layoutId].MasterId].BodyStyle;
                        break;
                    case Shape.PHType.Title :
                        masterBaseStyle = masterSlides[layoutSlides[layoutId].MasterId].TitleStyle;
                        break;
                }
                
                // ret is filled in place; placeholder types other than Body and Title leave
                // masterBaseStyle null.
                handleFormatInheritance(masterBaseStyle, currentShapeOnMaster, currentShapeOnLayout, actlstStyle, actPaceholderType, ret);
                

                return ret;
            }

            // Reached for any part path outside the masters, notes masters, layouts, notes slides,
            // charts and slides folders.
            throw new System.ApplicationException("Unexpected file.");
        }

        /// <summary>
        /// Applies the layers in a fixed order: default (non-title, non-body only), master base
        /// style, master shape, layout shape, and the slide shape's own list style. The layout
        /// shape uses OverwriteAll only when no master layer was applied; otherwise it and later
        /// layers use OverwriteWithDetermined.
        /// </summary>
        private void handleFormatInheritance(TextListStyle masterBaseStyle,
            Shape currentShapeOnMaster, Shape currentShapeOnLayout, TextListStyle actlstStyle, Shape.PHType actPlaceholderType, 
            TextListStyle ret)
        {
            bool foundFromMasterOrLayout = false;

            if (actPlaceholderType != Shape.PHType.Title && actPlaceholderType != Shape.PHType.Body)
            {
                // Title and Body placeholders skip the presentation default because their base
                // comes from the master's TitleStyle or BodyStyle.
                ret.OverwriteAll(DefautlTextListStyle);
            }
                
            if (masterBaseStyle != null) 
            {
                // MasterFormatting's title and body styles start as non-null empty objects, so
                // this branch runs whenever the resolved type was Body or Title.
                ret.OverwriteAll(masterBaseStyle);
                foundFromMasterOrLayout = true;
            }
            if (currentShapeOnMaster != null)    
            {
                ret.OverwriteWithDetermined(currentShapeOnMaster.LstStyle);
                foundFromMasterOrLayout = true;
            }
            if (currentShapeOnLayout != null)
            {
                if (!foundFromMasterOrLayout)
                {
                    // it is allowed 
                    ret.OverwriteAll(currentShapeOnLayout.LstStyle);
                }
                else
                {
                    ret.OverwriteWithDetermined(currentShapeOnLayout.LstStyle);
                }
            }
            // The slide shape's own list style is applied last.
            if (actlstStyle != null)
            {
                ret.OverwriteWithDetermined(actlstStyle);
            }
        }

        /// <summary>
        /// Repeated calls for the same layout are ignored, so it can run before or after
        /// AddLayoutShape.
        /// </summary>
        internal void AddLayout(string layout)
        {
            if (layoutSlides.ContainsKey(layout)) return;
            layoutSlides.Add(layout, new LayoutFormatting());
        }

        /// <summary>
        /// actProcessedFile is not used; the last default text style passed in replaces any earlier
        /// one.
        /// </summary>
        internal void AddDefaultTextStyle(string actProcessedFile, RentaZo.DocConverters.OpenXML.Common.TransUnitElement defTextStyle)
        {
            DefautlTextListStyle = new TextListStyle(defTextStyle);
        }

        /// <summary>
        /// Throws ArgumentException if the same notes slide is paired twice.
        /// </summary>
        internal void AddNoteMasterPair(string notesSlideID, string masterID)
        {
            notesMasterMatching.Add(notesSlideID, masterID);
        }
    }

    /// <summary>
    /// Holds a layout's placeholder shapes by idx, plus the master key set through
    /// AddMasterSlideToLayout.
    /// </summary>
    class LayoutFormatting
    {
        public Dictionary<string, Shape> Shapes { get { return shapes; } }

        private string masterID;
        public string MasterId { get { return masterID; } set { masterID = value; } }
        private Dictionary<string, Shape> shapes = new Dictionary<string, Shape>();

        internal void AddShape(RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueSp)
        {
            Shape sp = Shape.GetShape(tueSp);
            // GetShape always gives a non-null Idx ("0" when missing), so every placeholder is
            // kept unless an earlier one already used the same idx.
            if (sp != null && sp.Idx != null && !shapes.ContainsKey(sp.Idx))
            {
                shapes.Add(sp.Idx, sp);
            }
        }
    }

    /// <summary>
    /// A placeholder shape read from a sp element: its idx, type, display name and its own list
    /// style.
    /// </summary>
    class Shape
    {
        /// <summary>
        /// GetTypeFromAttribute maps "ctrTitle" to Title and "obj" to Body, so it never produces
        /// CtrTitle or Obj; Other covers placeholders without a type and any unrecognised type.
        /// </summary>
        internal enum PHType
        {
            Body,
            Title,
            Other,
            Chart,
            ClipArt,
            CtrTitle,
            Dgm,
            Dt,
            Ftr,
            Hdr,
            Media,
            Obj,
            Pic,
            SldImg,
            SldNum,
            SubTitle,
            Tbl
        };

        private string idx;
        internal string Idx { get { return idx; } }

        private PHType type = PHType.Other;
        internal PHType Type { get { return type; } }

        private string name;
        internal string Name { get { return name; } }
        
        private TextListStyle lstStyle = new TextListStyle();
        internal TextListStyle LstStyle
        {
            set { lstStyle = value; }
            get { return lstStyle; }
        }

        internal Shape(string idx, string name, PHType type)
        {
            this.idx = idx;
            this.type = type;
            this.name = name;
        }

        /// <summary>
        /// Returns null for shapes that are not placeholders, meaning no nvPr child or no ph under
        /// it; callers treat null as "skip this shape".
        /// </summary>
        internal static Shape GetShape(RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueSp)
        {
            Shape shape = null;
            RentaZo.DocConverters.OpenXML.Common.TransUnitElement nvPr = tueSp.GetChildReference("nvPr");
            if (nvPr == null) return shape;
            RentaZo.DocConverters.OpenXML.Common.TransUnitElement ph = nvPr.GetChildReference("ph");
            if (ph == null) return shape;
            string idx = null;
            PHType type = PHType.Other;
            foreach (RentaZo.DocConverters.OpenXML.Common.TransUnitAttribute atr in ph.Attributes)
            {
                if (atr.LocalName == "type") type = Shape.GetTypeFromAttribute(atr.Value);
                if (atr.LocalName == "idx") idx = atr.Value;
            }
            // A placeholder without idx is stored under "0", the key the slide lookup uses for
            // placeholders without idx.
            if (idx == null) idx = "0";
            string name = null;
            RentaZo.DocConverters.OpenXML.Common.TransUnitElement cNvPr = tueSp.GetChildReference("cNvPr");
            // name stays null when cNvPr carries no name attribute.
            if (cNvPr.HasAttribute("name", false)) name = cNvPr.GetAttributeValue("name");

            shape = new Shape(idx, name, type);

            // Without txBody/lstStyle the shape keeps the empty TextListStyle from its field
            // initializer, so LstStyle is never null after GetShape.
            RentaZo.DocConverters.OpenXML.Common.TransUnitElement txBody = tueSp.GetChildReference("txBody");
            if (txBody != null)
            {
                RentaZo.DocConverters.OpenXML.Common.TransUnitElement lstStyle = txBody.GetChildReference("lstStyle");
                if (lstStyle != null) shape.LstStyle = new TextListStyle(lstStyle);
            }

            return shape;
        }

        /// <summary>
        /// Matching is case-sensitive, and any value outside the cases, including a missing type,
        /// gives Other.
        /// </summary>
        internal static PHType GetTypeFromAttribute(string attval)
        {
            PHType type = PHType.Other;

            switch (attval)
            {
                case "title" :
                case "ctrTitle":
                    type = PHType.Title;
                    break;
                case "body" :
                case "obj":
                    type = PHType.Body;
                    break;
                case "chart":
                    type = PHType.Chart;
                    break;
                case "clipArt":
                    type = PHType.ClipArt;
                    break;
                case "dgm":
                    type = PHType.Dgm;
                    break;
                case "dt":
                    type = PHType.Dt;
                    break;
                case "ftr":
                    type = PHType.Ftr;
                    break;
                case "hdr":
                    type = PHType.Hdr;
                    break;
                case "media":
                    type = PHType.Media;
                    break;
                case "pic":
                    type = PHType.Pic;
                    break;
                case "sldImg":
                    type = PHType.SldImg;
                    break;
                case "sldNum":
                    type = PHType.SldNum;
                    break;
                case "subTitle":
                    type = PHType.SubTitle;
                    break;
                case "tbl":
                    type = PHType.Tbl;
                    break;
            }

            return type;
        }
    }

    /// <summary>
    /// Holds a master's title and body base styles and its placeholders, indexed twice so a slide
    /// shape can be found by type or by idx.
    /// </summary>
    class MasterFormatting
    {
        private TextListStyle titleStyle = new TextListStyle();
        internal TextListStyle TitleStyle
        {
            set { titleStyle = value; }
            get { return titleStyle; }
        }

        private TextListStyle bodyStyle = new TextListStyle();
        internal TextListStyle BodyStyle
        {
            set { bodyStyle = value; }
            get { return bodyStyle; }
        }

        private Dictionary<string, Shape> shapesWithIdx = new Dictionary<string, Shape>();
        private Dictionary<Shape.PHType, Shape> shapesWithType = new Dictionary<Shape.PHType, Shape>();

        internal void AddShape(RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueSp)
        {
            Shape sp = Shape.GetShape(tueSp);
            // The Idx test always passes for shapes from GetShape, since Idx defaults to "0".
            if (sp != null && sp.Idx != null)
            {
                if (!shapesWithIdx.ContainsKey(sp.Idx))
                {
                    shapesWithIdx.Add(sp.Idx, sp);
                }

                // Only the first shape of each type is kept; "title" and "ctrTitle" both map to
                // Title, so whichever comes first is the one found by GetShapeByType.
                if (!shapesWithType.ContainsKey(sp.Type))
                {
                    shapesWithType.Add(sp.Type, sp);
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no placeholder has this idx; the idx must not be
        /// null.
        /// </summary>
        public Shape GetShapeByIdx(string idx)
        {
            if (shapesWithIdx.ContainsKey(idx)) return shapesWithIdx[idx];
            return null;
        }

        public Shape GetShapeByType(Shape.PHType type)
        {
            if (shapesWithType.ContainsKey(type)) return shapesWithType[type];
            return null;
        }
    }


    /// <summary>
    /// Builds, from a tblStyle element, the bold and italic settings of each table part that
    /// defines a tcTxStyle.
    /// </summary>
    public class TableStyle
    {
        public string StyleName = String.Empty;
        public string StyleId = String.Empty;
        /// <summary>
        /// Every instance starts with all thirteen part names mapped to null; parts without a
        /// tcTxStyle stay null, so readers must null-check each entry.
        /// </summary>
        public Dictionary<string, TablePartFormat> TablePartFormattings = new Dictionary<string, TablePartFormat>() { { "wholeTbl", null }, { "firstRow", null }, { "lastRow", null }, { "firstCol", null }, { "lastCol", null }, { "band1V", null }, { "band2V", null }, { "band1H", null }, { "band2H", null }, { "neCell", null }, { "nwCell", null }, { "seCell", null }, { "swCell", null } };
        
        public TableStyle(RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueTblStyle)
        {
            foreach (RentaZo.DocConverters.OpenXML.Common.ITransUnitObject tuo in tueTblStyle.Childs)
            {
                RentaZo.DocConverters.OpenXML.Common.TransUnitElement tueChild = tuo as RentaZo.DocConverters.OpenXML.Common.TransUnitElement;
                // Children whose local name is not one of the preset parts are ignored.
                if (tueChild != null && TablePartFormattings.ContainsKey(tueChild.LocalName))
                {


                    // A part gets a TablePartFormat only when it has a tcTxStyle, and b or i left
                    // out stays Undetermined.
                    RentaZo.DocConverters.OpenXML.Common.TransUnitElement tceReference = tueChild.GetChildReference("tcTxStyle");
                    if (tceReference != null)
                    {
                        TablePartFormattings[tueChild.LocalName] = new TablePartFormat();

                        if (tceReference.HasAttribute("b", true))
                        {
                            TablePartFormattings[tueChild.LocalName].Bold = GetOnOffValue(tceReference.GetAttributeValue("b", true));
                        }

                        if (tceReference.HasAttribute("i", true))
                        {
                            TablePartFormattings[tueChild.LocalName].Italic = GetOnOffValue(tceReference.GetAttributeValue("i", true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Case-sensitive: "true", "on" and "1" give On; "false", "off" and "0" give Off; anything
        /// else, including an empty string or "True", throws.
        /// </summary>
        public static RentaZo.DocConverters.OpenXML.Common.OnOffType GetOnOffValue(string value)
        {
            switch (value)
            {
                case "true":
                case "on":
                case "1":
                    return RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
                case "false":
                case "off":
                case "0":
                    return RentaZo.DocConverters.OpenXML.Common.OnOffType.Off;
                default:
                    throw new Exception("Unexcepted value.");
            }
        }
    }


    public class TablePartFormat
    {
        public RentaZo.DocConverters.OpenXML.Common.OnOffType Bold = RentaZo.DocConverters.OpenXML.Common.OnOffType.Undetermined;
        public RentaZo.DocConverters.OpenXML.Common.OnOffType Italic = RentaZo.DocConverters.OpenXML.Common.OnOffType.Undetermined;
    }

    /// <summary>
    /// Follows the current table's position and its tblPr flags, so
    /// GetCurrentlyTurnedOnTablePartFormats can list the part names to look up in
    /// TableStyle.TablePartFormattings.
    /// </summary>
    public class TableTracker
    {
        private bool isStyleIdElementWasFound = false;
        public string CurrentTableStyleId = String.Empty;
        /// <summary>
        /// Both counters are 1-based once reported: RowWasFound sets the column back to 0, so the
        /// first ColumnWasFound in a row gives column 1.
        /// </summary>
        private int currentRowNumber;
        private int currentColumnNumber;

        // default for a:tblStyle 'bandCol' attribute, if there isn't tblStyle defines bandCol 
        private bool bandCol = false;

        // default for a:tblStyle 'bandRow' attribute, if there isn't tblStyle defines bandRow 
        private bool bandRow = false;

        // default for a:tblStyle 'firstCol' attribute, if there isn't tblStyle defines firstCol 
        private bool firstCol = false;

        // default for a:tblStyle 'firstRow' attribute, if there isn't tblStyle defines firstRow 
        private bool firstRow = false;

        // default for a:tblStyle 'lastCol' attribute, if there isn't tblStyle defines lastCol 
        private bool lastCol = false;

        // default for a:tblStyle 'lastRow' attribute, if there isn't tblStyle defines lastRow 
        private bool lastRow = false;
        
        

        /// <summary>
        /// True after an odd number of StyleIdElementWasFound calls.
        /// </summary>
        public bool IsStyleIdElementWasFound
        {
            get
            {
                return isStyleIdElementWasFound;
            }
            
        }


        /// <summary>
        /// "wholeTbl" is always listed first. For row 2, column 3 with bandRow and bandCol on,
        /// column 3 is odd and gives "band1V", and row 2 is even and gives "band2H".
        /// </summary>
        public List<string> GetCurrentlyTurnedOnTablePartFormats()
        {
            List<string> ret = new List<string>();
            ret.Add("wholeTbl");
            // Bands alternate on parity, so odd positions (1, 3, ...) map to band1 and even
            // positions map to band2.
            if (bandCol && (currentColumnNumber % 2 != 0)) ret.Add("band1V");
            if (bandCol && (currentColumnNumber % 2 == 0)) ret.Add("band2V");
            if (bandRow && (currentRowNumber % 2 != 0)) ret.Add("band1H");
            if (bandRow && (currentRowNumber % 2 == 0)) ret.Add("band2H");
            // firstRow and firstCol apply only at position 1; nwCell needs both flags and row 1,
            // column 1.
            if (firstRow && (currentRowNumber == 1)) ret.Add("firstRow");
            if (firstCol && (currentColumnNumber == 1)) ret.Add("firstCol");
            if (lastRow) ret.Add("lastRow");
            if (lastCol) ret.Add("lastCol");
            if (firstCol && firstRow && (currentColumnNumber == 1) && (currentRowNumber == 1)) ret.Add("nwCell");
            // swCell tests only column 1 and neCell tests only row 1.
            if (firstCol && lastRow && (currentColumnNumber == 1)) ret.Add("swCell");
            if (lastCol && firstRow && (currentRowNumber == 1)) ret.Add("neCell");
            if (lastCol && lastRow) ret.Add("seCell");
            return ret;
        }

        /// <summary>
        /// Call at the start of every row; no member resets currentRowNumber, so rows are counted
        /// across everything this instance is told about.
        /// </summary>
        public void RowWasFound()
        {
            currentRowNumber++;
            currentColumnNumber = 0;
        }

        /// <summary>
        /// Call once per cell before asking for the part list, so column numbers line up with the
        /// cell being written.
        /// </summary>
        public void ColumnWasFound()
        {
            currentColumnNumber++;
        }

        /// <summary>
        /// Each call flips the flag, so two calls bring it back to its earlier value.
        /// </summary>
        public void StyleIdElementWasFound()
        {
            isStyleIdElementWasFound = !isStyleIdElementWasFound;
        }

        /// <summary>
        /// Reads the flags from the reader's current element; an attribute that is absent leaves
        /// the flag at its earlier value, and an unrecognised value throws from GetOnOffValue.
        /// </summary>
        public void StoreCurrentlyValidTablePartFormats(System.Xml.XmlTextReader orig)
        {
            if (orig.MoveToAttribute("bandCol")) bandCol = TableStyle.GetOnOffValue(orig.Value) == RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
            if (orig.MoveToAttribute("bandRow")) bandRow = TableStyle.GetOnOffValue(orig.Value) == RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
            if (orig.MoveToAttribute("firstCol")) firstCol = TableStyle.GetOnOffValue(orig.Value) == RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
            if (orig.MoveToAttribute("firstRow")) firstRow = TableStyle.GetOnOffValue(orig.Value) == RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
            if (orig.MoveToAttribute("lastCol")) lastCol = TableStyle.GetOnOffValue(orig.Value) == RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
            if (orig.MoveToAttribute("lastRow")) lastRow = TableStyle.GetOnOffValue(orig.Value) == RentaZo.DocConverters.OpenXML.Common.OnOffType.On;
            // Moves the reader back from the last attribute it visited to the element, so the
            // caller's reading continues from the element node.
            orig.MoveToElement();
        }
    }


}
