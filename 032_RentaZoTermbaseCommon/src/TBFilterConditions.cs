/*
 * Defines the serializable condition types a filter applies to a subject: a relational comparison,
 * a between range, an any-of list, a like pattern and a constant result. The abstract base keeps
 * the subject in a private field, which XmlSerializer does not write. After XML deserialization,
 * PostDeserialize must therefore be called to reattach the subject. The XmlInclude and KnownType
 * lists on the base let XML and data-contract serializers round-trip all five subclasses through a
 * base-typed reference. Every subclass's Editor getter throws NotSupportedException.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Termbase.Common
{
	#region Generic type-agnostic conditions

	[Serializable]
	[XmlInclude(typeof(TBFilterSimpleCondition))]
	[XmlInclude(typeof(TBFilterBetweenCondition))]
	[XmlInclude(typeof(TBFilterAnyOfCondition))]
	[XmlInclude(typeof(TBFilterLikeCondition))]
	[XmlInclude(typeof(TBFilterConstantCondition))]
	[SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
	[KnownType(typeof(TBFilterSimpleCondition))]
	[KnownType(typeof(TBFilterBetweenCondition))]
	[KnownType(typeof(TBFilterAnyOfCondition))]
	[KnownType(typeof(TBFilterLikeCondition))]
	[KnownType(typeof(TBFilterConstantCondition))]
	public abstract class TBFilterCondition : ITBFilterCondition
	{
		[XmlIgnore]
		private ITBFilterSubject subject;

		public abstract ITBFilterConditionEditor Editor { get; }

		/// <summary>
		/// The parameterless constructor is needed by XmlSerializer and leaves subject null until
		/// PostDeserialize is called.
		/// </summary>
		public TBFilterCondition()
		{
		}

		public TBFilterCondition(ITBFilterSubject subject)
		{
			this.subject = subject;
		}

		#region ITBFilterCondition Members

		/// <summary>
		/// Sets the subject after deserialization, replacing any subject already held.
		/// </summary>
		public void PostDeserialize(ITBFilterSubject subject)
		{
			this.subject = subject;
		}

		#endregion
	}

	[Serializable]
	public class TBFilterSimpleCondition : TBFilterCondition
	{
		private TBRelationalOperator relationalOperator;
		public TBRelationalOperator RelationalOperator
		{
			get { return this.relationalOperator; }
			set { this.relationalOperator = value; }
		}

		private TBPolymorphicValue value;
		public TBPolymorphicValue Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// The operator defaults to Equals, so a bare or deserialized instance is an equality test.
		/// Value stays null until it is set.
		/// </summary>
		public TBFilterSimpleCondition()
		{	
			this.relationalOperator = TBRelationalOperator.Equals;
		}

		public TBFilterSimpleCondition(ITBFilterSubject subject)
			: base(subject)
		{	
			this.relationalOperator = TBRelationalOperator.Equals;
		}

		public TBFilterSimpleCondition(ITBFilterSubject subject, TBRelationalOperator relationalOperator, TBPolymorphicValue value)
			: base(subject)
		{
			this.relationalOperator = relationalOperator;
			this.value = value;
		}

		// Since this is here as abstract method, we need to implement it.
		public override ITBFilterConditionEditor Editor
		{
			// Reading Editor always throws, so no editor is available for this condition type.
			get
			{
				 throw new NotSupportedException();
			}
		}
	}

	[Serializable]
	public class TBFilterBetweenCondition : TBFilterCondition
	{
		/// <summary>
		/// Both thresholds default to null, and nothing here checks how lower and upper relate.
		/// </summary>
		private TBPolymorphicValue lowerTreshold;
		public TBPolymorphicValue LowerTreshold
		{
			get { return this.lowerTreshold; }
			set { this.lowerTreshold = value; }
		}

		private TBPolymorphicValue upperTreshold;
		public TBPolymorphicValue UpperTreshold
		{
			get { return this.upperTreshold; }
			set { this.upperTreshold = value; }
		}

		public TBFilterBetweenCondition()
		{
		}

		public TBFilterBetweenCondition(ITBFilterSubject subject)
			: base(subject)
		{
		}

		public TBFilterBetweenCondition(ITBFilterSubject subject, TBPolymorphicValue lowerTreshold, TBPolymorphicValue upperTreshold)
			: base(subject)
		{
			this.lowerTreshold = lowerTreshold;
			this.upperTreshold = upperTreshold;
		}


		// Since this is here as abstract method, we need to implement it.
		public override ITBFilterConditionEditor Editor
		{
			get
			{
				throw new NotSupportedException();
			}
		}
	}

	[Serializable]
	public class TBFilterLikeCondition : TBFilterCondition
	{
		private string pattern;
		public string Pattern
		{
			get { return this.pattern; }
			set { this.pattern = value; }
		}

		/// <summary>
		/// Pattern defaults to null and both matching flags default to false.
		/// </summary>
		private bool allowPrefixMatching;
		public bool AllowPrefixMatching
		{
			get { return this.allowPrefixMatching; }
			set { this.allowPrefixMatching = value; }
		}

		private bool allowSuffixMatching;
		public bool AllowSuffixMatching
		{
			get { return this.allowSuffixMatching; }
			set { this.allowSuffixMatching = value; }
		}

		public TBFilterLikeCondition()
		{
		}

		public TBFilterLikeCondition(ITBFilterSubject subject)
			: base(subject)
		{
		}

		public TBFilterLikeCondition(ITBFilterSubject subject, string pattern, bool allowPrefix, bool allowSuffix)
			: base(subject)
		{
			this.pattern = pattern;
			this.allowPrefixMatching = allowPrefix;
			this.allowSuffixMatching = allowSuffix;
		}


		// Since this is here as abstract method, we need to implement it.
		public override ITBFilterConditionEditor Editor
		{
			get
			{
				throw new NotSupportedException();
			}
		}
	}

	[Serializable]
	public class TBFilterConstantCondition : TBFilterCondition
	{
		/// <summary>
		/// Defaults to false when it is not set.
		/// </summary>
		private bool result;
		public bool Result
		{
			get { return this.result; }
			set { this.result = value; }
		}

		public TBFilterConstantCondition()
		{
		}

		public TBFilterConstantCondition(ITBFilterSubject subject)
			: base(subject)
		{
		}

		public TBFilterConstantCondition(ITBFilterSubject subject, bool result)
			: base(subject)
		{
			this.result = result;
		}


		
		// Since this is here as abstract method, we need to implement it.
		public override ITBFilterConditionEditor Editor
		{
			get
			{
				throw new NotSupportedException();
			}
		}
	}

	[Serializable]
	public class TBFilterAnyOfCondition : TBFilterCondition
	{
		/// <summary>
		/// Starts as an empty list, but the setter and the two-argument constructor can replace it
		/// with null.
		/// </summary>
		private List<TBPolymorphicValue> values = new List<TBPolymorphicValue>();
		public List<TBPolymorphicValue> Values
		{
			get { return this.values; }
			set { this.values = value; }
		}

		public TBFilterAnyOfCondition()
		{
		}

		public TBFilterAnyOfCondition(ITBFilterSubject subject)
			: base(subject)
		{
		}

		public TBFilterAnyOfCondition(ITBFilterSubject subject, List<TBPolymorphicValue> values)
			: base(subject)
		{
			this.values = values;
		}


		// Since this is here as abstract method, we need to implement it.
		public override ITBFilterConditionEditor Editor
		{
			get
			{
				throw new NotSupportedException();
			}
		}
	}
    #endregion
}
