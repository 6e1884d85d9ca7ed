using System;
using System.Xml;
using System.Collections.Generic;
namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// This interface defines all entities which are part of a translation unit
    /// </summary>
    public interface ITransUnitObject: IComparable
    {
        /// <summary>
        /// The converted and reverted forms are used as a pair, so a change to one writer needs the
        /// matching change in the other.
        /// </summary>
        void SaveConvertedForm(XmlTextWriter rentazo_trans, string[] ConvertedTagNames);
        void SaveRevertedForm(XmlTextWriter dest, string parentname);

        /// <summary>
        /// Returns a deposited copy of this object instance. Nested instances are also cloned.
        /// </summary>
        /// <returns>Returns the cloned form.</returns>
        ITransUnitObject Clone();

        /// <summary>
        /// Gets property whether this entity should be used as an importable content.
        /// For example if an entry or a text is empty is shouldn't be used
        /// </summary>
        bool IsImportableContent
        {
            get;
        }

        /// <summary>
        /// Returns a crear form by discarding all parts which are not necessary for clearing the reverted form
        /// </summary>
        /// <returns>clean entity</returns>
        ITransUnitObject GetCleanedForm();

        /// <summary>
        /// Adds the given language to all keys
        /// </summary>
        /// <param name="langcode">Language code</param>
        void AddLanguage(string langcode);

        /// <summary>
        /// The exploded and imploded forms are a round trip: the imploded call takes an exploded
        /// list back and reports any problems through warningIDs instead of throwing.
        /// </summary>
        List<ITransUnitObject> GetExplodedTagForm();
        List<ITransUnitObject> GetImplodedTagForm(List<ITransUnitObject> list, out List<RentaZo.DocConverterFramework.Sdk.ErrorWarningDescription> warningIDs);

        bool ContainsText { get; }
        /// <summary>
        /// The namespacesInOriginScope argument defaults to null, so callers that have no namespace
        /// scope can omit it.
        /// </summary>
        void WriteSimpleXmlForm(XmlTextWriter dest, IDictionary<string, string> namespacesInOriginScope = null);
        void WriteSimpleXmlForm(XmlTextWriter xml, bool changeNamespaceSeparator, IDictionary<string, string> namespacesInOriginScope = null);

        string GetXmlValue();

        /// <summary>
        /// Gets string for saving purposes (e.g. training file).
        /// </summary>
        string GetXmlValue(bool changeNamespaceSeparator);

        /// <summary>
        /// Lifting stops at any tag named in processStoppingTags; tags in tagNamesToLiftAndPreserve
        /// are lifted but kept, unlike those in tagNamesToLift.
        /// </summary>
        List<ITransUnitObject> RemoveAndLiftTags(List<string> tagNamesToLift, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags);
        /// <summary>
        /// Removed namespaces are collected in the bag so that they can be restored later.
        /// </summary>
        void LooseNamespace(RemovedNamespaceBag removedNamespaces);

        void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags);
        string GetMergedSimpleText();

        /// <summary>
        /// Restoring and removing the namespace separator are paired operations and should be
        /// applied in matching order.
        /// </summary>
        void RestoreNamespaceSeparator();
        void RemoveNamespaceSeparator();
        /// <summary>
        /// Tags named in noFlatTagnames keep their nested structure while everything else is
        /// flattened.
        /// </summary>
        List<ITransUnitObject> FlattenStructure(List<string> noFlatTagnames);
    }
}
