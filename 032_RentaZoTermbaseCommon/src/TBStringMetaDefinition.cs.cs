using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// string-type meta definition
	/// </summary>
	[Serializable]
	[DebuggerDisplay( "TBStringMetaDefinition (Id = {id}, Name = {name}, Scope = {scope}, Built-in: {builtIn}, Read-only: {readOnly}, Unique: {unique}, Required: {required})" )]
	public class TBStringMetaDefinition : TBMetaDefinition
	{
		/// <summary>
		/// initializes new instance
		/// </summary>
		public TBStringMetaDefinition( ) : base()
		{
		}

		/// <summary>
		/// initializes new instance
		/// </summary>
		/// <param name="id">in</param>
		public TBStringMetaDefinition( int id ) : base( id )
		{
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
		/// <param name="deleted">in, optional(default=false) field</param>
		public TBStringMetaDefinition( String name, TBMetaScope scope, bool builtIn,
			bool readOnly, String description, bool unique, bool required, TBPolymorphicValue defaultValue, bool deleted = false )
			: base( name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted )
		{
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
		/// <param name="deleted">in, optional(default=false) field</param>
		public TBStringMetaDefinition( int id, String name, TBMetaScope scope, bool builtIn,
			bool readOnly, String description, bool unique, bool required, TBPolymorphicValue defaultValue, bool deleted = false )
			: base( id, name, scope, builtIn, readOnly, description, unique, required, defaultValue, deleted )
		{
		}

		public override TBPolymorphicValue ValueTemplate
		{
			// The template is a fresh string value holding null; the cast picks the string
			// constructor overload.
			get { return new TBStringValue( (String)null ); }
		}

		public override ITBMetaDefinitionEditor DefinitionEditor
		{
			// The editors and PossibleConditions throw NotImplementedException for this type, so
			// callers must not use them on string definitions.
			get { throw new NotImplementedException(); }
		}

		public override ITBPolymorphicEditor SingleValueEditor
		{
			get { throw new NotImplementedException(); }
		}

		public override ITBPolymorphicMultiEditor MultipleValuesEditor
		{
			get { throw new NotImplementedException(); }
		}

		public override bool PreferMultiEditor
		{
			// String metas always use the single-value editor.
			get { return false; }
		}

		public override void Accept( ITBMetaDefinitionVisitor visitor )
		{
			visitor.Visit( this );
		}

		[XmlIgnore]
		public override List<TBFilterCondition> PossibleConditions
		{
			get { throw new NotImplementedException(); }
		}

		public override TBMetaDefinition Clone()
		{
			// Copies every field, including deleted. The default value is cloned so the copy does
			// not share it.
			return new TBStringMetaDefinition( this.id, this.name, this.scope, this.builtIn, this.readOnly, this.description,
				this.unique, this.required, (this.defaultValue != null) ? this.defaultValue.Clone() : null, this.deleted );
		}
	} // TBStringMetaDefinition
}
