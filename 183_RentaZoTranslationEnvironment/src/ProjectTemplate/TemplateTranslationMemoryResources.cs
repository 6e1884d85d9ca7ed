/*
 * Holds a template's settings for a working and a master translation memory (naming rule, context
 * type, multiple-translation and NGTM flags), plus a meta-match type, a list of additional TM
 * entries and a reverse-TM flag. The class can be saved both by binary serialization and by
 * XmlSerializer. In XML the two context types travel as integers through the AsInt properties,
 * while their enum fields and properties are ignored. Clone makes a copy with cloned entries, and
 * HasChanges compares a copy with the current state field by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    #region Serializable class for working TM and master TM
	[Serializable]
	public class TemplateTranslationMemoryResources : object
	{
        #region Members
        public XmlElement[] __forwardCompatibleElements;
        /// <summary>
        /// On XML deserialization, elements that match no other member are collected here and
        /// written back on save, so they survive a round trip. NonSerialized keeps the field out of
        /// binary serialization.
        /// </summary>
        [XmlAnyElement]
        [NonSerialized]
        public XmlElement[] forwardCompatibleElements;
        /// <summary>
        /// The element names given here define the stored XML and must stay as written for existing
        /// files to load. The setter casts any int without a range check. For example, 99 is stored
        /// as is, and the WorkingTMContextType getter later replaces it.
        /// </summary>
        [XmlElement("WorkingTMContextyType")]
        public int WorkingTMContextTypeAsInt
        {
            get
            {
                return (int)this.workingTMContextType;
            }
            set
            {
                this.workingTMContextType = (TMContextType)value;
            }
        }

        [XmlElement("MasterTMContextyType")]
        public int MasterTMContextTypeAsInt
        {
            get
            {
                return (int)this.masterTMContextType;
            }
            set
            {
                this.masterTMContextType = (TMContextType)value;
            }
        }

        private string workingTMNamingRule;
        private string masterTMNamingRule;
        private TemplateResourceMetaMatchType metaMatchType;
        /// <summary>
        /// The setter accepts any list, including null, but Clone and HasChanges both call members
        /// on it and need it non-null.
        /// </summary>
        private List<TemplateTMResourceInfo> additionalTMs = new List<TemplateTMResourceInfo>();

        /// <summary>
        /// OptionalField lets older binary data without this field deserialize. In that case the
        /// initializer does not run, so the field keeps the enum's zero value, and the property
        /// getter normalizes it.
        /// </summary>
        [OptionalField]
        [XmlIgnore]
        private TMContextType workingTMContextType = TMContextType.SimpleContext;

        [OptionalField]
        [XmlIgnore]
        private TMContextType masterTMContextType = TMContextType.SimpleContext;

        [OptionalField]
        private bool workingTMAllowMultipleTranslations;

        [OptionalField]
        private bool masterTMAllowMultipleTranslations;

        /// <summary>
        /// When binary data lacks this field, it deserializes as false, not true, because field
        /// initializers are skipped.
        /// </summary>
        [OptionalField]
        private bool workingTMIsNGTM = true;

        [OptionalField]
        private bool masterTMIsNGTM = true;
        [OptionalField]
        private bool includeReverseTMs;
        #endregion

        #region Properties
        public string WorkingTMNamingRule
        {
            get { return this.workingTMNamingRule; }
            set { this.workingTMNamingRule = value; }
        }

        public string MasterTMNamingRule
        {
            get { return this.masterTMNamingRule; }
            set { this.masterTMNamingRule = value; }
        }

        public TemplateResourceMetaMatchType MetaMatchType
        {
            get { return this.metaMatchType; }
            set { this.metaMatchType = value; }
        }

        /// <summary>
        /// The getter returns the live list, so callers who add or remove entries change this
        /// object directly.
        /// </summary>
        public List<TemplateTMResourceInfo> AdditionalTMs
        {
            get { return this.additionalTMs; }
            set { this.additionalTMs = value; }
        }

        [XmlIgnore]
        public TMContextType WorkingTMContextType
        {
            // The getter writes back SimpleContext when the stored value is Undefined or not a
            // defined enum member. Reading it therefore can change the field that HasChanges
            // compares: a clone holding 99 reports changes after this property is read once.
            get { if (this.workingTMContextType == TMContextType.Undefined || !Enum.IsDefined(typeof(TMContextType), this.workingTMContextType)) this.workingTMContextType = TMContextType.SimpleContext; return this.workingTMContextType; }
            set {this.workingTMContextType = value; }
        }

        [XmlIgnore]
        public TMContextType MasterTMContextType
        {
            get { if (this.masterTMContextType == TMContextType.Undefined || !Enum.IsDefined(typeof(TMContextType), this.masterTMContextType)) this.masterTMContextType = TMContextType.SimpleContext; return this.masterTMContextType; }
            set { this.masterTMContextType = value; }
        }

        public bool WorkingTMAllowMultipleTranslations
        {
            get { return this.workingTMAllowMultipleTranslations; }
            set { this.workingTMAllowMultipleTranslations = value; }
        }

        public bool MasterTMAllowMultipleTranslations
        {
            get { return this.masterTMAllowMultipleTranslations; }
            set { this.masterTMAllowMultipleTranslations = value; }
        }

        public bool WorkingTMIsNGTM
        {
            get { return this.workingTMIsNGTM; }
            set { this.workingTMIsNGTM = value; }
        }

        public bool MasterTMIsNGTM
        {
            get { return this.masterTMIsNGTM; }
            set { this.masterTMIsNGTM = value; }
        }

        public bool IncludeReverseTMs
        {
            get { return this.includeReverseTMs; }
            set { this.includeReverseTMs = value; }
        }
        #endregion

        #region Interface
        /// <summary>
        /// Fields are copied directly, bypassing the normalizing getters, so context values carry
        /// over unchanged. Each additional entry is cloned and cast back, and the Cast throws if a
        /// clone is of another type. The forward-compatible element arrays are not copied.
        /// </summary>
        public TemplateTranslationMemoryResources Clone()
        {
            var o = new TemplateTranslationMemoryResources();
            o.workingTMNamingRule = this.workingTMNamingRule;
            o.masterTMNamingRule = this.masterTMNamingRule;
            o.metaMatchType = this.metaMatchType;
            o.additionalTMs = this.additionalTMs.Select(r => r.Clone()).Cast<TemplateTMResourceInfo>().ToList();
            o.workingTMContextType = this.workingTMContextType;
            o.workingTMAllowMultipleTranslations = this.workingTMAllowMultipleTranslations;
            o.workingTMIsNGTM = this.workingTMIsNGTM;
            o.masterTMContextType = this.masterTMContextType;
            o.masterTMAllowMultipleTranslations = this.masterTMAllowMultipleTranslations;
            o.masterTMIsNGTM = this.masterTMIsNGTM;
            o.includeReverseTMs = this.includeReverseTMs;
            return o;
        }

        /// <summary>
        /// Takes a non-null original. Additional TMs count as unchanged when the counts match and
        /// every entry here has some IsTheSame match in the original. For example, [A, A] against
        /// [A, B] gives counts 2 and 2, and both A entries match A, so no change is reported. The
        /// forward-compatible elements are not compared.
        /// </summary>
        public bool HasChanges(TemplateTranslationMemoryResources originalData)
        {
            return
                this.workingTMNamingRule != originalData.workingTMNamingRule ||
                this.masterTMNamingRule != originalData.masterTMNamingRule ||
                this.metaMatchType != originalData.metaMatchType ||
                this.additionalTMs.Count != originalData.additionalTMs.Count ||
                this.additionalTMs.Any(r => !originalData.additionalTMs.Any(or => r.IsTheSame(or))) ||
                this.workingTMContextType != originalData.workingTMContextType ||
                this.workingTMAllowMultipleTranslations != originalData.workingTMAllowMultipleTranslations ||
                this.workingTMIsNGTM != originalData.workingTMIsNGTM ||
                this.masterTMContextType != originalData.masterTMContextType ||
                this.masterTMAllowMultipleTranslations != originalData.masterTMAllowMultipleTranslations ||
                this.masterTMIsNGTM != originalData.masterTMIsNGTM ||
                this.includeReverseTMs != originalData.includeReverseTMs;
        }
        #endregion
    }
    #endregion
}
