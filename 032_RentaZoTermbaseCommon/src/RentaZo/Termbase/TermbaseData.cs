using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Serialized with the binary formatter. OptionalField with VersionAdded lets streams written
	/// before a field existed still deserialize, leaving that field at its default.
	/// </summary>
	[Serializable()]
	public class ManualTBLookupSettings
	{
	    public string srcLangName;
		public string trgLangName;
		public bool searchInTarget;
		public bool exactMatchesOnly;
		/// <summary>
		/// Not carried through serialization, so this is null after deserialization. FilterGuid
		/// below is the persisted member.
		/// </summary>
		[NonSerialized]
		public TBFilterCriterion<TBFilterContext.Entry> FilterCriterion;

		[OptionalField(VersionAdded = 2)]
		public Guid FilterGuid;

		[OptionalField(VersionAdded = 4)]
		public bool allowAsterisk = false;

        /// <summary>
        /// Field initializers run only when a constructor runs. Binary deserialization skips
        /// constructors and restores whatever value the stream holds.
        /// </summary>
        public bool allowLazyLanguageMatch = true;

		/// <summary>
		/// Shallow copy. The clone shares the FilterCriterion reference with the original; the
		/// strings and value fields are independent.
		/// </summary>
		public ManualTBLookupSettings Clone()
		{
			return (ManualTBLookupSettings)this.MemberwiseClone();
		}
	}

	//////////////////////////////////////////////////////////////////
	#region TBLookupSettingsClass

	[Serializable()]
	public class TBLookupSettings
	{
		/// <summary>
		/// Fields stay public and writable after construction; no constructor validates them.
		/// </summary>
		public LangCodePair LangCodePair;
		public bool SourceTermLookup;
		/// <summary>
		/// Null when no termbase list was given, including when the single-GUID constructor
		/// receives Guid.Empty.
		/// </summary>
		public Guid[] TBIDs;
		/// <summary>
		/// If ExcludeTopics == false, then (if a termbase lookup is required) the TopicIds are included into search,
		/// otherwise topics are excluded from the search.
		/// Example: In QER hits dialog, termbase lookup should be based on sentence level, not on word level...
		/// </summary>
		public bool ExcludeTopics = false;

		public TBLookupSettings(LangCodePair langPair, bool srcTermLookup, bool excludeTopics = false)
		{
			LangCodePair = langPair;
			SourceTermLookup = srcTermLookup;
			ExcludeTopics = excludeTopics;
		}

		/// <summary>
		/// Guid.Empty stands for no specific termbase. It leaves TBIDs null rather than holding a
		/// one-element array with an empty GUID.
		/// </summary>
		public TBLookupSettings(LangCodePair langPair, bool srcTermLookup, Guid tbGuidToLookup, bool excludeTopics = false) : this(langPair, srcTermLookup, excludeTopics)
        {
			if (tbGuidToLookup != Guid.Empty)
            {
				TBIDs = new Guid[] { tbGuidToLookup };
			}
        }

		/// <summary>
		/// The array is stored by reference, not copied, so later changes by the caller are visible
		/// here. Null passes through unchanged.
		/// </summary>
		public TBLookupSettings(LangCodePair langPair, bool srcTermLookup, Guid[] tbGuidsToLookup, bool excludeTopics = false) : this(langPair, srcTermLookup, excludeTopics)
		{
			TBIDs = tbGuidsToLookup;
		}
	} // class TBLookupSettings
	#endregion TBLookupSettingsClass
}

namespace RentaZo.Termbase.Common
{
	#region Exceptions

	/// <summary>
	/// This exception applies when TB engine found that there is a problem with data type and it's format
	/// </summary>
	[Serializable()]
	public class TBFormatException: TBException
	{
		/// <summary>
		/// Creates a new instance of the TBFormatException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>
		public TBFormatException(string message, int code) : base(message, code) { }
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBFormatException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	} // class TBFormatException

	/// <summary>
	/// This exception applies when TB engine found that there is a problem with some metadata in the termbase
	/// </summary>
	[Serializable()]
	public class TBMetaException: TBException
	{
		/// <summary>
		/// Creates a new instance of the TBMetaException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>
		public TBMetaException(string message, int code) : base(message, code) { }
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBMetaException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	} // class TBMetaException

	#endregion Exceptions

	#region TermbaseEntry data structures

	/// <summary>
	/// A polymorphic wrapper for primitive types
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlInclude(typeof(TBStringValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBBooleanValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBIntegerValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBFloatingPointValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBIntegerVectorValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBCaseSenseValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBPartialMatchValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBDateTimeValue))]
	[System.Xml.Serialization.XmlInclude(typeof(TBImageValue))]
	[KnownType(typeof(TBStringValue))]
	[KnownType(typeof(TBBooleanValue))]
	[KnownType(typeof(TBIntegerValue))]
	[KnownType(typeof(TBFloatingPointValue))]
	[KnownType(typeof(TBIntegerVectorValue))]
	[KnownType(typeof(TBCaseSenseValue))]
	[KnownType(typeof(TBPartialMatchValue))]
	[KnownType(typeof(TBDateTimeValue))]
	[KnownType(typeof(TBImageValue))]
	public abstract class TBPolymorphicValue : ITBPolymorphicValue
	{
		/// <summary>
		/// The boxed primitive value held by this object
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public abstract object ValueAsObject { get; set; }

		/// <summary>
		/// Attempt to parse from a string
		/// </summary>
		/// <param name="s">the string</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public abstract bool TryParse(string s, IFormatProvider provider);

		/// <summary>
		/// Clone the object into a new instance
		/// </summary>
		/// <returns>a new cloned instance</returns>
		public abstract TBPolymorphicValue Clone();
	}

	#region Integer
	/// <summary>
	/// An integer value
	/// </summary>
	[Serializable()]
	public class TBIntegerValue : TBPolymorphicValue
	{
		/// <summary>
		/// Null means no value; the parameterless constructor leaves it null.
		/// </summary>
		private int? value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public int? Value { 
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBIntegerValue()
		{
			value = null;
		}

		/// <summary>
		/// Simple integer value constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBIntegerValue(int? value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				// The cast accepts only a boxed int or null. Any other boxed type, even a long,
				// throws InvalidCastException.
				this.value = (int?)value;
			}
		}

		/// <summary>
		/// Try to create from a string
		/// </summary>
		/// <param name="s">string representation</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			int temp;
			// NumberStyles.Number allows surrounding whitespace, a sign and thousands separators.
			// With the invariant culture "1,234" gives 1234, while "12.5" fails because an int
			// cannot hold the fraction.
			if (!int.TryParse(s, System.Globalization.NumberStyles.Number, provider, out temp))
			{
				// On failure the previous value is left untouched.
				return false;
			}
			value = temp;
			return true;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			// int? is a value type, so the clone holds an independent copy. Null stays null.
			return new TBIntegerValue(value.HasValue ? value.Value : (int?)null);
		}
	}
    #endregion Integer

    #region IntegerVector

    /// <summary>
    /// A vector of integer values
    /// </summary>
    [Serializable()]
	public class TBIntegerVectorValue : TBPolymorphicValue
	{
		private int[] value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public int[] Value { 
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBIntegerVectorValue()
		{
			value = null;
		}

		/// <summary>
		/// Simple integer vector constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBIntegerVectorValue(int[] value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = (int[])value;
			}
		}

		/// <summary>
		/// Try to create from a string
		/// </summary>
		/// <param name="s">string representation</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			// Parsing from text is unsupported. This always returns false and never changes the
			// value.
			return false;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			// The array reference is shared, so changing an element through either instance shows
			// in both.
			return new TBIntegerVectorValue(value);
		}
	}
    #endregion IntegerVector

    #region String
	/// <summary>
	/// A string value
	/// </summary>
	[Serializable()]
	public class TBStringValue : TBPolymorphicValue
	{
		private string value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public string Value { 
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBStringValue()
		{
			value = null;
		}

		/// <summary>
		/// Simple string value constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBStringValue(string value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = (string)value;
			}
		}

		/// <summary>
		/// Try to create from a string
		/// </summary>
		/// <param name="s">string representation</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			// Always succeeds and ignores the provider. A null string is stored as null.
			this.value = s;
			return true;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			return new TBStringValue(this.value);
		}

		/// <summary>
		/// Create a list of TBPolymorphicValues from an array of strings
		/// </summary>
		/// <param name="strings">the strings</param>
		/// <returns>List of TBStringValue objects formed from the strings</returns>
		public static List<TBPolymorphicValue> FromArray(IEnumerable<string> strings)
		{
			List<TBPolymorphicValue> result = new List<TBPolymorphicValue>();
			// A null sequence throws on enumeration. Null elements become TBStringValue instances
			// holding null, and input order is kept.
			foreach (string s in strings)
			{
				result.Add(new TBStringValue(s));
			}
			return result;
		}
	}
    #endregion String

    #region Boolean
    /// <summary>
    /// A boolean value
    /// </summary>
    [Serializable()]
	public class TBBooleanValue : TBPolymorphicValue
	{
		private bool? value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public bool? Value { 
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBBooleanValue()
		{
			value = null;
		}

		/// <summary>
		/// Simple boolean value constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBBooleanValue(bool? value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = (bool?)value;
			}
		}

		/// <summary>
		/// Try to create from a string
		/// </summary>
		/// <param name="s">string representation</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			bool temp;
			// bool.TryParse ignores the provider. It accepts "true" or "false" in any letter case
			// with surrounding whitespace, but not "1" or "0".
			if (!bool.TryParse(s, out temp))
			{
				return false;
			}
			value = temp;
			return true;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			return new TBBooleanValue(value.HasValue ? value.Value : (bool?)null);
		}
	}
    #endregion Boolean
    #region DateTime
	/// <summary>
	/// A Date and time value
	/// </summary>
	[Serializable]
	public class TBDateTimeValue : TBPolymorphicValue
	{
		private DateTime? value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public DateTime? Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBDateTimeValue()
		{
			this.value = null;
		}

		/// <summary>
		/// Simple date and time value constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBDateTimeValue(DateTime? value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = (DateTime?)value;
			}
		}

		/// <summary>
		/// Try to create from a string
		/// </summary>
		/// <param name="s">string representation</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			DateTime temp;
			// Parsed with the provider's culture. With DateTimeStyles.None, a string without zone
			// information yields Kind Unspecified.
			if (!DateTime.TryParse(s, provider, System.Globalization.DateTimeStyles.None, out temp))
			{
				return false;
			}
			value = temp;
			return true;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			return new TBDateTimeValue(this.value.HasValue ? this.value.Value : (DateTime?)null);
		}
	}
	#endregion DateTime

	#region FloatingPoint
	/// <summary>
	/// A double precision floating point value
	/// </summary>
	[Serializable]
	public class TBFloatingPointValue : TBPolymorphicValue
	{
		private double? value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public double? Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBFloatingPointValue()
		{
			this.value = null;
		}

		/// <summary>
		/// Simple floating point value constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBFloatingPointValue(double? value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = (double?)value;
			}
		}

		/// <summary>
		/// Try to create from a string
		/// </summary>
		/// <param name="s">string representation</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			double temp;
			// NumberStyles.Number does not include AllowExponent, so "1e3" fails while "1,000.5"
			// parses under the invariant culture.
			if (!double.TryParse(s, System.Globalization.NumberStyles.Number, provider, out temp))
			{
				return false;
			}
			value = temp;
			return true;
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			return new TBFloatingPointValue(this.value.HasValue ? this.value.Value : (double?)null);
		}
	}
	#endregion FloatingPoint

	#region Image
	/// <summary>
	/// An image value
	/// </summary>
	[Serializable]
	public class TBImageValue : TBPolymorphicValue
	{
		private TBSatelliteProxy<TBImage> value;

		/// <summary>
		/// The underlying value
		/// </summary>
		public TBSatelliteProxy<TBImage> Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Default constructor - use only for serialization!
		/// </summary>
		public TBImageValue()
		{
			this.value = null;
		}

		/// <summary>
		/// Simple image value constructor
		/// </summary>
		/// <param name="value">the value</param>
		public TBImageValue(TBSatelliteProxy<TBImage> value)
		{
			this.value = value;
		}

		/// <summary>
		/// Object-based storage
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override object ValueAsObject
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = (TBSatelliteProxy<TBImage>)value;
			}
		}

		/// <summary>
		/// Try to create from a file path
		/// </summary>
		/// <param name="s">path of the image file</param>
		/// <param name="provider">format provider</param>
		/// <returns>Success or failure</returns>
		public override bool TryParse(string s, IFormatProvider provider)
		{
			// s is a file path and the provider is unused. Any exception while loading makes this
			// return false and leaves the previous value in place.
			try
			{
				value = new TBSatelliteProxy<TBImage>(TBImage.FromFile(s));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>A clone</returns>
		public override TBPolymorphicValue Clone()
		{
			// A null value clones to a TBImageValue holding null, through the null-conditional
			// call.
			return new TBImageValue(this.value?.Clone(false));
		}
	}
	#endregion Image

	#endregion TermbaseEntry data structures
}
