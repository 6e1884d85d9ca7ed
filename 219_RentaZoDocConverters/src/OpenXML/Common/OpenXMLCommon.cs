using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.PPTX;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// This class contains all the information about the formattings of slides, layouts,
    /// master slides and provides some functionality for retrive the formatting for a given 
    /// shape, accoding to complex inheritance rules.
    /// </summary>
    internal class FormattingInformationProvider
    {
        /// <summary>
        /// Dictionary containing the formattings of the master slides.
        /// Key for accessing the dictionary: the master slide (sldMaster?.xml) ID (that is the filename)
        /// MasterFormating contains the text formatting of the title and body styles.
        /// </summary>
        private readonly Dictionary<string, MasterFormatting> masterSlides = new Dictionary<string, MasterFormatting>();
        
        /// <summary>
        /// Dictionary containing the layout slides.
        /// Key for accessing the dictionary: the layout (slideLayout?.xml) ID (that is the filename)
        /// </summary>
        private readonly Dictionary<string, LayoutFormatting> layoutSlides = new Dictionary<string, LayoutFormatting>();
        
        /// <summary>
        /// Dictionary mathing all slides to layouts
        /// Key for accessing the dictionary: the slide (slide?.xml) ID (that is the filename).
        /// Value: the layout ID (that is the filename) for the key slide.
        /// </summary>
        private readonly Dictionary<string, string> slideLayoutMatchig = new Dictionary<string, string>();

        // Dictionary for mapping the notesSlides ID (Key) and the notesMaster ID (value) 
        // that belongs to them.
        private readonly Dictionary<string, string> notesMasterMatching = new Dictionary<string, string>();

        
        /// <summary>
        /// Dictionary to access table styles in the document.
        /// Contains the Table style definitions. The key is the styleId of the style, the value is the TableStyle object itself.
        /// </summary>
        public Dictionary<string, TableStyle> TableStyles = new Dictionary<string, TableStyle>();

        /// <summary>
        /// Defult constructor, creates an empty list of text styles.
        /// </summary>
        internal FormattingInformationProvider() {
            // Starts empty so that lookups made before any default text style is read never see
            // null; AddDefaultTextStyle replaces it wholesale.
            DefautlTextListStyle = new TextListStyle();
        }

        /// <summary>
        /// Saves the information about the title style of a master.
        /// </summary>
        /// <param name="actProcessedFile">Filename of the master sldMaster?.xml file.</param>
        /// <param name="titleStyle">The list of the title style.</param>
        internal void AddTitleStyle(String actProcessedFile, TransUnitElement titleStyle) {
            // Only the file name without extension is used as the key, so the same master reached
            // by different paths maps to one entry.
            string fileName = GetFileName(actProcessedFile);
            if (!masterSlides.ContainsKey(fileName)) {
                masterSlides.Add(fileName, new MasterFormatting());
            }

            // A title style replaces any earlier one for this master; only the most recent call
            // counts.
            TextListStyle listOfTitles = new TextListStyle(titleStyle);
            masterSlides[fileName].TitleStyle = listOfTitles;
        }

        /// <summary>
        /// Saves the information about the body style of a master.
        /// </summary>
        /// <param name="actProcessedFile">Filename of the master sldMaster?.xml file.</param>
        /// <param name="bodyStyle">The list of the body style.</param>
        internal void AddBodyStyle(String actProcessedFile, TransUnitElement bodyStyle) {
            string fileName = GetFileName(actProcessedFile);
            if (!masterSlides.ContainsKey(fileName)) {
                masterSlides.Add(fileName, new MasterFormatting());
            }

            TextListStyle listOfBodyStyles = new TextListStyle(bodyStyle);
            masterSlides[fileName].BodyStyle = listOfBodyStyles;
        }

        private string GetFileName(string s) {
          return Path.GetFileNameWithoutExtension(s);
        }

        /// <summary>
        /// Adds a shape descriptor element to the layout
        /// </summary>
        /// <param name="actProcessedFile"></param>
        /// <param name="tueSp"></param>
        internal void AddLayoutShape(String actProcessedFile, TransUnitElement tueSp) {
            // Layouts are keyed by bare file name, matching the keys that AddMasterSlideToLayout
            // and slideLayoutMatchig use.
            string fileName = GetFileName(actProcessedFile);
            if (!layoutSlides.ContainsKey(fileName)) {
                layoutSlides.Add(fileName, new LayoutFormatting());
            }
            layoutSlides[fileName].AddShape(tueSp);
        }
        
        /// <summary>
        /// Adds a shape descriptor element to the master
        /// </summary>
        /// <param name="actProcessedFile"></param>
        /// <param name="tueSp"></param>
        internal void AddMasterShape(String actProcessedFile, TransUnitElement tueSp) {
            string fileName = GetFileName(actProcessedFile);
            if (!masterSlides.ContainsKey(fileName)) {
                masterSlides.Add(fileName, new MasterFormatting());
            }
            masterSlides[fileName].AddShape(tueSp);
        }

        /// <summary>
        /// Creates an assoication link between the master and the layout files.
        /// </summary>
        /// <param name="masterId">Filename of the master sldMaster?.xml file.</param>
        /// <param name="layoutID">Filename of the layout slidelayout?.xml file.</param>
        internal void AddMasterSlideToLayout(string masterId, string layoutID) {

            // The layout must already be registered through AddLayout or AddLayoutShape before it
            // is linked to a master, or this throws.
            if (!layoutSlides.ContainsKey(layoutID)) {
                throw new ApplicationException("Layout not found.");
            }

            layoutSlides[layoutID].MasterId = masterId;

        }

        /// <summary>
        /// Creats an assocoatiotion link betwen slide and its layout file.
        /// </summary>
        /// <param name="slideID">Filename of the slide?.xml file.</param>
        /// <param name="layoutId">Flename of the slidelayout?.xml file.</param>
        internal void AddSlideLayoutPair(string slideID, string layoutId) {

            // Dictionary.Add throws on a duplicate slide ID, so each slide may be paired with a
            // layout only once.
            slideLayoutMatchig.Add(slideID, layoutId);
        }


        /// <summary>
        /// Adds definition of a new table style to the dictionary. The styleId will be
        /// the key. 
        /// </summary>
        /// <param name="tueTblStyle">Transunit element that represents the style</param>
        public void AddTableStyle(TransUnitElement tueTblStyle) {
          // A style with no styleId is ignored, and for a repeated styleId the first definition
          // wins.
          if (tueTblStyle.HasAttribute("styleId", true) && 
              !TableStyles.ContainsKey(tueTblStyle.GetAttributeValue("styleId", true))) {
            TableStyles.Add(tueTblStyle.GetAttributeValue("styleId", true), 
              new TableStyle(tueTblStyle));
          }
        }

        /// <summary>
        /// Retrives inherited formating of a shape. It analyzes the current file and
        /// tries to aggregate the information from all the subordinated formattings.
        /// </summary>
        /// <param name="actProcessedFile">The file where the shape occurs???.xml file.</param>
        /// <param name="actPlaceholderIdx">The value of the idx attribute if the 
        /// shape is a placeholder representative or null.</param>
        /// <param name="actPaceholderType">The shape type is the shape is a 
        /// shape representative or Shape.PHType.Other.</param>
        /// <param name="actlstStyle">List that contains the shape's own
        /// formattings.</param>
        /// <returns>A newly constructed TextListStyle that contains all the 
        /// possible formattings for the shape.</returns>
        internal TextListStyle GetInheritedFormatingForShape(string actProcessedFile, string actPlaceholderIdx,
                                             Shape.PHType actPaceholderType, TextListStyle actlstStyle) {

            TextListStyle ret = new TextListStyle();

            
            // Master, notes master and layout files take the shape's own list style first and fill
            // the remaining gaps from the presentation default. They do not go up the
            // layout-to-master chain.
            if (actProcessedFile.Contains(Path.DirectorySeparatorChar + "slideMasters" + Path.DirectorySeparatorChar) ||
                actProcessedFile.Contains(Path.DirectorySeparatorChar + "notesMasters" + Path.DirectorySeparatorChar) ||
                actProcessedFile.Contains(Path.DirectorySeparatorChar + "slideLayouts" + Path.DirectorySeparatorChar)) {

                ret.OverwriteWithDetermined(actlstStyle);
                ret.OverwriteWithDetermined(DefautlTextListStyle);
                return ret;
            }
            else if (actProcessedFile.Contains(Path.DirectorySeparatorChar + "notesSlides" + Path.DirectorySeparatorChar)) {
                // A notes slide takes inherited text only from its notes master's body style. If
                // no pairing was registered, only the shape's own style is used.
                string key = Path.GetFileNameWithoutExtension(actProcessedFile);

                TextListStyle notesMasterStyle = null;
                string s;
                if (notesMasterMatching.TryGetValue(key, out s)) {
                    // The notes master must be registered in masterSlides under the paired ID, or
                    // the indexer throws KeyNotFoundException.
                    notesMasterStyle = masterSlides[s].BodyStyle;
                }

                ret.OverwriteWithDetermined(actlstStyle);
                if (notesMasterStyle != null) {
                    ret.OverwriteWithDetermined(notesMasterStyle);
                }

                return ret;
            }
            else if (
              actProcessedFile.Contains(Path.DirectorySeparatorChar + "charts" + Path.DirectorySeparatorChar) ||
              actProcessedFile.Contains(Path.DirectorySeparatorChar + "comments" + Path.DirectorySeparatorChar) ||
              actProcessedFile.Contains("ppt" + Path.DirectorySeparatorChar + "presentation.xml")) {
                // Charts, comments and presentation.xml take no inherited formatting, only the
                // shape's own list style.
                ret.OverwriteWithDetermined(actlstStyle);
                return ret;
            }

            if (actProcessedFile.Contains("docxdrawingMLHelper")) {
                ret.OverwriteWithDetermined(actlstStyle);
                return ret;
            }

            // Order matters: this check comes after the more specific folder checks, so
            // notesSlides and the other folders never reach the slide path.
            if (actProcessedFile.Contains(Path.DirectorySeparatorChar + "slides" + Path.DirectorySeparatorChar)) {
                // A non-placeholder shape on a slide has no layout or master counterpart, so the
                // defaults are merged with its own style and nothing more.
                if (actPlaceholderIdx == null && actPaceholderType == Shape.PHType.Other) {
                    ret.OverwriteWithDetermined(DefautlTextListStyle);
                    ret.OverwriteWithDetermined(actlstStyle);
                    return ret;
                }                

                //Determine shape's corresponding layout file and master file.

                string key = Path.GetFileNameWithoutExtension(actProcessedFile);

                //the filename of the layout file
                string actLayout = slideLayoutMatchig[key];

                //the current shape on the layout file or null
                Shape actShapeOnLayout = null;
                // The layout lookup uses the slide placeholder's idx. A type-only placeholder has
                // a null idx here, and then no layout shape is matched.
                if (actPlaceholderIdx != null && layoutSlides[actLayout].Shapes.ContainsKey(actPlaceholderIdx)) {
                    actShapeOnLayout = layoutSlides[actLayout].Shapes[actPlaceholderIdx];
                }

                TextListStyle baseStyleOnMaster = null;

                //the filename of the master file
                string actMaster = layoutSlides[actLayout].MasterId;

                //the current shape on the master file
                Shape actShapeOnMaster = null;
                // The master shape is matched by placeholder type first. Only when that fails is
                // it matched by the idx of the layout shape.
                if (masterSlides[actMaster].GetShapeByType(actPaceholderType) != null) {
                    actShapeOnMaster = masterSlides[actMaster].GetShapeByType(actPaceholderType);
                }
                else if (actShapeOnLayout != null &&
                  masterSlides[actMaster].GetShapeByIdx(actShapeOnLayout.Idx) != null) {
                    actShapeOnMaster = masterSlides[actMaster].GetShapeByIdx(actShapeOnLayout.Idx);
                }

                //certain shape's type
                Shape.PHType type = (actShapeOnMaster != null) ? actShapeOnMaster.Type : actPaceholderType;

                //determine the correct base list style for title and body shapes, depends on actPlaceholderType
                switch (type) {
                    // CtrTitle never reaches this case, because GetTypeFromAttribute maps
                    // "ctrTitle" to Title.
                    case Shape.PHType.Title: {
                            baseStyleOnMaster = masterSlides[layoutSlides[actLayout].MasterId].TitleStyle;
                            break;
                        }

                    case Shape.PHType.Obj:
                    case Shape.PHType.Body: {
                            baseStyleOnMaster = masterSlides[layoutSlides[actLayout].MasterId].BodyStyle;
                            break;
                        }

                    // Any other type gets no master base style, so only the defaults and the shape
                    // styles apply.
                    default: {
                            break;
                        }
                }

                // Whether the defaults are applied depends on the slide's placeholder type, not on
                // the resolved type.
                HandleFormatInheritance(baseStyleOnMaster, actShapeOnMaster, actShapeOnLayout, actlstStyle, actPaceholderType, ret);

                return ret;
            }

            throw new ApplicationException("Unexpected file: " + actProcessedFile);
        }
    
        /// <summary>
        /// Overwrites formatting proper ties of result formatting.
        /// </summary>
        /// <param name="masterBaseStyle"></param>
        /// <param name="currentShapeOnMaster"></param>
        /// <param name="currentShapeOnLayout"></param>
        /// <param name="actlstStyle"></param>
        /// <param name="actPlaceholderType"></param>
        /// <param name="ret">result forating</param>
        private void HandleFormatInheritance(TextListStyle masterBaseStyle,
            Shape currentShapeOnMaster, Shape currentShapeOnLayout, 
            TextListStyle actlstStyle,
            Shape.PHType actPlaceholderType, TextListStyle ret) {

            // Tracks whether any master-level style has been applied. A layout shape style fully
            // replaces the result only when nothing from the master was applied.
            bool handled = false;
            
            // Title and Body placeholders skip the presentation defaults, because their base comes
            // from the master's title or body style.
            if (actPlaceholderType != Shape.PHType.Title && actPlaceholderType != Shape.PHType.Body) {
                ret.OverwriteAll(DefautlTextListStyle);
            }
            
            if (masterBaseStyle != null) {
                ret.OverwriteAll(masterBaseStyle);
                handled = true;
            }



            // Master shape overrides are merged only where they are determined, so they refine the
            // base style and do not reset it.
            if (currentShapeOnMaster != null) {
                ret.OverwriteWithDetermined(currentShapeOnMaster.LstStyle);
                handled = true;
            }
            
            if (currentShapeOnLayout != null) {
                if (!handled) {
                    ret.OverwriteAll(currentShapeOnLayout.LstStyle);
                }
                else {
                    ret.OverwriteWithDetermined(currentShapeOnLayout.LstStyle);
                }
            }

            // Precedence from lowest to highest is defaults, master base, master shape, layout
            // shape, then the slide shape's own style.
            if (actlstStyle != null) {
                ret.OverwriteWithDetermined(actlstStyle);
            }
        }

        /// <summary>
        /// Creates an empty LayoutFormatting and associates it with a layout filename.
        /// </summary>
        /// <param name="layout">The layout filename.</param>
        internal void AddLayout(String layout) {
            if (layoutSlides.ContainsKey(layout)) {
                return;
            }

            // Calling this again for the same layout keeps the existing entry and its shapes.
            layoutSlides.Add(layout, new LayoutFormatting());
        }

        /// <summary>
        /// The default character formatting style, defined in the presentation.
        /// </summary>
        internal TextListStyle DefautlTextListStyle { get; set; }

        /// <summary>
        /// Sets the list of default formatting styles.
        /// </summary>
        /// <param name="actProcessedFile">The file where the formattion occured.</param>
        /// <param name="defTextStyle">List of the default formattings.</param>
        internal void AddDefaultTextStyle(string actProcessedFile, TransUnitElement defTextStyle) {
            // The file argument is ignored; each call replaces the single presentation-wide
            // default.
            DefautlTextListStyle = new TextListStyle(defTextStyle);
        }


        /// <summary>
        /// Adds a new notes slide-notes master pair to the dictionary
        /// </summary>
        /// <param name="notesSlideID">ID of the notes slide (filename)</param>
        /// <param name="masterID">ID of the notes master (filename)</param>
        internal void AddNoteMasterPair(string notesSlideID, String masterID) {
            // Throws on a duplicate notes slide ID.
            notesMasterMatching.Add(notesSlideID, masterID);
        }

    }


    /// <summary>
    /// Contains information for a layout file.
    /// </summary>
    internal class LayoutFormatting {

        /// <summary>
        /// the id of the master associated for the layout.
        /// </summary>
        private string masterID;

        /// <summary>
        /// Contains layout shapes with their idx attribute as key.
        /// </summary>
        private readonly Dictionary<string,Shape> shapes = new Dictionary<string, Shape>();

        /// <summary>
        /// Returns the shape list of the layout
        /// </summary>
        public Dictionary<string, Shape> Shapes {
            get { return shapes; }
        }

        /// <summary>
        /// The ID of the master slide whose layout it is. The filename.
        /// </summary>
        public string MasterId {
            get { return masterID; }
            set { masterID = value; }
        }


        /// <summary>
        /// Extracts a shape from the a XML subtree and adds it to the slide layout info
        /// </summary>
        /// <param name="tueSp">The XML subtree to be converted</param>
        internal void AddShape(TransUnitElement tueSp) {
            Shape newShape = Shape.GetShape(tueSp);
            // Non-placeholders and repeated idx values are skipped, so the first shape with a
            // given idx on the layout wins.
            if (newShape == null || newShape.Idx == null || shapes.ContainsKey(newShape.Idx)) {
                return;
            }
            shapes.Add(newShape.Idx, newShape);
        }
    }  


    /// <summary>
    /// Contains informations about a shape's type, idx value and text formatting.
    /// </summary>
    internal class Shape {

        /// <summary>
        /// Initialized to empty, but the constructor always overwrites this, and GetShape never
        /// passes null.
        /// </summary>
        private readonly string idx = "";
        private readonly string name = "";

        /// <summary>
        /// Properties of the fields:
        /// </summary>
        internal string Idx { get { return idx; } }
        internal string Name { get { return name; } }
        internal PHType Type { get { return type; } }
        internal TextListStyle LstStyle { get { return lstStyle; } set { lstStyle = value; } }


        /// <summary>
        /// The type of a shape or placeholder. The type should be the exact same type as is in the XSD for PowerPoint shape values, however it is written in camel case.
        /// </summary>
        internal enum PHType {
            /// <summary>
            /// The order of the values is not tied to XML values; GetTypeFromAttribute does the
            /// mapping by name.
            /// </summary>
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


        /// <summary>
        /// The type of the shape. 
        /// </summary>
        private readonly PHType type = PHType.Other;

        /// <summary>
        /// The formatting of the shape.
        /// </summary>
        private TextListStyle lstStyle = new TextListStyle();


        /// <summary>
        /// Initalizes the value of the shape stored in the object.
        /// </summary>
        /// <param name="idx">The idx of the shape.</param>
        /// <param name="type">The type of the shape.</param>
        /// <param name="name">The name of the shape</param>
        internal Shape(string idx, string name, PHType type) {
            this.idx = idx;
            this.type = type;
            this.name = name;
        }


        /// <summary>
        /// This function builds a Shape from an XML subtree.
        /// </summary>
        /// <param name="tueSp">Root node of the XML subtree</param>
        /// <returns>The newly built Shape</returns>
        internal static Shape GetShape(TransUnitElement tueSp) {

            Shape ret = null;

            // Only shapes whose nvPr contains a ph element are placeholders. Anything else yields
            // null.
            TransUnitElement tueNvPr = tueSp.GetChildReference("nvPr");
            if (tueNvPr == null) {
                return ret;
            }
            
            TransUnitElement tuePh = tueNvPr.GetChildReference("ph");

            if (tuePh == null) {
                return ret;
            }
            
            string nsIdx = null;
            // A ph element without a type attribute is treated as Obj.
            PHType type = PHType.Obj;            
            foreach (TransUnitAttribute tua in tuePh.Attributes) {
                if (tua.LocalName == "type") {
                    type = GetTypeFromAttribute(tua.Value);
                }
                if (tua.LocalName == "idx") {
                    nsIdx = tua.Value;
                }
            }

            // A ph without an idx is stored under "0". In this code Idx is therefore never null
            // for a parsed shape.
            if (nsIdx == null) {
                //If no idx attribute, the default value is "0"
                nsIdx = "0";
            }

            //get name of the shape
            TransUnitElement cNvPr = tueSp.GetChildReference("cNvPr");
            string name = null;
            // This assumes the shape has a cNvPr child; a missing one throws
            // NullReferenceException.
            if (cNvPr.HasAttribute("name", false)) {
                name = cNvPr.GetAttributeValue("name");
            }

            ret = new Shape(nsIdx, name, type);

            TransUnitElement tueTxBody = tueSp.GetChildReference("txBody");
            if (tueTxBody != null) {
                TransUnitElement tueLstStyle = tueTxBody.GetChildReference("lstStyle");
                if (tueLstStyle != null) {
                    // Without a txBody/lstStyle the shape keeps an empty TextListStyle, never
                    // null.
                    ret.LstStyle = new TextListStyle(tueLstStyle);
                }
            }

            return ret;
        }



        /// <summary>
        /// Converts the attribute value of the type attribute of a ph tag to the tpye of the shape
        /// </summary>
        /// <param name="attval">The attribute value</param>
        /// <returns>The appropriate PHType value</returns>
        internal static PHType GetTypeFromAttribute(string attval) {

            // An unknown or null value falls back to Obj, the same as a ph element without a type.
            PHType phtype = PHType.Obj;

            switch (attval) {
                case "title":
                case "ctrTitle": {
                        phtype = PHType.Title;
                        break;
                    }

                case "body":
                // "obj" maps to Body and not to Obj, so object placeholders inherit the master
                // body style.
                case "obj": {
                        phtype = PHType.Body;
                        break;
                    }

                case "chart": {
                        phtype = PHType.Chart;
                        break;
                    }
                case "clipArt": {
                        phtype = PHType.ClipArt;
                        break;
                    }

                case "dgm": {
                        phtype = PHType.Dgm;
                        break;
                    }

                case "dt": {
                        phtype = PHType.Dt;
                        break;
                    }

                case "ftr": {
                        phtype = PHType.Ftr;
                        break;
                    }

                case "hdr": {
                        phtype = PHType.Hdr;
                        break;
                    }

                case "media": {
                        phtype = PHType.Media;
                        break;
                    }

                case "pic": {
                        phtype = PHType.Pic;
                        break;
                    }

                case "sldImg": {
                        phtype = PHType.SldImg;
                        break;
                    }

                case "sldNum": {
                        phtype = PHType.SldNum;
                        break;
                    }

                case "subTitle": {
                        phtype = PHType.SubTitle;
                        break;
                    }

                case "tbl": {
                        phtype = PHType.Tbl;
                        break;
                    }
            }
            return phtype;
        }
    }


    /// <summary>
    /// Contains information for a master slide file.
    /// </summary>
    internal class MasterFormatting  {

        /// <summary>
        /// List of all text formats for title style.
        /// </summary>
        internal TextListStyle TitleStyle { get { return titleStyle; } set { titleStyle = value; } }
        private TextListStyle titleStyle = new TextListStyle();

        /// <summary>
        /// List of all text formats for body style.
        /// </summary>
        internal TextListStyle BodyStyle { get { return bodyStyle; } set { bodyStyle = value; } }
        private TextListStyle bodyStyle = new TextListStyle();

        /// <summary>
        /// List for all shapes of the master file with the idx 
        /// attribute as the hash key.
        /// </summary>
        private readonly Dictionary<string, Shape> shapesWithIdx = new Dictionary<string, Shape>();

        /// <summary>
        /// List for all shapes with the type attribute as the key.
        /// </summary>
        private readonly Dictionary<Shape.PHType, Shape> shapesWithType = new Dictionary<Shape.PHType, Shape>();

        /// <summary>
        /// Extracts a shape from a subtree and adds it to this master
        /// </summary>
        /// <param name="tueSp">Root node of the subtree</param>
        internal void AddShape(TransUnitElement tueSp) {

            Shape newShape = Shape.GetShape(tueSp);

            //If GetShape is not successful (null means it), or we dont cant its idx attribute, then leave
            if (newShape == null || newShape.Idx == null) {
                return;
            }

            //Add shape with the idx attribute as key, unless already present
            if (!shapesWithIdx.ContainsKey(newShape.Idx)) {
                // The first shape per idx and the first shape per type win; later shapes with the
                // same key are ignored.
                shapesWithIdx.Add(newShape.Idx, newShape);
            }

            //Add shape with the type attribute as key, unless already present
            if (!shapesWithType.ContainsKey(newShape.Type)) {
                shapesWithType.Add(newShape.Type, newShape);
            }
        }

        /// <summary>
        /// Retrieves a shape by its idx attribute's value
        /// </summary>
        /// <param name="idx">Value of the idx attribute</param>
        /// <returns></returns>
        public Shape GetShapeByIdx(string idx) {
            return shapesWithIdx.ContainsKey(idx) ? shapesWithIdx[idx] : null;
        }

        /// <summary>
        /// Retrieves a shape by it type
        /// </summary>
        /// <param name="type">type of the shape to be retrieved</param>
        /// <returns></returns>
        public Shape GetShapeByType(Shape.PHType type) {
            return shapesWithType.ContainsKey(type) ? shapesWithType[type] : null;
        }
    }

    
    /// <summary>
    /// Represents a table style. Table styles can be referenced by the table properties.
    /// Formattings defined in a table style can be turned on or off in a per cell and
    /// per region basis. A region can be for example the firs row or last column.
    /// </summary>
    public class TableStyle {

      /// <summary>
      /// The user visible name of the table style.
      /// </summary>
      public string StyleName = String.Empty;
      /// <summary>
      /// The internal id of the table style.
      /// </summary>
      public string StyleId = String.Empty;

      /// <summary>
      /// Dictionary for the formattations not necessarily filled.
      /// The Keys are the the names of the TablePartFormatting elements, that is
      /// "wholeTbl"; "firstRow", etc. 
      /// 
      /// Table parts: "band1H", "band2H", "band1V", "band2V",
      /// "firstCol", "firstRow", "lastCol", "lastRow", "neCell", "nwCell",
      /// "seCell", "swCell", "wholeTbl".
      /// </summary>
      public Dictionary<string, TablePartFormat> TablePartFormattings = 
        new Dictionary<string,TablePartFormat>() {
               { "wholeTbl", null },
               { "firstRow", null },
               { "lastRow", null },
               { "firstCol", null },
               { "lastCol", null },
               { "band1V", null },
               { "band2V", null },
               { "band1H", null },
               { "band2H", null },
               { "neCell", null },
               { "nwCell", null },
               { "seCell", null },
               { "swCell", null }
             };

      /// <summary>
      /// Initializes a TableStyle object with the transunit element.
      /// </summary>
      /// <param name="e">Transunit element that represents a table style element.</param>
      public TableStyle(TransUnitElement e) {
        
        // go over the childern
        foreach (ITransUnitObject tuo in e.Childs) {
          // Text children and unknown part names are skipped, and only the thirteen known table
          // parts are read.
          TransUnitElement childElem = tuo as TransUnitElement;
          if (childElem != null && 
              TablePartFormattings.ContainsKey(childElem.LocalName)) {
            TransUnitElement txTxStyle = childElem.GetChildReference("tcTxStyle");
            // A part without tcTxStyle stays null in the dictionary, so callers must check for
            // null before reading Bold or Italic.
            if (txTxStyle != null) {
              TablePartFormattings[childElem.LocalName] = 
                new TablePartFormat();
              if (txTxStyle.HasAttribute("b", true)) {
                TablePartFormattings[childElem.LocalName].Bold =
                  TableStyle.GetOnOffValue(txTxStyle.GetAttributeValue("b", true));
              }
              if (txTxStyle.HasAttribute("i", true)) {
                TablePartFormattings[childElem.LocalName].Italic =
                  TableStyle.GetOnOffValue(txTxStyle.GetAttributeValue("i", true));
              }
            }
          }
        }
      }

      /// <summary>
      /// Converts constant values String constant values of an
      /// PresentationML oo value to a OnOffValue.
      /// </summary>
      /// <param name="value">The string value that can be found in the PresentationML file</param>
      /// <returns number="OnOffValue">OnOffValue that corresponds to the given String values</returns>
      public static OnOffType GetOnOffValue(String value) {
        // Only the six literal spellings are accepted. Anything else, including null or a
        // different case, throws.
        switch (value) {
          case "true":
          case "on":
          case "1":
          {
              return OnOffType.On;
            }

          case "false":
            case "off":
            case "0": {
                return OnOffType.Off;
            }

            default: {
              throw new Exception("Unexcepted value.");
              }
        }
      }
    }

    /// <summary>
    /// Represents formattings for a table style element. Contains information whether the element is bold
    /// or italic as the style determine.
    /// </summary>
    public class TablePartFormat {
      /// <summary>
      /// OnOff value for the bold attribute. On is true, Off is false, Undetermined
      /// means the value has not bene determined yet.
      /// </summary>
      public OnOffType Bold = OnOffType.Undetermined;
      /// <summary>
      /// OnOff value for the italic attribute. On is true, Off is false, Undetermined
      /// means the value has not bene determined yet.
      /// </summary>
      public OnOffType Italic = OnOffType.Undetermined;
    }

  
    /// <summary>
    /// Keeps track of the formatting of a table style element.
    /// </summary>
    public class TableTracker {

      /// <summary>
      /// The currently applied table style id.
      /// </summary>
      public String CurrentTableStyleId = String.Empty;

      /// <summary>
      /// Stores whether a styleId element was found.
      /// </summary>
      private Boolean isStyleIdElementWasFound = false;
      /// <summary>
      /// Gets whether a styleId element was found.
      /// </summary>
      public Boolean IsStyleIdElementWasFound {
        // This value flips on each call to StyleIdElementWasFound instead of latching, so it is
        // true between an opening and a closing occurrence.
        get { return this.isStyleIdElementWasFound; }
      }

      /// <summary>
      /// Returns a list of TablePartFormatting names for the table part
      /// that are applied at the given position in a table.
      /// </summary>
      /// <returns>List of strings for the TablePart element names of the
      /// TablePartFormatting objects in TableStyle that are to be applied.</returns>
      public List<string> GetCurrentlyTurnedOnTablePartFormats() {
        // Row and column numbers are 1-based after the first RowWasFound or ColumnWasFound; before
        // either call they are 0, which counts as even.
        List<string> styles = 
          new List<string>() { "wholeTbl" }; //wholeTbl is always turned on

        //Band1*
        //between fitstRow/lastRow and firstCol/lastCol
        if (this.bandCol && this.currentColumnNumber % 2 != 0) {
          styles.Add("band1V");
        }
        if (this.bandCol && this.currentColumnNumber % 2 == 0) {
          styles.Add("band2V");
        }
        if (this.bandRow && this.currentRowNumber % 2 != 0) {
          styles.Add("band1H");
        }
        if (this.bandRow && this.currentRowNumber % 2 == 0) {
          styles.Add("band2H");
        }

        //firstRow
        if (this.firstRow && this.currentRowNumber == 1) {
          styles.Add("firstRow");
        }

        //firstCol
        if (this.firstCol && this.currentColumnNumber == 1) {
          styles.Add("firstCol");
        }

        //lastRow
        if (this.lastRow) {
          // lastRow and lastCol are added whenever the flag is set, without comparing the position
          // to the table size.
          styles.Add("lastRow");
        }

        //lastCol
        if (this.lastCol) {
          styles.Add("lastCol");
        }

        //nwCell
        if (this.firstCol && this.firstRow &&
          this.currentColumnNumber == 1 && this.currentRowNumber == 1) {
          styles.Add("nwCell");
        }

        //swCell
        if (this.firstCol && this.lastRow && this.currentColumnNumber == 1) {
          styles.Add("swCell");
        }

        //ne cell
        if (this.lastCol && this.firstRow && this.currentRowNumber == 1) {
          styles.Add("neCell");
        }

        //secell
        if (this.lastCol && this.lastRow) {
          styles.Add("seCell");
        }

        return styles;
      }

      /// <summary>
      /// The current rown number.
      /// </summary>
      private Int32 currentRowNumber = 0;
      /// <summary>
      /// The current column number.
      /// </summary>
      private Int32 currentColumnNumber = 0;
      /// <summary>
      /// tblBand* values, specifying which rows and columns are banded.
      /// </summary>
      private Boolean bandCol = false;
      private Boolean bandRow = false;
      /// <summary>
      /// tblFirst* and tblLast* values, specifying which are marked firs and last.
      /// </summary>
      private Boolean firstCol = false;
      private Boolean firstRow = false;
      private Boolean lastCol = false;
      private Boolean lastRow = false;

      /// <summary>
      /// Call after a row was located.
      /// </summary>
      public void RowWasFound() {
        // Restarting the column count makes the next ColumnWasFound return column 1 of the new
        // row.
        this.currentRowNumber++;
        this.currentColumnNumber = 0;
      }

      /// <summary>
      /// Call after a column was located.
      /// </summary>
      public void ColumnWasFound() {
        this.currentColumnNumber++;
      }

      /// <summary>
      /// Call when the styleId element was located.
      /// </summary>
      public void StyleIdElementWasFound() {
        // This toggles instead of setting, so two calls restore the previous state.
        this.isStyleIdElementWasFound = !this.isStyleIdElementWasFound;
      }

      /// <summary>
      /// Stores the current cells format proporties.
      /// </summary>
      /// <param name="orig"></param>
      public void StoreCurrentlyValidTablePartFormats(XmlTextReader orig) {
        // Only attributes that are present update their flag; absent ones keep the values from any
        // earlier table, because nothing resets them.
        if (orig.MoveToAttribute("bandCol")) {
          this.bandCol = TableStyle.GetOnOffValue(orig.Value) == OnOffType.On;
        }
        if (orig.MoveToAttribute("bandRow")) {
          this.bandRow = TableStyle.GetOnOffValue(orig.Value) == OnOffType.On;
        }
        if (orig.MoveToAttribute("firstCol")) {
          this.firstCol = TableStyle.GetOnOffValue(orig.Value) == OnOffType.On;
        }
        if (orig.MoveToAttribute("firstRow")) {
          this.firstRow = TableStyle.GetOnOffValue(orig.Value) == OnOffType.On;
        }
        if (orig.MoveToAttribute("lastCol")) {
          this.lastCol = TableStyle.GetOnOffValue(orig.Value) == OnOffType.On;
        }
        if (orig.MoveToAttribute("lastRow")) {
          this.lastRow = TableStyle.GetOnOffValue(orig.Value) == OnOffType.On;
        }

        // Puts the reader back on the element so the caller's next read starts from the element
        // and not from an attribute.
        orig.MoveToElement();
      }
    }

    /// <summary>
    /// Stores data needed to carry out the font substitution.
    /// Defines a tag, and the attributes that reference a font family.
    /// </summary>
    public class FontSubstitutionReplacementEntity {
        /// <summary>
        /// XPath expression of the element that stores a font reference.
        /// </summary>
        public String ElementXPath = String.Empty;

        /// <summary>
        /// List of attributes on the specified element that reference a font family.
        /// </summary>
        public String[] AttributeNames = new String[]{};
    }
}
