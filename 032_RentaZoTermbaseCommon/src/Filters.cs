using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common {

	/// <summary>
	/// An atomic term set filter criterion. See filterCriteria.pptx.
	/// </summary>
	/// <typeparam name="Context">Level on which this filter is applied -- either entries or terms.</typeparam>
	[Serializable]
	public class TBFilterAtomicCriterion<Context> : TBFilterCriterion<Context> where Context : TBFilterContext, new() {

		private TBFilterSubject<Context> subject;
		private TBFilterCondition condition;
		// two more orthogonal things
		private TBMultipleValuesPolicy multipleValuesPolicy;
		private TBNoValuePolicy noValuePolicy;

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterAtomicCriterion() {
			// Defaults match the three-argument-free constructor: no value evaluates to false, and
			// multiple values match if any one does.
			subject = null;
			condition = null;
			noValuePolicy = TBNoValuePolicy.EvaluateFalse;
			multipleValuesPolicy = TBMultipleValuesPolicy.ExistentialQuantifier;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="subject">The criterion's subject.</param>
		/// <param name="condition">The condition the subject is subjected to. (Pun intended.)</param>
		public TBFilterAtomicCriterion(TBFilterSubject<Context> subject, TBFilterCondition condition) {
			this.subject = subject;
			this.condition = condition;
			noValuePolicy = TBNoValuePolicy.EvaluateFalse;
			multipleValuesPolicy = TBMultipleValuesPolicy.ExistentialQuantifier;
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="subject">The criterion's subject.</param>
		/// <param name="condition">The condition the subject is subjected to. (Pun intended.)</param>
		/// <param name="multipleValuesPolicy">How to handle the case of multiple values of the subject.</param>
		/// <param name="noValuePolicy">How to handle the case of no available value.</param>
		public TBFilterAtomicCriterion(TBFilterSubject<Context> subject, TBFilterCondition condition, TBMultipleValuesPolicy multipleValuesPolicy, TBNoValuePolicy noValuePolicy) {
            this.subject = subject;
            this.condition = condition;
			this.multipleValuesPolicy = multipleValuesPolicy;
			this.noValuePolicy = noValuePolicy;
        }

        /// <summary>
        /// The criterion's condition.
        /// </summary>
        public TBFilterCondition Condition {
			get { return condition; }
			set { condition = value; }
		}

        /// <summary>
        /// The filter criterion's subject.
        /// </summary>
        public TBFilterSubject<Context> Subject {
			get { return subject; }
			set { subject = value; }
		}

		/// <summary>
		/// How to handle multiple values.
		/// </summary>
		public TBMultipleValuesPolicy MultipleValuesPolicy {
			get { return multipleValuesPolicy; }
			set { multipleValuesPolicy = value; }
		}

		/// <summary>
		/// How to handle the case of no values.
		/// </summary>
		public TBNoValuePolicy NoValuePolicy {
			get { return noValuePolicy; }
			set { noValuePolicy = value; }
		}

		/// <summary>
		/// Called after deserialization with a model. Also invoke the same method on all child elements.
		/// </summary>
		public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
			if (subject != null) {
				subject.PostDeserialize(metaDefinitions);
			}
			if (condition != null) {
				// The subject must be post-deserialized first, because the condition is handed the
				// subject and may depend on the meta definition the subject has just looked up.
				condition.PostDeserialize(subject);
			}
		}

		public static List<TBFilterSubject<Context>> GetPossibleSubjects(TBMetaDefinitionData metaDefinitions) {
			var result = new List<TBFilterSubject<Context>>();
			// Only meta definitions whose scope equals the scope of Context are offered, so an
			// entry-level criterion never lists term-level descriptors.
			var ourScope = TBFilterContext.AsMetaScope<Context>();
			foreach (var md in metaDefinitions.Definitions) {
				if (md.Scope == ourScope) {
					// The definition is passed in directly, so these subjects are usable at once
					// without PostDeserialize.
					result.Add(new TBFilterMetaSubject<Context>(md.Name, md));
				}
			}
			// These field names must stay in sync with validateFieldName and
			// buildPseudoMetaDefinition; a name added here but not there throws when the subject
			// is constructed or used.
			if (ourScope == TBMetaScope.Entry) {
				result.Add(new TBFilterFieldSubject<Context>("LastModified"));
				result.Add(new TBFilterFieldSubject<Context>("Modifier"));
				result.Add(new TBFilterFieldSubject<Context>("IsStarred"));
			}
			else if (ourScope == TBMetaScope.Term) {
				//filters for Terms
				result.Add(new TBFilterFieldSubject<Context>("Text"));
			}
			return result;
		}

    }

    /// <summary>
    /// A compound term set filter criterion.
    /// </summary>
    /// <typeparam name="Context"></typeparam>
    [Serializable]
	public class TBFilterCompoundCriterion<Context> : TBFilterCriterion<Context> where Context : TBFilterContext, new() {
        
        private TBLogicalOperator logicalConnective;
        /// <summary>
        /// Starts as an empty list so that a deserialized compound with no operands can still be
        /// walked by PostDeserialize; the parameterized constructor replaces it with the caller's
        /// list without copying, and a null list passed there makes PostDeserialize throw.
        /// </summary>
        private List<TBFilterCriterion<Context>> operands = new List<TBFilterCriterion<Context>>();
        
        /// <summary>
        /// Parameterless constructor for serialization.
        /// </summary>
        public TBFilterCompoundCriterion() {
            // And is kept as the default connective for instances created by the serializer.
            logicalConnective = TBLogicalOperator.And;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logicalConnective">The logical operator connecting the operands.</param>
        /// <param name="operands">The operands.</param>
        public TBFilterCompoundCriterion(TBLogicalOperator logicalConnective, List<TBFilterCriterion<Context>> operands) {
            this.logicalConnective = logicalConnective;
            this.operands = operands;
        }

        /// <summary>
        /// The logical operator connecting the operands.
        /// </summary>
        public TBLogicalOperator LogicalConnective {
            get { return logicalConnective; }
            set { logicalConnective = value; }
        }

        /// <summary>
        /// The compound criterion's operands.
        /// </summary>
        public List<TBFilterCriterion<Context>> Operands {
            get { return operands; }
            set { operands = value; }
        }

        /// <summary>
        /// Called after deserialization with a model. Also invoke the same method on all child elements.
        /// </summary>
        public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
            // Each operand is visited in order; a null entry in the list throws
            // NullReferenceException here.
            foreach (var operand in operands) {
                operand.PostDeserialize(metaDefinitions);
            }
        }
    }

	/// <summary>
	/// A filter at the language level, consisting of a language selector and
	/// a filter for the terms on that language. Abstract because there are two
	/// kinds of language selectors, not complying to one common language other
	/// than the selection of languages.
	/// </summary>
	[Serializable]
    [XmlInclude(typeof(TBFilterLanguageQuantifier))]
    [XmlInclude(typeof(TBFilterLanguageAssigner))]
	// DCs for DataContractSerializer
	[KnownType(typeof(TBFilterLanguageQuantifier))]
    [KnownType(typeof(TBFilterLanguageAssigner))]
    public abstract class TBFilterLanguageSelector : TBFilterCriterion<TBFilterContext.Entry> {

		/// <summary>
		/// Null after parameterless construction; PostDeserialize skips it in that case.
		/// </summary>
		private TBFilterCriterion<TBFilterContext.Language> innerCriterion;

		/// <summary>
		/// The inner filter -- on the term level.
		/// </summary>
		public TBFilterCriterion<TBFilterContext.Language> InnerCriterion {
			get { return innerCriterion; }
			set { innerCriterion = value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerCriterion">The inner filter.</param>
		public TBFilterLanguageSelector(TBFilterCriterion<TBFilterContext.Language> innerCriterion) {
			this.innerCriterion = innerCriterion;
		}

		/// <summary>
		/// Called after deserialization with a model. Also invoke the same method on all child elements.
		/// </summary>
		public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
			if (innerCriterion != null) {
				innerCriterion.PostDeserialize(metaDefinitions);
			}
		}
	}

	/// <summary>
	/// A filter at the entry level, consisting of a language set assigning
	/// a filter criterion for the terms on the language level -- either
	/// by number or along a set of languages.
	/// </summary>
	[Serializable]
	public class TBFilterLanguageQuantifier : TBFilterLanguageSelector {
		
		private TBMultipleValuesPolicy multipleValuesPolicy;
		private TBNoValuePolicy noValuePolicy;

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterLanguageQuantifier() : base(null) {
			multipleValuesPolicy = TBMultipleValuesPolicy.ExistentialQuantifier;
			noValuePolicy = TBNoValuePolicy.EvaluateFalse;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerCriterion">The inner criterion -- on the language level. Must not be null.</param>
		/// <param name="multipleValuesPolicy">Quantifier applied.</param>
		/// <param name="noValuePolicy">How to handle the case of no assigned language.</param>
		public TBFilterLanguageQuantifier(TBFilterCriterion<TBFilterContext.Language> innerCriterion, TBMultipleValuesPolicy multipleValuesPolicy, TBNoValuePolicy noValuePolicy)
			: base(innerCriterion) {
			this.multipleValuesPolicy = multipleValuesPolicy;
			this.noValuePolicy = noValuePolicy;
		}

		/// <summary>
		/// How to handle multiple values.
		/// </summary>
		public TBMultipleValuesPolicy MultipleValuesPolicy {
			get { return multipleValuesPolicy; }
			set { multipleValuesPolicy = value; }
		}

		/// <summary>
		/// How to handle the case of no assigned language.
		/// </summary>
		public TBNoValuePolicy NoValuePolicy {
			get { return noValuePolicy; }
			set { noValuePolicy = value; }
		}
		
	}

	/// <summary>
	/// A filter at the entry level, consisting of a language set assigning
	/// a filter criterion for the terms on the language level -- on one
	/// selected language.
	/// </summary>
	[Serializable]
	public class TBFilterLanguageAssigner : TBFilterLanguageSelector {

		private string assignedLanguage;
		private TBNoValuePolicy noValuePolicy;

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterLanguageAssigner() : base(null) {
			// An empty string, not null, is the default assigned language, so serializing an
			// unconfigured assigner still writes the element.
			assignedLanguage = "";
			noValuePolicy = TBNoValuePolicy.EvaluateFalse;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerCriterion">The inner criterion -- on the language level. Must not be null.</param>
		/// <param name="assignedLanguage">The selected language.</param>
		/// <param name="noValuePolicy">How to handle the case of no assigned language.</param>
		public TBFilterLanguageAssigner(TBFilterCriterion<TBFilterContext.Language> innerCriterion,
			string assignedLanguage, TBNoValuePolicy noValuePolicy)
			: base(innerCriterion) {
			this.assignedLanguage = assignedLanguage;
			this.noValuePolicy = noValuePolicy;
		}

		/// <summary>
		/// The assigned language.
		/// </summary>
		public string AssignedLanguage {
			get { return assignedLanguage; }
			set { assignedLanguage = value; }
		}

		/// <summary>
		/// How to handle the case of no assigned language: Evaluate the inner criterion, or evaluate to false?
		/// </summary>
		public TBNoValuePolicy NoValuePolicy {
			get { return noValuePolicy; }
			set { noValuePolicy = value; }
		}

	}

	/// <summary>
	/// A filter at the language level, consisting of a term selector and
	/// a filter for the terms on that language. Abstract because there are two
	/// kinds of term selectors, not complying to one common language other
	/// than the selection of terms.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(TBFilterTermQuantifier))]
	[XmlInclude(typeof(TBFilterTermAssigner))]
	public abstract class TBFilterTermSelector : TBFilterCriterion<TBFilterContext.Language> {

		private TBFilterCriterion<TBFilterContext.Term> innerCriterion;

		/// <summary>
		/// The inner filter -- on the term level.
		/// </summary>
		public TBFilterCriterion<TBFilterContext.Term> InnerCriterion {
			get { return innerCriterion; }
			set { innerCriterion = value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerCriterion">The inner filter.</param>
		public TBFilterTermSelector(TBFilterCriterion<TBFilterContext.Term> innerCriterion) {
			this.innerCriterion = innerCriterion;
		}

		/// <summary>
		/// Called after deserialization with a model.
		/// </summary>
		public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
			if (innerCriterion != null) {
				innerCriterion.PostDeserialize(metaDefinitions);
			}
		}
	}

	/// <summary>
	/// A filter at the language level, consisting of a term set assigning
	/// a filter criterion for the terms on the language level -- either
	/// by number or by a predicate.
	/// </summary>
	[Serializable]
	public class TBFilterTermQuantifier : TBFilterTermSelector {

		private TBMultipleValuesPolicy multipleValuesPolicy;
		private TBNoValuePolicy noValuePolicy;

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterTermQuantifier()
			: base(null) {
			multipleValuesPolicy = TBMultipleValuesPolicy.ExistentialQuantifier;
			noValuePolicy = TBNoValuePolicy.EvaluateFalse;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerCriterion">The inner criterion -- on the language level. Must not be null.</param>
		/// <param name="multipleValuesPolicy">Quantifier applied.</param>
		/// <param name="noValuePolicy">How to handle the case of no assigned term.</param>
		public TBFilterTermQuantifier(TBFilterCriterion<TBFilterContext.Term> innerCriterion, TBMultipleValuesPolicy multipleValuesPolicy, TBNoValuePolicy noValuePolicy)
			: base(innerCriterion) {
			this.multipleValuesPolicy = multipleValuesPolicy;
			this.noValuePolicy = noValuePolicy;
		}

		/// <summary>
		/// How to handle multiple values.
		/// </summary>
		public TBMultipleValuesPolicy MultipleValuesPolicy {
			get { return multipleValuesPolicy; }
			set { multipleValuesPolicy = value; }
		}

		/// <summary>
		/// How to handle the case of no assigned term.
		/// </summary>
		public TBNoValuePolicy NoValuePolicy {
			get { return noValuePolicy; }
			set { noValuePolicy = value; }
		}

	}

	/// <summary>
	/// A filter at the language level, assigning a filter criterion
	/// to one selected term.
	/// </summary>
	[Serializable]
	public class TBFilterTermAssigner : TBFilterTermSelector {

		private int assignedTerm;
		private TBNoValuePolicy noValuePolicy;

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterTermAssigner()
			: base(null) {
			// -1 is the default assigned term for instances created by the serializer, before
			// AssignedTerm is read back.
			assignedTerm = -1;
			noValuePolicy = TBNoValuePolicy.EvaluateFalse;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="innerCriterion">The inner criterion -- on the term level.</param>
		/// <param name="assignedTerm">The selected term.</param>
		/// <param name="noValuePolicy">How to handle the case of no assigned term.</param>
		public TBFilterTermAssigner(TBFilterCriterion<TBFilterContext.Term> innerCriterion, int assignedTerm, TBNoValuePolicy noValuePolicy)
			: base(innerCriterion) {
			this.assignedTerm = assignedTerm;
			this.noValuePolicy = noValuePolicy;
		}

		/// <summary>
		/// The assigned term.
		/// </summary>
		public int AssignedTerm {
			get { return assignedTerm; }
			set { assignedTerm = value; }
		}

		/// <summary>
		/// How to handle the case of no assigned term.
		/// </summary>
		public TBNoValuePolicy NoValuePolicy {
			get { return noValuePolicy; }
			set { noValuePolicy = value; }
		}

	}

	/// <summary>
	/// A filter to switch between the entry or term part of the results
	/// in the termbase filter in MainConcepts mode.
	/// </summary>
	[Serializable]
	public class TBFilterModeration : TBFilterCriterion<TBFilterContext.Entry> {

		/// <summary>
		/// False by default, which searches all terms.
		/// </summary>
		private bool needsModeration;

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterModeration() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="needsModeration">
		/// false: Search in all terms.
		/// true: Search in terms with CompareToMainInLanguages equals WaitingForModeration.
		/// </param>
		public TBFilterModeration(bool needsModeration) {
			this.needsModeration = needsModeration;
		}

		/// <summary>
		/// false: Search in all terms.
		/// true: Search in terms with CompareToMainInLanguages equals WaitingForModeration.
		/// </summary>
		public bool NeedsModeration {
			get { return needsModeration; }
			set { needsModeration = value; }
		}

		/// <summary>
		/// Called after deserialization with a model. Also invoke the same method on all child elements.
		/// </summary>
		public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
		}
	}

	/// <summary>
	/// Serialization and deserialization functions.
	/// </summary>
	public static class TBFilterCriterionXmlSerializer {

		/// <summary>
		/// Serialize a criterion tree to an XML string.
		/// </summary>
		public static string Serialize(TBFilterCriterion<TBFilterContext.Entry> criterion) {
			// Serializing through the abstract base type lets the XmlInclude attributes on the
			// derived classes decide which concrete element types may appear in the XML.
			var serializer = new XmlSerializer(typeof(TBFilterCriterion<TBFilterContext.Entry>));
			using (var sw = new StringWriter()) {
				serializer.Serialize(sw, criterion);
				return sw.ToString();
			}
		}

		/// <summary>
		/// Deserialize a criterion tree from an XML string.
		/// </summary>
		public static TBFilterCriterion<TBFilterContext.Entry> Deserialize(string criterionXml) {
			// A null string yields null instead of an exception; an empty or malformed string
			// still throws from the XmlSerializer.
			if (criterionXml == null) {
				return null;
			}

			// The returned tree has not been post-deserialized; callers must still call
			// PostDeserialize with the meta definitions before meta subjects are usable.
			var serializer = new XmlSerializer(typeof(TBFilterCriterion<TBFilterContext.Entry>));
			using (var sr = new StringReader(criterionXml))
				using (var xmlTextReader = XmlReader.Create(sr))
					return (TBFilterCriterion<TBFilterContext.Entry>) serializer.Deserialize(xmlTextReader);
		}

	}

	/// <summary>
	/// Every closed generic subject type that can occur in a tree has to be listed for the
	/// XmlSerializer, one per context and subclass; a new context or subclass needs a matching
	/// XmlInclude.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(TBFilterMetaSubject<TBFilterContext.Entry>))]
	[XmlInclude(typeof(TBFilterMetaSubject<TBFilterContext.Language>))]
	[XmlInclude(typeof(TBFilterMetaSubject<TBFilterContext.Term>))]
	[XmlInclude(typeof(TBFilterFieldSubject<TBFilterContext.Entry>))]
	[XmlInclude(typeof(TBFilterFieldSubject<TBFilterContext.Language>))]
	[XmlInclude(typeof(TBFilterFieldSubject<TBFilterContext.Term>))]
	[KnownType("GetKnownType")]
	public abstract class TBFilterSubject<Context> : ITBFilterSubject where Context : TBFilterContext, new() {

		/// <summary>
		/// Referenced by name from the KnownType attribute so the DataContractSerializer learns the
		/// two concrete subject types for the same Context; renaming it breaks that lookup.
		/// </summary>
		private static Type[] GetKnownType() {
			return new Type[] { typeof(TBFilterMetaSubject<Context>), typeof(TBFilterFieldSubject<Context>) };
		}

		/// <summary>
		/// Available filter conditions.
		/// </summary>
		[XmlIgnore]
		public abstract List<TBFilterCondition> PossibleConditions { get; }

		/// <summary>
		/// Get a filter value editor.
		/// </summary>
		public abstract ITBPolymorphicEditor SingleValueEditor { get; }

		/// <summary>
		/// Get a filter value editor.
		/// </summary>
		public abstract ITBPolymorphicMultiEditor MultipleValuesEditor { get; }

		/// <summary>
		/// Called after deserialization with a model.
		/// </summary>
		public abstract void PostDeserialize(TBMetaDefinitionData metaDefinitions);
		
		/// <summary>
		/// The corresponding "pseudo" meta definition. The proper one for meta subjects,
		/// or a hacked one for field subjects.
		/// </summary>
		public abstract TBMetaDefinition PseudoMetaDefinition { get; }

	}

	/// <summary>
	/// A subject for a descriptor.
	/// </summary>
	[Serializable]
	public class TBFilterMetaSubject<Context> : TBFilterSubject<Context> where Context : TBFilterContext, new() {

		private string metaName;
		/// <summary>
		/// The definition is restored by lookup instead of serialized, so saved filters hold only
		/// the meta name.
		/// </summary>
		[XmlIgnore]
		private TBMetaDefinition metaDefinition;

		/// <summary>
		/// Meta name.
		/// </summary>
		public string MetaName {
			get { return metaName; }
			set { metaName = value; }
		}

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterMetaSubject() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public TBFilterMetaSubject(string metaName, TBMetaDefinitionData metaDefinitions) {
			this.metaName = metaName;
			// The lookup uses the scope of Context, so the same meta name can resolve to different
			// definitions at different levels.
			metaDefinition = metaDefinitions.LookupDefinition(TBFilterContext.AsMetaScope<Context>(), metaName);
		}

		public TBFilterMetaSubject(string metaName, TBMetaDefinition metaDefinition) {
			this.metaName = metaName;
			this.metaDefinition = metaDefinition;
		}

		/// <summary>
		/// The meta definition. May be null until PostDeserialize has been called.
		/// </summary>
		public TBMetaDefinition MetaDefinition {
			get { return metaDefinition; }
		}

		/// <summary>
		/// Available filter conditions.
		/// </summary>
		[XmlIgnore]
		public override List<TBFilterCondition> PossibleConditions {
			// Throws NullReferenceException while metaDefinition is null, i.e. on a deserialized
			// subject before PostDeserialize has run.
			get { return metaDefinition.PossibleConditions; }
		}

		/// <summary>
		/// Get a filter value editor.
		/// </summary>
		public override ITBPolymorphicEditor SingleValueEditor {
			get { return metaDefinition.SingleValueEditor; }
		}

		/// <summary>
		/// Get a filter value editor.
		/// </summary>
		public override ITBPolymorphicMultiEditor MultipleValuesEditor {
			get { return metaDefinition.MultipleValuesEditor; }
		}

		/// <summary>
		/// Called after deserialization with a model.
		/// </summary>
		public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
			// After XML deserialization only metaName is restored, since metaDefinition is
			// ignored, so this lookup is what makes PossibleConditions and the editors usable;
			// calling them before this point dereferences a null definition.
			metaDefinition = metaDefinitions.LookupDefinition(TBFilterContext.AsMetaScope<Context>(), metaName);
		}

		/// <summary>
		/// The corresponding "pseudo" meta definition. The proper one for meta subjects,
		/// or a hacked one for field subjects.
		/// </summary>
		public override TBMetaDefinition PseudoMetaDefinition {
			get { return MetaDefinition; }
		}

	}

	/// <summary>
	/// A subject for object fields.
	/// </summary>
	[Serializable]
	public class TBFilterFieldSubject<Context> : TBFilterSubject<Context> where Context : TBFilterContext, new() {

		private string fieldName;

		/// <summary>
		/// Keeps the field name in step with the scope of Context: "Text" only on the term level,
		/// "Modifier", "LastModified" and "IsStarred" only on the entry level. Any other pairing,
		/// null included, throws ArgumentException.
		/// </summary>
		private void validateFieldName(string fieldName) {
			var thisScope = TBFilterContext.AsMetaScope<Context>();
			if (
				(fieldName == "Text" && thisScope == TBMetaScope.Term) ||
				(fieldName == "Modifier" && thisScope == TBMetaScope.Entry) ||
				(fieldName == "LastModified" && thisScope == TBMetaScope.Entry) ||
				(fieldName == "IsStarred" && thisScope == TBMetaScope.Entry)
			) {
				return;
			}
			throw new ArgumentException(string.Format("Field name \"{0}\" is not a valid subject for level {1}.", fieldName, thisScope), "fieldName");
		}

		private TBMetaDefinition buildPseudoMetaDefinition() {
			if (fieldName == "Text" || fieldName == "Modifier") {
				// Both string fields share one multi-valued, nullable string definition built from
				// the field name and the current scope.
				return new TBStringMetaDefinition(fieldName, TBFilterContext.AsMetaScope<Context>(),
					builtIn: false, readOnly: false, description: "", unique: false, required: false, defaultValue: null);
			}
            if (fieldName == "LastModified") {
                return new TBDateTimeMetaDefinition(fieldName, TBFilterContext.AsMetaScope<Context>(),
                    builtIn: false, readOnly: false, description: "", unique: false, required: false, defaultValue: null);
            }
            if (fieldName == "IsStarred") {
                return new TBBooleanMetaDefinition(fieldName, TBFilterContext.AsMetaScope<Context>(),
                    builtIn: false, readOnly: false, description: "", unique: false, required: false, defaultValue: null);
            }
            throw new InvalidOperationException(String.Format("Field name \"{0}\" should not be present at all.", fieldName));
		}

		/// <summary>
		/// Parameterless constructor for serialization.
		/// </summary>
		public TBFilterFieldSubject() { }

		public TBFilterFieldSubject(string fieldName) {
			// Validation runs before assignment, so a rejected name leaves fieldName untouched.
			validateFieldName(fieldName);
			this.fieldName = fieldName;
		}

		public string FieldName {
			get { return fieldName; }
			set {
				// The XmlSerializer restores FieldName through this setter, so a stored field name
				// that does not fit the level makes deserialization fail rather than produce an
				// invalid subject.
				validateFieldName(value);
				fieldName = value;
			}
		}

		/// <summary>
		/// Available filter conditions.
		/// </summary>
		[XmlIgnore]
		public override List<TBFilterCondition> PossibleConditions {
			// Field subjects offer no conditions or editors of their own; callers go through
			// PseudoMetaDefinition instead, and these three getters always throw.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Get a filter value editor.
		/// </summary>
		public override ITBPolymorphicEditor SingleValueEditor {
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Get a filter value editor.
		/// </summary>
		public override ITBPolymorphicMultiEditor MultipleValuesEditor {
			get { throw new NotSupportedException(); }
		}
		
		/// <summary>
		/// Called after deserialization with a model.
		/// </summary>
		public override void PostDeserialize(TBMetaDefinitionData metaDefinitions) {
			// Nothing to do here, everything can be deduced from the field name!
		}

		public override TBMetaDefinition PseudoMetaDefinition {
			// A fresh definition object is built on every read, so two reads never return the same
			// instance and reference comparisons between them fail.
			get { return buildPseudoMetaDefinition(); }
		}
	}
}
