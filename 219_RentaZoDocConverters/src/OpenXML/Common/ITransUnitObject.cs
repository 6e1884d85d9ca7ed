using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common.Legacy
    {
    ///<summary>
    ///
    ///This general interface should be implemented by all transunitobjects which can be transunit elements, attributes or text.
    ///
    ///</summary>
   public interface ITransUnitObject : IComparable
        {
        /// <summary>
        /// Saves the filter-editor equivalent form of the transunit object. This method is used in the 
        /// converter to construct the filter content which will be edited by the user.
        /// </summary>
        /// <param name="rentazo_trans">dest</param>
        void SaveConvertedForm(XmlTextWriter rentazo_trans, string[] ConvertedTagNames);
        
        /// <summary>
        /// Saves the "revert" form of the edited TransUnit object. This code is called by the converter component
        /// to construct the final translation file after the user edited and saved the target file.
        /// </summary>
        /// <param name="dest">The write stream</param>
        /// <param name="parentname">The parent name of the object; can be null. "name" is an arbitrary
        /// name, not necessarily tagname.</param>
        void SaveRevertedForm(XmlTextWriter dest, string parentname);

        /// <summary>
        /// Returns a new object which is equal to this TransUnitObject, but minus any irrelevant information.
        /// </summary>
        /// <returns>TransUnitObject</returns>
        ITransUnitObject GetCleanedForm();

        /// <summary>
        /// Clones the TransUnitElement object.
        /// </summary>
        /// <returns> TransUnitElement </returns>
        ITransUnitObject Clone();


        /// <summary>
        /// Indicates that has this object got an content which can be meaningfully exported for translation?
        /// </summary>
        bool IsImportableContent { get; }

        /// <summary>
        /// Recursive call to add propper languagecode to the TransUnitElement and they aren't contain any children.
        /// </summary>
        /// <param name="langcode">Language</param>
        void AddLanguage(string langcode);

        /// <summary>
        /// Returns a flat list containing itself and all its exploded children
        /// </summary>
        List<ITransUnitObject> GetExplodedTagForm();

        /// <summary>
        /// Returns a list of TransUnitObjects, eventually made up of imploded TransUnitElements. 
        /// This function is the opposite of GetExplodedTagForm.
        /// </summary>
        /// <param name="list">List of unimploded TransUnitElements</param>
        List<ITransUnitObject> GetImplodedTagForm(List<ITransUnitObject> list, out List<int> warningIDs);

        /// <summary>
        /// Determine whether we contain any simple texts.
        /// </summary>
        bool ContainsText { get; }
        
        /// <summary>
        /// Save a text format for debug purposes.
        /// </summary>
        void WriteSimpleXmlForm(XmlTextWriter dest);

        /// <summary>
        /// Save a text format for debug purposes.
        /// </summary>
        /// <param name="changeNamespaceSeparator">Pass to attributes to determine the enveloping transunit object has any attributes whose names contains ':'</param>
        void WriteSimpleXmlForm(XmlTextWriter xml, bool changeNamespaceSeparator);

        /// <summary>
        /// Gives back the text value of the simple TransUnitObject.
        /// </summary>
        string GetXmlValue();

        /// <summary>
        /// Same as GetXmlValue(), but when the flag is set, implementers that carry names turn the
        /// first colon of each name into an underscore.
        /// </summary>
        string GetXmlValue(bool changeNamespaceSeparator);
        
        /// <summary>
        /// Recursive call to remove each element whose name equales to the @param(tagNameToLift) value from the TransUnitElement and lift
        /// it's content.
        /// </summary>
        /// <param name="tagNamesToLift">Name of the transunit elements which should be removed and lifted.</param>
        /// <param name="tagNamesToLiftAndPreserve">Name of the transunit elements which should be removed and lifted, but inserted as text.</param>
        /// <param name="processStoppingTags">Name of the transunitelements which stop this whole removing and lifting process</param>
        List<ITransUnitObject> RemoveAndLiftTags(List<string> tagNamesToLift, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags);

        /// <summary>
        /// Removes namespace abreviations from element and attribute names; used for the coverter.
        /// </summary>
        void LooseNamespace();

        /// <summary>
        /// Recursive call to insert range indicators to the start and end points of the transunit block.
        /// </summary>
        void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags);
        
        /// <summary>
        /// Gives back the merged simple text content from a TransUnitObject.
        /// </summary>
        string GetMergedSimpleText();

        /// <summary>
        /// Restores temporarily removed namespace separator chars (colon).
        /// </summary>
        void RestoreNamespaceSeparator();
        
        /// <summary>
        /// Removes namespace separator chars (colon) for attribs and transunitelements.
        /// </summary>
        void RemoveNamespaceSeparator();

        /// <summary>
        /// List of everything flat
        /// </summary>
        /// <param name="noFlatTagnames">Until exclude the passed in tagnames while flattening the structure.</param>
        List<ITransUnitObject> FlattenStructure(List<string> noFlatTagnames);

        }
    }
