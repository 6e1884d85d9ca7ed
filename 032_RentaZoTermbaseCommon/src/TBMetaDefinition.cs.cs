using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Base class for all meta-data definition types. Contains common code and helper methods.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(TBStringMetaDefinition))]
	[XmlInclude(typeof(TBValueSetMetaDefinition))]
	[XmlInclude(typeof(TBIntegerMetaDefinition))]
	[XmlInclude(typeof(TBFloatingPointMetaDefinition))]
	[XmlInclude(typeof(TBBooleanMetaDefinition))]
	[XmlInclude(typeof(TBCaseSenseMetaDefinition))]
	[XmlInclude(typeof(TBDateTimeMetaDefinition))]
	[XmlInclude(typeof(TBPartialMatchMetaDefinition))]
	[XmlInclude(typeof(TBIntegerVectorMetaDefinition))]
	[XmlInclude(typeof(TBImageMetaDefinition))]
	[KnownType(typeof(TBStringMetaDefinition))]
	[KnownType(typeof(TBValueSetMetaDefinition))]
	[KnownType(typeof(TBIntegerMetaDefinition))]
	[KnownType(typeof(TBFloatingPointMetaDefinition))]
	[KnownType(typeof(TBBooleanMetaDefinition))]
	[KnownType(typeof(TBCaseSenseMetaDefinition))]
	[KnownType(typeof(TBDateTimeMetaDefinition))]
	[KnownType(typeof(TBPartialMatchMetaDefinition))]
	[KnownType(typeof(TBIntegerVectorMetaDefinition))]
	[KnownType(typeof(TBImageMetaDefinition))]
	public abstract class TBMetaDefinition : ITBMetaDefinition
	{
		public abstract TBPolymorphicValue ValueTemplate
		{
			get;
		}

		public abstract ITBMetaDefinitionEditor DefinitionEditor
		{
			get;
		}

		public abstract ITBPolymorphicEditor SingleValueEditor
		{
			get;
		}

		public abstract ITBPolymorphicMultiEditor MultipleValuesEditor
		{
			get;
		}

		public abstract bool PreferMultiEditor
		{
			get;
		}

		public abstract void Accept( ITBMetaDefinitionVisitor visitor );

		/// <summary>
		/// Excluded from XML serialization because the conditions are computed by each subclass
		/// rather than stored.
		/// </summary>
		[XmlIgnore]
		public abstract List<TBFilterCondition> PossibleConditions
		{
			get;
		}

		/// <summary>
		/// Marks a definition that has not been given an ID yet; both constructors without an id
		/// use it.
		/// </summary>
		public const int INVALID_ID = -1;

		protected int id;
		protected String name;
		protected TBMetaScope scope;
		protected bool builtIn;
		protected bool readOnly;
		protected String description;
		protected bool unique;
		protected bool required;
		protected TBPolymorphicValue defaultValue;
		/// <summary>
		/// Not serialized: after deserialization Deleted is always false, whatever it was before.
		/// </summary>
		[NonSerialized]
		protected bool deleted;


		/// <summary>
		/// initializes new instance
		/// </summary>
		public TBMetaDefinition()
		{
			id = INVALID_ID;
			name = "";
			// New definitions default to Global scope until one is set explicitly.
			scope = TBMetaScope.Global;
			builtIn = false;
			readOnly = false;
			description = "";
			required = false;
			unique = false;
			defaultValue = null;
			deleted = false;
		}

		/// <summary>
		/// initializes new instance
		/// </summary>
		/// <param name="id">in</param>
		public TBMetaDefinition( int id )
		{
			this.id = id;
			name = "";
			builtIn = false;
			readOnly = false;
			scope = TBMetaScope.Global;
			description = "";
			unique = false;
			required = false;
			defaultValue = null;
			deleted = false;
		}

		/// <summary>
		/// initializes new instance 
		/// </summary>
		/// <param name="name">in</param>
		/// <param name="scope">in</param>
		/// <param name="builtIn">in</param>
		/// <param name="readOnly">in</param>
		/// <param name="description">in</param>
		/// <param name="required">in</param>
		/// <param name="unique">in</param>
		/// <param name="defaultValue">in</param>
		/// <param name="deleted">in, optional field</param>
		public TBMetaDefinition( String name, TBMetaScope scope, bool builtIn,
			bool readOnly, String description, bool unique, bool required, TBPolymorphicValue defaultValue, bool deleted = false )
		{
			this.id = INVALID_ID;
			this.name = name;
			this.scope = scope;
			this.builtIn = builtIn;
			this.readOnly = readOnly;
			this.description = description;
			this.unique = unique;
			this.required = required;
			this.defaultValue = defaultValue;
			this.deleted = deleted;
		}

		/// <summary>
		/// initializes new instance 
		/// </summary>
		/// <param name="id">in</param>
		/// <param name="name">in</param>
		/// <param name="scope">in</param>
		/// <param name="builtIn">in</param>
		/// <param name="readOnly">in</param>
		/// <param name="description">in</param>
		/// <param name="required">in</param>
		/// <param name="unique">in</param>
		/// <param name="defaultValue">in</param>
		/// <param name="deleted">in, optional field</param>
		public TBMetaDefinition( int id, String name, TBMetaScope scope, bool builtIn,
			bool readOnly, String description, bool unique, bool required, TBPolymorphicValue defaultValue, bool deleted = false )
		{
			this.id = id;
			this.name = name;
			this.scope = scope;
			this.builtIn = builtIn;
			this.readOnly = readOnly;
			this.description = description;
			this.unique = unique;
			this.required = required;
			this.defaultValue = defaultValue;
			this.deleted = deleted;
		}

		/// <summary>
		/// meta definition id
		/// </summary>
		public int Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		/// <summary>
		/// meta definition name
		/// </summary>
		public String Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// meta definition scope
		/// </summary>
		public TBMetaScope Scope
		{
			get { return this.scope; }
			set { this.scope = value; }
		}

		/// <summary>
		/// built-in flag
		/// </summary>
		public bool BuiltIn
		{
			get { return this.builtIn; }
			set { this.builtIn = value; }
		}

		/// <summary>
		/// read-only flag
		/// </summary>
		public bool ReadOnly
		{
			get { return this.readOnly; }
			set { this.readOnly = value; }
		}

		/// <summary>
		/// description of meta
		/// </summary>
		public String Description
		{
			get { return this.description; }
			set { this.description = value; }
		}

		/// <summary>
		/// unique flag
		/// </summary>
		public bool Unique
		{
			get { return this.unique; }
			set { this.unique = value; }
		}

		/// <summary>
		/// required flag
		/// </summary>
		public bool Required
		{
			get { return this.required; }
			set { this.required = value; }
		}

		/// <summary>
		/// XmlIgnore together with the NonSerialized field means the deleted flag survives neither
		/// XML nor binary serialization.
		/// </summary>
		[XmlIgnore]
		/// <summary>
		/// deleted flag
		/// </summary>
		public bool Deleted
		{
			get { return this.deleted; }
			set { this.deleted = value; }
		}

		/// <summary>
		/// default value
		/// </summary>
		[XmlIgnore]
		public TBPolymorphicValue DefaultValue
		{
			get { return this.defaultValue; }
			set { this.defaultValue = value; }
		}

		/// <summary>
		/// Each subclass must return a copy of its own concrete type, with a deep-copied default
		/// value.
		/// </summary>
		public abstract TBMetaDefinition Clone();
	} // TBMetaDefinition
}
